// The scene table's part for the store, game menus, help, reminders and the daily activity (see Scenes.cs).
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static partial void RegisterStore()
	{
		// The store that MenuScreen and MyGames_Screen_New load (they set MCP.storeEntryIndex/storeItemName for it).
		Scene("ZingStore_Screen", () =>
		{
			GameObject avatar = SocialAvatar();
			Add<NewZingStore_Screen>(MainCamera(), s =>
			{
				s.avatarPrefab = avatar;
				s.store_Entries = JsonMapper.ToObject<NewZingStore_Screen.Store_Entry[]>(StoreEntries().text);
				s.gamesImages = new Texture[] { new Texture2D(1, 1) };
			});
		});
		Scene("MyGames_Screen_New", () =>
		{
			GameObject avatar = SocialAvatar();
			Add<MyGames_Screen_New>(MainCamera(), s =>
			{
				s.avatarPrefab = avatar;
				s.storeEntriesText = StoreEntries();
				s.gamesImages = new Texture[] { new Texture2D(1, 1) };
				s.myGames = new List<MyGames_Screen_New.MyGames>
				{
					MyGame("Brain Blocks", "BrainBlocksScene", 0, 0), MyGame("Sudoku", "Sudoku-Unity", 0, 40),
					MyGame("Synapse", "Synapse", 1, 150), MyGame("BlockPairs", "BP-Unity", 1, 150),
					MyGame("RalraNex", "MainZingRalraNex", 2, 300), MyGame("Honeycomb Hex", "HoneycombHex", 1, 1500),
					// The other games with a menu, at the store's tier and cost (tier 0: jrplayer, past only its first Insight, plays the one it owns).
					MyGame("Puzzle Slider", "PuzzleSlider", 0, 75), MyGame("RalraNexJr", "RalraNexJr", 0, 75),
				};
				s.cortexGames = new List<MyGames_Screen_New.CortexGames> { new MyGames_Screen_New.CortexGames { gameName = "Brain Blocks", sceneToLoad = "BrainBlocksScene" } };
			});
		});
		// The day's session: the timer's digits and pips, its canvas and picture-in-picture camera, chair and table.
		Scene("NewTodaysActivityScreen", () =>
		{
			GameObject digits = Obj("DigitsGameObject");
			Obj("FirstDigit", null, digits).AddComponent<MeshRenderer>();
			Obj("SecondDigit", null, digits).AddComponent<MeshRenderer>();
			GameObject pip = Inactive(Obj("Pip"));
			Obj("pip", null, pip).AddComponent<MeshRenderer>();
			GameObject pipCamera = Obj("PipCamera");
			pipCamera.AddComponent<Camera>();
			GameObject canvas = Obj("TimerCanvas");
			Add<NewTodayActivity_Screen>(MainCamera(), s =>
			{
				s.activityMatrixJSON = Resources.Load("ActivityMatrix") as TextAsset;
				s.pipCamera = pipCamera;
				s.pipPrefab = pip;
				s.canvasTimer = canvas.AddComponent<Canvas>();
				s.chairObject = Obj("Chair");
				s.tableObject = Obj("Table");
				s.mapBackground = Obj("MapBackground").AddComponent<GUITexture>();
				s.timerBackground = Obj("TimerBackground").AddComponent<GUITexture>();
				s.timerBtnBG = Obj("TimerButtonBackground").AddComponent<GUITexture>();
			});
		});
		// The day's booster (the commitment view's "Zing Booster" button; ZingBoosterTrigger in a debug build).
		Scene("ZingBoosterAvailable_Screen", () => Add<ZingBoosterAvailable_Screen>(MainCamera()));
		Scene("Reminders_Screen", () => Add<Reminders_Screen>(MainCamera()));
		Scene("HighScores_Screen", () => Add<HighScores_Screen>(MainCamera()));

		// Help: the FAQ tabs; the glossary and the contact form are scenes it adds, drawing from their own objects.
		Scene("FAQ_Screen", () => Add<FAQ_Screen>(MainCamera(), s =>
		{
			s.generalFAQInfo = Resources.Load("Help/GeneralFAQ") as TextAsset;
			s.aboutInfo = Resources.Load("Help/AboutFAQ") as TextAsset;
		}));
		Scene("Glossary_Screen", () => Add<Glossary_Screen>(Obj("Glossary"), s => s.jsonFile = Resources.Load("Help/Glossary") as TextAsset));
		Scene("ContactZing_Screen", () => Add<ContactZing_Screen>(Obj("Contact")));
	}

	/// <summary>The main menu's booster arcade machines: a ZingBoosterTrigger for each day up to the user's, 6 units apart
	/// along x (day = x / 6 - 1, as the trigger reads it).</summary>
	static void BoosterTriggers()
	{
		if (MCP.userInfo == null) return;
		for (int day = 0; day <= MCP.userInfo.currentZingDay; day++)
			Add<ZingBoosterTrigger>(Obj("BoosterDay" + day)).transform.position = new Vector3((day + 1) * 6, 0, 0);
	}

	static TextAsset StoreEntries() { return Resources.Load("StoreEntries") as TextAsset; }

	static MyGames_Screen_New.MyGames MyGame(string name, string scene, int tier, int price)
	{
		return new MyGames_Screen_New.MyGames { gameName = name, sceneToLoad = scene, tier = tier, price = price, gameColor = Color.white, description = "" };
	}
}
