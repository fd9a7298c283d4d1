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
			GameObject avatar = StoreAvatar();
			Add<NewZingStore_Screen>(MainCamera(), s =>
			{
				s.avatarPrefab = avatar;
				s.store_Entries = JsonMapper.ToObject<NewZingStore_Screen.Store_Entry[]>(StoreEntries().text);
				s.gamesImages = new Texture[] { new Texture2D(1, 1) };
			});
		});
		Scene("MyGames_Screen_New", () =>
		{
			GameObject avatar = StoreAvatar();
			Add<MyGames_Screen_New>(MainCamera(), s =>
			{
				s.avatarPrefab = avatar;
				s.storeEntriesText = StoreEntries();
				s.gamesImages = new Texture[] { new Texture2D(1, 1) };
				s.myGames = new List<MyGames_Screen_New.MyGames>
				{
					Game("Brain Blocks", "BrainBlocksScene", 0, 0), Game("Sudoku", "Sudoku-Unity", 0, 40),
					Game("Synapse", "Synapse", 1, 150), Game("BlockPairs", "BP-Unity", 1, 150),
					Game("RalraNex", "MainZingRalraNex", 2, 300),
				};
				s.cortexGames = new List<MyGames_Screen_New.CortexGames> { new MyGames_Screen_New.CortexGames { gameName = "Brain Blocks", sceneToLoad = "BrainBlocksScene" } };
			});
		});
	}

	static TextAsset StoreEntries() { return Resources.Load("StoreEntries") as TextAsset; }

	static MyGames_Screen_New.MyGames Game(string name, string scene, int tier, int price)
	{
		return new MyGames_Screen_New.MyGames { gameName = name, sceneToLoad = scene, tier = tier, price = price, gameColor = Color.white, description = "" };
	}

	/// <summary>The avatar quad with its sprite sheet (the six colours it indexes) and background quad.</summary>
	static GameObject StoreAvatar()
	{
		GameObject avatar = Obj("AvatarImage");
		avatar.AddComponent<MeshRenderer>();
		GameObject back = Obj("Background", null, avatar);
		back.AddComponent<MeshRenderer>();
		Add<StaticSpriteSheet>(avatar, s =>
		{
			s.backgroundQuad = back;
			s.monsterColors = new List<StaticSpriteSheet.MonsterColor>();
			for (int i = 0; i < 6; i++) s.monsterColors.Add(new StaticSpriteSheet.MonsterColor());
		});
		return avatar;
	}
}
