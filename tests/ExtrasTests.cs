// J18 the vision cone, J20 the context prompt's glyphs, J21 the library pieces and the debug scripts, J22 VR,
// J23 water; and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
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
			// A sweep moved past 360 degrees is drawn back from its end: 270 to 360.
			cone.SweepStart = 300;
			Host.Wait(0.1f);
			Assert.Equal(128, Rim(cone).Length);
			Assert.All(Rim(cone), p => Assert.True(p.x >= -1e-3f && p.z <= 1e-3f));
			// A cone that its guard has not updated yet builds its whole sweep on its own first frame.
			VisionCone idle = new GameObject("Cone").AddComponent<VisionCone>();
			Host.Wait(0.1f);
			Assert.Equal(256 * 3, idle.GetComponent<MeshFilter>().sharedMesh.triangles.Length);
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

	// J20: a prompt naming two actions on one line puts each pad glyph into its own gap.
	[Fact]
	public void AContextPromptPutsEachGlyphIntoItsOwnGap()
	{
		Game.Run(static () =>
		{
			Game.Start();
			EngineHost.SetJoystickNames("Wireless Controller");
			EngineHost.Step();
			Text tutorial = Host.Find("ContextTutorialText").GetComponent<Text>();
			Host.Find("ContextPanel").GetComponent<UICanvasContextPanel>().ShowContextMenu(0, "UI_CONTROLS_CONTEXT", "Press {CONTEXTACTION} or {WHISTLE}.", new GameObject("Alarm").transform);
			Host.Wait(0.5f);
			string gap = new string(' ', 7);
			Assert.Equal("Press " + gap + " or " + gap + ".", tutorial.text);
			Assert.Equal(new[] { "Icon_A(Clone)", "Icon_X(Clone)" }, tutorial.transform.Cast<Transform>().Select(t => t.name));
		});
	}

	[Fact]
	public void TheTargetWindowShowsTheTargetItIsSetTo()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Host.Execute("ngui");
			Host.Find("TargetWindow").GetComponent<UITargetWindow>().SetSliderToName("The Assassin");
			Assert.Equal("The Assassin", Host.Find("TargetName").GetComponent<UILabel>().text);
		});
	}

	[Fact]
	public void TheLibraryPiecesCutALongLevelNameKeepTheCompletedLevelsAndPickTheLevelMusic()
	{
		Game.Run(static () =>
		{
			string[] level = File.ReadAllLines(Path.Combine(Host.Root, "Assets/Resources/maps/Level1.txt"));
			level[2] = "The Long Road Through Sherwood";
			Game.Put("StreamingAssets/Maps/UserCreated/Long.txt", string.Join("\n", level));
			Game.Start();
			Game.OpenLevelSelection();
			foreach (string name in new[] { "1-Training Hall", "2-The Corridor" })
			{
				Game.Play(name);
				Game.Win();
				Host.Click("btnContinue");
			}
			Host.Click("btnLocal");
			Assert.Contains("The Long Road Through She...", Host.VisibleTexts());
			JSONNode saved = JSONNode.LoadFromBase64(EncryptionManager.GetString(File.ReadAllBytes(Path.Combine(Game.Work, "persistent/Steam/remote/progression.vol"))));
			Assert.Equal(CommunityManager.Instance.CoreLevels.Take(2).Select(m => m.MapReference), saved["Progression"]["mapsCompleted"].Childs.Select(n => n.Value));
			// The music table's ranges hold both their ends: 0-9 plays track 7, 10-19 track 1 and is muted.
			Assert.Equal(("track7", false), (ProgressionManager.DetermineLevelMusic(), ProgressionManager.IsLevelMuted()));
			ProgressionManager.TotalMapsCompleted = 19;
			Assert.Equal(("track1", true), (ProgressionManager.DetermineLevelMusic(), ProgressionManager.IsLevelMuted()));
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
			// I: the user's levels; with the server down, the request comes back as a failure.
			(ERequestResult, int) mine = default;
			CommunityManager.OnLevelRequestComplete += (ok, levels, type, result, last) => mine = (result, levels == null ? 0 : levels.Count);
			Host.Press("I");
			Assert.Equal((ERequestResult.Success, 3), mine);
			File.WriteAllText(Path.Combine(Game.Work, "persistent/ParseServer/mapObject.json"), "502 Bad Gateway");
			Host.Press("I");
			Assert.Equal((ERequestResult.Failure, 0), mine);
		});
	}

	[Fact]
	public void TheVRMenuPlaysTheLevelOfTheSelectedButton()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Host.Execute("ngui");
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
	public void TheWaterTakesTheDirectionOfTheLevelsLight()
	{
		Game.Run(static () =>
		{
			Game.Start();
			Game.OpenLevelSelection();
			Game.Play();
			Vector3 light = Quaternion.Euler(CommunityManager.Instance.CoreLevels[0].LevelLightRotation) * Vector3.forward;
			Vector4 water = Host.Find("Water").GetComponent<WaterBase>().sharedMaterial.GetVector("_WorldLightDir");
			Assert.True((light - new Vector3(water.x, water.y, water.z)).magnitude < 0.001f);
		});
	}
}
