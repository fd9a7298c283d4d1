// The scene table's part for the course map, the map editor and the course tools (see Scenes.cs).
using System.Linq;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static partial void RegisterMap()
	{
		// The course map: ZingMap on the map's camera (tag MapCamera, where MapNode sends its clicks).
		Scene("MyZing_Screen", () =>
		{
			MainCamera();
			GameObject mapCamera = MapCamera();
			Add<ZingMap>(mapCamera, m =>
			{
				m.cameraGo = mapCamera;
				MapFields(out m.mapHolder, out m.mapBackground, out m.mapTexture, out m.avatarPrefab);
			});
		});

		// The older map and the map editor: nothing in the app loads them; they run from these scenes under their own names.
		Scene("ZingMapV2", () =>
		{
			MainCamera();
			GameObject mapCamera = MapCamera();
			Add<ZingMapV2>(mapCamera, m =>
			{
				m.cameraGo = mapCamera;
				MapFields(out m.mapHolder, out m.mapBackground, out _, out m.avatarPrefab);
			});
		});
		Scene("ZingMapEditor", () =>
		{
			GameObject cam = MainCamera();
			GameObject mapCamera = MapCamera();
			Add<ZingMapEditor>(cam, m =>
			{
				m.cameraGo = mapCamera;
				MapFields(out m.mapHolder, out m.mapBackground, out _, out m.avatarPrefab);
			});
			Add<LevelEditor.LevelEditor>(cam, l => l.mapCamera = mapCamera.GetComponent<Camera>());
		});

		// The Insight report (the junior one is the same screen) and the older report with its bar graph. The report draws its
		// journey lines under "Line Parent" and shows its backgrounds through GUITextures; the booster feedback sits beside it.
		foreach (string report in new[] { "InsightFeedbackReport_Screen", "InsightFeedbackReport_ScreenJr" })
			Scene(report, () =>
			{
				GameObject cam = MainCamera();
				Add<NewInsightFeedback_Screen>(cam, f =>
				{
					f.glassBackground = Obj("Glass").AddComponent<GUITexture>();
					f.feedbackBackground = Obj("Feedback Background").AddComponent<GUITexture>();
					f.feedbackBackgroundAlt = Obj("Feedback Background Alt").AddComponent<GUITexture>();
					f.lineHolder = Obj("Line Holder");
					f.lineParent = Obj("Line Parent").transform;
				});
				Add<ZingBoostersFeedback>(cam);
			});
		Scene("InsightFeedback_Screen", () => Add<InsightFeedback_Screen>(MainCamera()));
		Scene("InsightHistory_Screen", () => Add<InsightHistory_Screen>(MainCamera()));

		// The course tool: nothing in the app loads it. Its inspector course is a new one, as the tool makes it.
		Scene("CourseCreator", () => Add<CourseCreator>(MainCamera(), c => c.NewCourse()));

		// The course selectors, Insight steps that the launchers load by these names. Their questions are inspector data
		// that did not come with the scripts: one placeholder question with three answers scored 1 to 3 stands in.
		Scene("CourseSelector", () => Add<CourseSelector>(MainCamera(), c => c.questions.Add(new CourseSelector.Question { text = "1",
			answers = new[] { 1, 2, 3 }.Select(n => new CourseSelector.Answer { text = n.ToString(), score = n }).ToArray() })));
		Scene("CourseSelectorJr", () => Add<CourseSelectorJr>(MainCamera(), c => c.questions.Add(new CourseSelectorJr.Question { text = "1",
			answers = new[] { 1, 2, 3 }.Select(n => new CourseSelectorJr.Answer { text = n.ToString(), score = n }).ToArray() })));
	}

	/// <summary>The map's camera, orthographic, a little below the map's middle line so that a day's popup fits under it.</summary>
	static GameObject MapCamera()
	{
		GameObject mapCamera = Obj("MapCamera", "MapCamera");
		Camera cam = mapCamera.AddComponent<Camera>();
		cam.orthographic = true;
		mapCamera.transform.position = new Vector3(0, -0.3f, -10);
		return mapCamera;
	}

	/// <summary>What a map script is given in the scene: the node holder, the glass background, the map quad and the
	/// current-day avatar prefab (kept under an inactive holder, as a prefab is kept out of the scene).</summary>
	static void MapFields(out GameObject holder, out GUITexture background, out GameObject texture, out GameObject avatar)
	{
		holder = Obj("MapHolder");
		background = Obj("MapBackground").AddComponent<GUITexture>();
		texture = Obj("MapTexture");
		texture.AddComponent<MeshRenderer>();
		avatar = Obj("MapAvatar", null, Inactive(Obj("Prefabs")));
		avatar.AddComponent<MeshRenderer>();
		avatar.AddComponent<SphereCollider>();
		GameObject back = Obj("AvatarBackground", null, avatar);
		back.AddComponent<MeshRenderer>();
		Add<StaticSpriteSheet>(avatar, s =>
		{
			s.backgroundQuad = back;
			s.avatarSheet = new[] { new StaticSpriteSheet.AvatarSheet { tilesX = 8, tilesY = 8 } };
			s.monsterColors = Enumerable.Range(0, 6).Select(i => new StaticSpriteSheet.MonsterColor()).ToList();
		});
	}
}
