// The scene table's part for the junior Insight: the junior launcher and its assessment scenes (see Scenes.cs).
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static partial void RegisterInsightJr()
	{
		Scene("Insight_Launcher_Jr", () => { MainCamera(); Add<Insight_Launcher_Jr.Insight_Launcher_Jr>(Obj("Insight_Launcher_Jr")); });
		Scene("Insight_AudioSweeper_Jr", () =>
		{
			Add<WhiteNoiseGenerator>(Obj("WhiteNoiseGenerator"));
			Insight_AudioSweeper_Jr.AudioSweeper_Jr test = JrTest<Insight_AudioSweeper_Jr.AudioSweeper_Jr>("AuditoryProcessingJr", 8);
			Add<Insight_AudioSweeper_Jr.AudioPlayer>(test.gameObject, a => a.audioPolyphony = 4);
		});
		Scene("Insight_BalanceCheck_Jr", () => JrTest<Insight_BalanceCheck_Jr.BalanceCheck_Jr>("BalanceCheckJr", 8));
		Scene("Insight_BalanceCheckSpin_Jr", () => { Obj("AvatarCamera").AddComponent<Camera>(); JrTest<Insight_BalanceCheckSpin_Jr.BalanceCheckSpin_Jr>("AbilityProfile2Jr", 8).avatar = JrAvatar(); });
		Scene("Insight_BalanceCheckStatic_Jr", () => JrTest<Insight_BalanceCheckStatic_Jr.BalanceCheckStatic_Jr>("BalanceCheckStaticJr", 8).avatar = JrAvatar());
		Scene("Insight_ClickTheDots_Jr", () => JrTest<Insight_ClickTheDots_Jr.ClickTheDot_Jr>("ClickTheDotJr"));
		Scene("Insight_DividedAttention_Jr", () => JrTest<Insight_DividedAttention_Jr.Insight_DividedAttention_Jr>("DividedAttentionJr", 8));
		Scene("Insight_Emotion2_Jr", () => JrTest<Insight_Emotion2_Jr.Insight_Emotion_Jr>("Emotion2Jr"));
		Scene("Insight_Timing_Jr", () => JrTest<Insight_Timing_Jr.Insight_Timing_Jr>("TimingTestJr"));
		Scene("Insight_JuggleFactor_Jr", () => JrTest<Insight_JuggleFactor_Jr.Insight_JuggleFactor_Jr>("JuggleFactor1Jr"));
		Scene("Insight_JuggleFactor2_Jr", () => JrTest<Insight_JuggleFactor2_Jr.Insight_JuggleFactor2_Jr>("JuggleFactor2Jr"));
		Scene("Insight_PatternTest_Jr", () => JrTest<Insight_PatternTest_Jr.PatternsTest_Jr>("PatternTestJr", 8));
		Scene("Insight_React2_Jr", () => JrTest<Insight_React2_Jr.TestReact2_Jr>("React2Jr"));
		Scene("Insight_WordRecognition_Jr", () => JrTest<Insight_WordRecognition_Jr.Insight_WordRecognition_Jr>("WordRecognitionJr"));
	}

	/// <summary>The avatar the balance tests pose (its Animator).</summary>
	static GameObject JrAvatar()
	{
		GameObject avatar = Obj("Avatar");
		avatar.AddComponent<Animator>();
		return avatar;
	}

	/// <summary>A junior assessment: the script on the "Main Camera" (with its child "BackgroundPlane"), and for each of its
	/// stages one instructions page (their texts are not in the app: no lines).</summary>
	static T JrTest<T>(string insightName, int stages = 1) where T : InsightBaseJr
	{
		GameObject cam = MainCamera();
		Obj("BackgroundPlane", null, cam).AddComponent<MeshRenderer>();
		var insights = new List<InsightBaseJr.InsightAssesment>();
		for (int i = 0; i < stages; i++)
			insights.Add(new InsightBaseJr.InsightAssesment { insightName = insightName, levelToLoad = "",
				instructionScreen = new List<InsightBaseJr.InstructionsScreen> { new InsightBaseJr.InstructionsScreen { textLines = new string[0] } } });
		return Add<T>(cam, t => t.insights = insights);
	}
}
