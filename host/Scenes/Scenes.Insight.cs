// The scene table's part for the adult Insight: the launcher, the questionnaire, the assessments it loads in turn
// (scene names from Insight_Launcher.levels) and the tilt game (see Scenes.cs).
using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static partial void RegisterInsight()
	{
		Scene("Insight_Launcher", () => { MainCamera(); Add<Insight_Launcher.Insight_Launcher>(Obj("Insight_Launcher")); });
		Scene("InsightQuestionaire", () => Add<Insight_Launcher.InsightQuestionaire>(MainCamera()));

		Assessment<Insight_AudioSweeper.AudioSweeper>("Insight_AudioSweeper", "AuditoryProcessing", cam =>
		{
			Add<Insight_AudioSweeper.AudioPlayer>(cam, p => p.audioPolyphony = 4);
			Add<WhiteNoiseGenerator>(Obj("WhiteNoiseGenerator"));
		});
		Assessment<Insight_BalanceCheck.BalanceCheck>("Insight_BalanceCheck", "BalanceCheck", null,
			b => b.avatar = Avatar(), 5);
		Assessment<Insight_BalanceCheckSpin.BalanceCheckSpin>("Insight_BalanceCheckSpin", "AbilityProfile2", stages: 3);
		Assessment<Insight_BalanceCheckStatic.BalanceCheckStatic>("Insight_BalanceCheckStatic", "BalanceCheckStatic", stages: 6);
		Assessment<Insight_ClickTheDots.ClickTheDot>("Insight_ClickTheDots", "ClickTheDot");
		Assessment<Insight_DividedAttention.Insight_DividedAttention>("Insight_DividedAttention", "DividedAttention");
		Assessment<Insight_Emotion2.Emotion2_Insight>("Insight_Emotion2", "Emotion2", null, e => e.emotionPlayer = EmotionPlayer());
		Assessment<Insight_GolfTiming.Insight_GolfTiming>("Insight_GolfTiming", "TimingTest", cam =>
		{
			cam.GetComponent<Camera>().orthographic = true; // the course is laid out on the camera's viewport
			GolfCourse();
		});
		Assessment<Insight_JuggleFactor.Insight_JuggleFactor>("Insight_JuggleFactor", "JuggleFactor1", null, j =>
		{
			GameObject target = Part("Target", Inactive(Obj("Prefabs")));
			target.tag = "Target";
			target.AddComponent<Rigidbody>();
			target.AddComponent<SphereCollider>();
			Add<Insight_JuggleFactor.CheckClick>(target);
			j.targetPrefab = target.transform;
		}, 2);
		Assessment<Insight_PatternTest.PatternsTest>("Insight_PatternTest", "PatternTest");
		Assessment<Insight_React1.TestReact1>("Insight_React1", "React1");
		Assessment<Insight_React2.TestReact2>("Insight_React2", "React2");
		Assessment<Insight_StackMatch2.StackMatch2>("Insight_StackMatch2", "StackMatch");
		Assessment<Insight_WordRecognition.Insight_WordRecognition>("Insight_WordRecognition", "WordRecognition", null, w =>
		{
			w.drawWaveform = Waveform("drawWaveform");
			w.waveformSource = w.drawWaveform.GetComponent<AudioSource>();
		}, 3);

		// A map day that offers the Insight; no map the code builds holds one: here on its own under the script's name.
		Scene("MapInsightPopUp", () =>
		{
			MainCamera();
			GameObject day = Obj("InsightDay");
			day.AddComponent<BoxCollider>();
			Add<MapInsightPopUp>(day);
		});
		// Nothing loads the tilt game: it runs from this scene under its own name. A ball on a board inside three rings.
		Scene("Accel_Test", () =>
		{
			MainCamera();
			SphericalScoreCollider[] rings = new SphericalScoreCollider[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject ring = Obj(new[] { "InnerRing", "MiddleRing", "OuterRing" }[i]);
				SphereCollider area = ring.AddComponent<SphereCollider>();
				area.isTrigger = true;
				area.radius = i + 1;
				rings[i] = Add<SphericalScoreCollider>(ring);
			}
			GameObject board = Obj("Board");
			board.transform.position = new Vector3(0, -0.5f, 0);
			board.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
			GameObject ball = Obj("Ball", "Ball");
			ball.transform.position = new Vector3(0, 0.25f, 0);
			ball.AddComponent<SphereCollider>().radius = 0.25f;
			ball.AddComponent<Rigidbody>();
			Add<Accel_Test>(ball, a => { a.innerRing = rings[0]; a.middleRing = rings[1]; a.outerRing = rings[2]; });
		});
	}

	/// <summary>An assessment scene: the test on the Main Camera (Init takes the camera from its own object), the
	/// "DemoCamera" it shows its demo through, and for DrawInstructionsScreen one instructions screen for each of the
	/// test's instruction stages.</summary>
	static void Assessment<T>(string scene, string title, Action<GameObject> objects = null, Action<T> setup = null, int stages = 1) where T : InsightBase
	{
		Scene(scene, () =>
		{
			GameObject cam = MainCamera();
			Obj("DemoCamera").AddComponent<Camera>();
			objects?.Invoke(cam);
			Add<T>(cam, t =>
			{
				t.insights = new List<InsightBase.InsightAssesment>();
				for (int i = 0; i < stages; i++)
					t.insights.Add(new InsightBase.InsightAssesment { insightName = title, levelToLoad = scene,
						instructionScreen = new List<InsightBase.InstructionsScreen> { new InsightBase.InstructionsScreen { textLines = new string[0] } } });
				setup?.Invoke(t);
			});
		});
	}

	/// <summary>The golf tests' course: the ball (turning), the hole, the fog with its camera, and the wall.</summary>
	static void GolfCourse()
	{
		Add<Insight.Rotate>(Part("BallBillboard"));
		Part("HoleBillboard");
		Obj("FogCamera").AddComponent<Camera>();
		Part("FogEmitter").AddComponent<ParticleSystem>();
		Part("VerticalWallBillboard");
	}

	/// <summary>The avatar the balance tests pose (its Animator).</summary>
	static GameObject Avatar()
	{
		GameObject avatar = Obj("Avatar");
		avatar.AddComponent<Animator>();
		return avatar;
	}

	/// <summary>The face player: one blank image for each emotion it can show.</summary>
	static Insight_Emotion2.EmotionPlayerStatic EmotionPlayer()
	{
		GameObject go = Part("EmotionPlayerStatic");
		return Add<Insight_Emotion2.EmotionPlayerStatic>(go, p =>
		{
			var all = (Insight_Emotion2.EmotionPlayerStatic.Emotion[])Enum.GetValues(typeof(Insight_Emotion2.EmotionPlayerStatic.Emotion));
			p.emotions = Array.ConvertAll(all, e => new Insight_Emotion2.EmotionPlayerStatic.EmotionObjectStatic { emotion = e, emotionImage = new Texture2D(1, 1) });
		});
	}
}
