// The pieces no other part holds: a guard's vision cone, the VR level menu (NGUI) with the Oculus
// recentring, and the water.
using UnityEngine;

public static partial class Scenes
{
	// Walls on this layer cut a guard's view.
	public const int ShadowLayer = WallLayer;

	static partial void BuildExtras()
	{
		Guard();
		VrMenu();
		Water();
	}

	// The enemy code is not in this project: a guard placeholder updates its cone every frame, as
	// that code would. The cone's XY plane lies on the floor, its sweep (45 to 135 degrees) looking ahead.
	static void Guard()
	{
		GameObject guard = new GameObject("Guard");
		GuardPlaceholder placeholder = guard.AddComponent<GuardPlaceholder>();
		GameObject go = new GameObject("VisionCone");
		go.SetActive(false);
		go.transform.SetParent(guard.transform);
		go.transform.localRotation = Quaternion.Euler(90, 0, 0);
		VisionCone cone = placeholder.cone = go.AddComponent<VisionCone>();
		cone.ShadowLayer = 1 << ShadowLayer;
		cone.ConeRadius = 10;
		cone.SweepStart = 45;
		cone.SweepSize = 90;
		cone.ConeColor = new Color(1, 0.9f, 0.2f, 0.4f);
		cone.ConeMaterial = new Material(Shader.Find("VisionCone"));
		go.SetActive(true);
	}

	class GuardPlaceholder : MonoBehaviour
	{
		public VisionCone cone;

		void Update()
		{
			cone.UpdateVisionCone(0.5f);
		}
	}

	// One play button per core level, in a column; each one's left key goes back to the button
	// selected before it. The Oculus rig recentres on R while this interface is on.
	static void VrMenu()
	{
		GameObject menu = new GameObject("VRMenu");
		menu.transform.SetParent(Ngui.transform);
		UIButtonKeys above = null;
		TextAsset[] levels = Resources.LoadAll<TextAsset>("maps");
		for (int i = 0; i < levels.Length; i++)
		{
			GameObject go = new GameObject("btnVRPlay" + (i + 1));
			go.transform.SetParent(menu.transform);
			UILabel label = new GameObject("Label").AddComponent<UILabel>();
			label.transform.SetParent(go.transform);
			label.text = "Level " + (i + 1);
			UIButtonKeys keys = go.AddComponent<UIButtonKeys>();
			keys.startsSelected = i == 0;
			if (above != null) { keys.selectOnUp = above; above.selectOnDown = keys; }
			above = keys;
			UIVRplayButton play = go.AddComponent<UIVRplayButton>();
			play.Controller = Controller.gameObject;
			play.map = new MapObject(levels[i], ELevelType.Core, i);
			play.cameraObject = Ngui.GetComponent<UICamera>();
		}
		GameObject rig = new GameObject("OVRCameraRig");
		rig.transform.SetParent(Ngui.transform);
		rig.AddComponent<OVRManager>();
		rig.AddComponent<ResettingView>();
	}

	// A water surface lit by the scene light: its tile tells the water and reflection when drawn.
	static void Water()
	{
		GameObject water = new GameObject("Water");
		water.SetActive(false);
		SpecularLighting lighting = water.AddComponent<SpecularLighting>();
		lighting.specularLight = GameObject.Find("MainLight").transform;
		water.GetComponent<WaterBase>().sharedMaterial = new Material(Shader.Find("Water"));
		water.AddComponent<PlanarReflection>();
		GameObject tile = new GameObject("WaterTile", typeof(MeshFilter), typeof(MeshRenderer));
		tile.transform.SetParent(water.transform);
		tile.AddComponent<WaterTile>();
		water.SetActive(true);
	}
}
