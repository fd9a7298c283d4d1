// The scene table's part for the junior Insight: the junior launcher and its assessment scenes (see Scenes.cs).
using System;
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
		Scene("Insight_BalanceCheckSpin_Jr", () => { Obj("AvatarCamera").AddComponent<Camera>(); JrTest<Insight_BalanceCheckSpin_Jr.BalanceCheckSpin_Jr>("AbilityProfile2Jr", 8).avatar = Avatar(); });
		Scene("Insight_BalanceCheckStatic_Jr", () => JrTest<Insight_BalanceCheckStatic_Jr.BalanceCheckStatic_Jr>("BalanceCheckStaticJr", 8).avatar = Avatar());
		Scene("Insight_ClickTheDots_Jr", () => JrTest<Insight_ClickTheDots_Jr.ClickTheDot_Jr>("ClickTheDotJr"));
		Scene("Insight_DividedAttention_Jr", () => JrTest<Insight_DividedAttention_Jr.Insight_DividedAttention_Jr>("DividedAttentionJr", 8));
		Scene("Insight_Emotion2_Jr", () => JrTest<Insight_Emotion2_Jr.Insight_Emotion_Jr>("Emotion2Jr", 1, e => e.emotionPlayer = JrEmotionPlayer()));
		Scene("Insight_Timing_Jr", () =>
		{
			JrTest<Insight_Timing_Jr.Insight_Timing_Jr>("TimingTestJr");
			GolfCourse();
			GameObject monster = Part("MonsterBillboard");
			Part("Eyelid", monster);
			GameObject club = Part("Club", monster);
			club.AddComponent<Animator>();
			Add<Insight_Timing_Jr.GolfClubSwing>(club);
			club.AddComponent<SwingClipEnd>();
		});
		Scene("Insight_JuggleFactor_Jr", () =>
		{
			GameObject target = Part("Target", Inactive(Obj("Prefabs")));
			target.tag = "Target";
			target.AddComponent<Rigidbody>();
			target.AddComponent<SphereCollider>();
			Add<Insight_JuggleFactor_Jr.CheckClick>(target);
			JrTest<Insight_JuggleFactor_Jr.Insight_JuggleFactor_Jr>("JuggleFactor1Jr", 2, j => j.targetPrefab = target.transform);
		});
		Scene("Insight_JuggleFactor2_Jr", () =>
		{
			GameObject prefabs = Inactive(Obj("Prefabs"));
			GameObject egg = Obj("EggTarget", null, prefabs);
			egg.AddComponent<SphereCollider>();
			Add<Insight_JuggleFactor2_Jr.CheckClick>(egg);
			foreach (string part in new[] { "Egg", "Num", "EggBack", "EggBot" }) Part(part, egg);
			GameObject pivot = Obj("EggTopPivot", null, egg);
			pivot.AddComponent<Animation>();
			Part("EggTop", pivot);
			GameObject numberBack = Part("NumBG", egg);
			numberBack.AddComponent<Animation>();
			Part("Number", numberBack);
			GameObject brian = Obj("BrianMonster", null, prefabs);
			Part("Brian", brian).AddComponent<Animation>();
			JrTest<Insight_JuggleFactor2_Jr.Insight_JuggleFactor2_Jr>("JuggleFactor2Jr", 2, j => { j.targetPrefab = egg; j.brianMonster = brian; });
		});
		Scene("Insight_PatternTest_Jr", () => JrTest<Insight_PatternTest_Jr.PatternsTest_Jr>("PatternTestJr", 8));
		Scene("Insight_React2_Jr", () => JrTest<Insight_React2_Jr.TestReact2_Jr>("React2Jr"));
		Scene("Insight_WordRecognition_Jr", () => JrTest<Insight_WordRecognition_Jr.Insight_WordRecognition_Jr>("WordRecognitionJr", 3, w =>
		{
			w.drawWaveform = Waveform("drawWaveform");
			w.demoWaveform = Waveform("demoWaveform");
			w.waveformSource = w.drawWaveform.GetComponent<AudioSource>();
			w.demoformSource = w.demoWaveform.GetComponent<AudioSource>();
		}));
	}

	/// <summary>A junior assessment: the script on the "Main Camera" (with its child "BackgroundPlane"), and for each of its
	/// stages one instructions page (their texts are not in the app: no lines).</summary>
	static T JrTest<T>(string insightName, int stages = 1, Action<T> setup = null) where T : InsightBaseJr
	{
		GameObject cam = MainCamera();
		Obj("BackgroundPlane", null, cam).AddComponent<MeshRenderer>();
		var insights = new List<InsightBaseJr.InsightAssesment>();
		for (int i = 0; i < stages; i++)
			insights.Add(new InsightBaseJr.InsightAssesment { insightName = insightName, levelToLoad = "",
				instructionScreen = new List<InsightBaseJr.InstructionsScreen> { new InsightBaseJr.InstructionsScreen { textLines = new string[0] } } });
		return Add<T>(cam, t => { t.insights = insights; setup?.Invoke(t); });
	}

	/// <summary>A named part of a model that shows (its renderer), under a parent if one is given.</summary>
	static GameObject Part(string name, GameObject parent = null)
	{
		GameObject go = Obj(name, null, parent);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// <summary>The junior face player: one blank image for each emotion it can show.</summary>
	static Insight_Emotion2_Jr.EmotionPlayerStatic JrEmotionPlayer()
	{
		return Add<Insight_Emotion2_Jr.EmotionPlayerStatic>(Part("EmotionPlayerStatic"), p =>
		{
			var all = (Insight_Emotion2_Jr.EmotionPlayerStatic.Emotion[])Enum.GetValues(typeof(Insight_Emotion2_Jr.EmotionPlayerStatic.Emotion));
			p.emotions = Array.ConvertAll(all, e => new Insight_Emotion2_Jr.EmotionPlayerStatic.EmotionObjectStatic { emotion = e, emotionImage = new Texture2D(1, 1) });
		});
	}

	/// <summary>A waveform display (GUITexture) with the audio source it draws.</summary>
	static Insight_WordRecognition.DrawWaveform Waveform(string name)
	{
		GameObject go = Obj(name);
		go.AddComponent<GUITexture>();
		go.AddComponent<AudioSource>();
		return Add<Insight_WordRecognition.DrawWaveform>(go);
	}
}

/// <summary>What the club's swing clip does in the engine: once the enabled Animator has played the swing (one second),
/// its animation event calls EndSwing on the club.</summary>
public class SwingClipEnd : MonoBehaviour
{
	float start = -1f;

	void Update()
	{
		if (!GetComponent<Animator>().enabled) { start = -1f; return; }
		if (start < 0f) start = Time.time;
		else if (Time.time - start >= 1f) { start = -1f; SendMessage("EndSwing"); }
	}
}
