// Builds scene objects in code the way the editor would: UI objects, labels, buttons wired to
// their inspector handlers, and prefabs.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Ui
{
	// A UI object under parent, left inactive so that fields can be set before it wakes up.
	public static GameObject Inactive(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Node(string name, Transform parent = null)
	{
		GameObject go = Inactive(name, parent);
		go.SetActive(true);
		return go;
	}

	public static T Add<T>(Transform parent, string name) where T : Component
	{
		return Node(name, parent).AddComponent<T>();
	}

	public static Text Label(Transform parent, string name, string text = "")
	{
		Text t = Add<Text>(parent, name);
		t.text = text;
		((RectTransform)t.transform).sizeDelta = new Vector2(400, 40);
		return t;
	}

	public static Image Picture(Transform parent, string name)
	{
		return Add<Image>(parent, name);
	}

	// A button with a label child and, as the inspector would hold it, a persistent click handler.
	public static Button Button(Transform parent, string name, string label, UnityAction onClick = null)
	{
		GameObject go = Inactive(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		Label(go.transform, "Text", label);
		if (onClick != null) b.onClick.AddPersistentListener(onClick);
		go.SetActive(true);
		return b;
	}

	public static CanvasGroup Group(GameObject go, float alpha)
	{
		CanvasGroup g = go.GetComponent<CanvasGroup>() ?? go.AddComponent<CanvasGroup>();
		g.alpha = alpha;
		return g;
	}

	public static Sprite Sprite(string name)
	{
		Sprite s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one / 2);
		s.name = name;
		return s;
	}

	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject p = EngineHost.CreatePrefab(name);
		foreach (Type t in components) p.AddComponent(t);
		return p;
	}
}
