// J18 the vision cone, J21 the library pieces and the debug scripts, J22 VR, J23 water; and the
// rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Vectrosity;
using Xunit;

public class ExtrasTests
{
	// The rim points of the cone's drawn triangles, from the cone's centre, in world space.
	static Vector3[] Rim(VisionCone cone)
	{
		Mesh mesh = cone.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = mesh.vertices;
		return mesh.triangles.Where((t, i) => i % 3 != 2).Select(t => cone.transform.TransformPoint(v[t]) - cone.transform.position).ToArray();
	}

	[Fact]
	public void AGuardsVisionConeCoversItsSweepAndFollowsItsGuard()
	{
		Game.Run(static () =>
		{
			Game.Start();
			GameObject guard = Host.Find("Guard");
			VisionCone cone = guard.GetComponentInChildren<VisionCone>();
			guard.transform.position = new Vector3(4, 0, -2);
			cone.UpdateVisionCone(0.5f);
			Assert.Equal(new Vector3(4, 0.05f, -2), cone.transform.position);
			// 90 of 360 degrees: 64 of the 256 wedges, each reaching radius 10 / 2 within 45 degrees of ahead.
			Vector3[] rim = Rim(cone);
			Assert.Equal(128, rim.Length);
			Assert.All(rim, p => Assert.Equal(5, p.magnitude, 3));
			Assert.All(rim, p => Assert.True(p.z >= 5 * Mathf.Cos(Mathf.PI / 4) - 1e-3f && Math.Abs(p.y) < 1e-3f));
			cone.ConeColor = Color.red;
			Host.Wait(0.1f);
			Assert.All(cone.GetComponent<MeshFilter>().sharedMesh.colors, c => Assert.Equal(Color.red, c));
			Assert.Same(cone.ConeMaterial, cone.GetComponent<MeshRenderer>().sharedMaterial);
		});
	}

	[Fact]
	public void AWallOnTheShadowLayerCutsTheConeAndNoOtherDoes()
	{
		Game.Run(static () =>
		{
			Game.Start();
			VisionCone cone = Host.Find("VisionCone").GetComponent<VisionCone>();
			// Ahead of the guard: its near face 2.5 away, 2 wide, 1 high.
			GameObject wall = new GameObject("Wall", typeof(BoxCollider));
			wall.transform.position = new Vector3(0, 0.5f, 3);
			wall.transform.localScale = new Vector3(2, 1, 1);
			cone.UpdateVisionCone(0.5f);
			Assert.All(Rim(cone), p => Assert.Equal(5, p.magnitude, 3));

			wall.layer = Scenes.ShadowLayer;
			cone.UpdateVisionCone(0.5f);
			Vector3[] rim = Rim(cone);
			Assert.All(rim, p => Assert.True(Math.Abs(p.x) <= p.z * 0.4f + 1e-3f ? Math.Abs(p.z - 2.5f) < 1e-3f : Math.Abs(p.magnitude - 5) < 1e-3f));
			Assert.Contains(rim, p => p.magnitude < 3);

			wall.SetActive(false);
			cone.UpdateVisionCone(0.5f);
			Assert.All(Rim(cone), p => Assert.Equal(5, p.magnitude, 3));
		});
	}

	[Fact]
	public void TheLibraryPiecesDoTheirWork()
	{
		Game.Run(static () =>
		{
			Game.Start();
			JSONArray list = JSONNode.Parse("[1, \"two\", [true]]").AsArray;
			Assert.Equal(1, list[0].AsInt);
			Assert.True(list[2][0].AsBool);
			list[1] = "deux";
			list.Add(new JSONData(4.5f));
			Assert.Equal(1, list.Remove(0).AsInt);
			Assert.Equal("[ \"deux\", [ true ], 4.5 ]", list.ToString());
			Assert.Equal("[ \n   \"deux\", \n   [ \n      true\n   ], \n   4.5\n]", list.ToString(""));
			Assert.Equal(list.ToString(), JSONNode.LoadFromBase64(list.SaveToBase64()).ToString());
			Assert.Equal(3, list.Cast<JSONNode>().Count());

			Assert.Equal("Sherw...", "Sherwood".Truncate(5));
			Assert.Equal("Nott", "Nott".Truncate(5));
			Assert.Equal(19, new LevelRange(9, 19).RangeEnd);
			Assert.Throws<Exception>(() => new LevelRange(5, 5));

			// Lines tied to objects: each drawn where its object stands; a removed one goes, and
			// the numbers of those after it move down.
			VectorLine first = new VectorLine("First", new[] { Vector3.zero, Vector3.forward }, null, 4, LineType.Continuous, Joins.None);
			VectorLine second = new VectorLine("Second", new[] { Vector3.zero, Vector3.right }, null, 4, LineType.Continuous, Joins.None);
			GameObject a = new GameObject("A");
			a.transform.position = new Vector3(2, 0, 0);
			a.AddComponent<VisibilityControlAlways>().Setup(first);
			VisibilityControlAlways b = new GameObject("B").AddComponent<VisibilityControlAlways>();
			b.Setup(second);
			Assert.All(first.vectorObject.GetComponent<MeshFilter>().sharedMesh.vertices, v => Assert.Equal(2, v.x, 1));
			Assert.Equal(1, b.objectNumber.i);
			GameObject firstLine = first.vectorObject;
			UnityEngine.Object.Destroy(a);
			Host.Wait(0.1f);
			Assert.True(firstLine == null);
			Assert.Equal(0, b.objectNumber.i);

			LineFader fader = new GameObject("Fader").AddComponent<LineFader>();
			fader.Line = second;
			Host.Wait(0.1f);
			Assert.InRange(second.color.a, 0.6f, 0.8f);
			Assert.All(second.vectorObject.GetComponent<MeshFilter>().sharedMesh.colors, c => Assert.Equal(second.color, c));
			Host.Wait(0.25f);
			Assert.True(fader == null);

			VectorPoints points = new VectorPoints("Dots", new[] { new Vector2(10, 10), new Vector2(30, 10) }, null, 4);
			points.Draw();
			Assert.Equal(8, points.vectorObject.GetComponent<MeshFilter>().sharedMesh.vertexCount);
			Assert.Equal(EndCap.Both, new CapInfo(EndCap.Both, null, null, 1, 2, 0.5f).capType);
		});
	}

	[Fact]
	public void TheDebugScriptsAnswerTheirKeys()
	{
		Game.Run(static () =>
		{
			string level = File.ReadAllText(Path.Combine(Host.Root, "Assets/Resources/maps/Level1.txt"));
			for (int i = 0; i < 3; i++) Game.Put("StreamingAssets/Maps/UserCreated/Mine" + i + ".txt", level.Replace("####UI_LVL1_TITLE", "Mine " + i));
			Game.Start();
			new GameObject("DebugScripts", typeof(CommunityTestScript), typeof(ProgressionTestScript));
			// A: progress; U: upload the user's levels; J: the third level on; 5: rate it; D: download it.
			foreach (string key in new[] { "A", "U", "J", "Alpha5", "D" }) Host.Press(key);
			Assert.Contains("Log: Core Complete: 0", EngineHost.Logs);
			Assert.Contains("Log: Level Rated Successfully", EngineHost.Logs);
			Assert.Contains("Log: Download Progress: 100%", EngineHost.Logs);
			string server = File.ReadAllText(Path.Combine(Game.Work, "persistent/ParseServer/mapObject.json"));
			Assert.All(new[] { "Mine 0", "Mine 1", "Mine 2" }, name => Assert.Contains(name, server));
		});
	}

	[Fact]
	public void AJSONArrayReadsOutOfRangeAsMissingAndAppendsOutOfRangeWrites()
	{
		JSONArray list = JSONNode.Parse("[\"a\", \"b\"]").AsArray;
		Assert.True(list[2] == null);
		Assert.True(list[-1] == null);
		Assert.Equal("", (string)list["name"]);
		Assert.Null(list.Remove(2));
		list[7] = "c";
		list[-1] = "d";
		list["name"] = "e";
		list[9].AsInt = 6;
		Assert.Equal("[ \"a\", \"b\", \"c\", \"d\", \"e\", 6 ]", list.ToString());
	}

	[Fact]
	public void TheVRMenuPlaysTheLevelOfTheSelectedButton()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Host.Execute("ngui");
			Host.Press("R");
			Assert.Equal(1, OVRManager.display.recenterCount);
			// Left goes back to the button selected before.
			Host.Press("DownArrow");
			Host.Press("DownArrow");
			Assert.Equal("btnVRPlay3", UICamera.selectedObject.name);
			Host.Press("LeftArrow");
			Assert.Equal("btnVRPlay2", UICamera.selectedObject.name);

			// Return pressed and released plays the selected level (after the story's first cutscene).
			GameObject chosen = UICamera.selectedObject;
			Host.Press("Return");
			Assert.Same(chosen.GetComponent<UIVRplayButton>().map, Scenes.Controller.mapData);
			Assert.Equal("1-####UI_LVL1_TITLE", Scenes.Controller.currentMapObject.MapName);
			if (Host.ActiveScreen == UIScreens.Cutscene) Host.Hold("contextAction", 1.2f);
			Host.Wait(2);
			Assert.Equal(UIScreens.InGameScreen, Host.ActiveScreen);
			Assert.Equal(mode.playNonEditable, Scenes.Controller.currentMode);
			Assert.NotNull(Host.Find("levelTarget(Clone)"));
			Assert.False(Scenes.Ngui.GetComponent<UICamera>().enabled);
		});
	}

	[Fact]
	public void TheWaterIsToldOfEachDrawAndTakesTheLightsDirection()
	{
		Game.Run(static () =>
		{
			Game.Start();
			GameObject water = Host.Find("Water");
			WaterBase waterBase = water.GetComponent<WaterBase>();
			PlanarReflection reflection = water.GetComponent<PlanarReflection>();
			Assert.Same(water.transform.Find("WaterTile"), waterBase.renderedTile);
			Assert.Same(Host.Find("Main Camera").GetComponent<Camera>(), waterBase.renderingCamera);
			int drawn = reflection.reflectionsRendered;
			Host.Wait(0.5f);
			Assert.Equal(drawn + 30, reflection.reflectionsRendered);

			// A level turns the scene light; the water's shader takes its new direction.
			Transform light = Host.Find("MainLight").transform;
			light.rotation = Quaternion.Euler(50, 30, 0);
			Host.Wait(0.1f);
			Assert.Equal((Vector4)light.forward, waterBase.sharedMaterial.GetVector("_WorldLightDir"));

			water.transform.Find("WaterTile").GetComponent<Renderer>().enabled = false;
			drawn = reflection.reflectionsRendered;
			Host.Wait(0.1f);
			Assert.Equal(drawn, reflection.reflectionsRendered);
		});
	}
}
