// The scene table: scene name -> the objects it holds (scenes are not written; this is what the scripts need of them).
// Every scene has a "Main Camera" tagged MainCamera; the splash scenes have the "MCP" object. Each part of the app
// registers its scenes in its own file (Scenes.<Part>.cs).
using System;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static void Scene(string name, Action build) { StandIn.RegisterScene(name, () => { build(); Wake(); }); }

	public static void Register()
	{
		RegisterStart();
		RegisterCore();
		RegisterSocial();
		RegisterStore();
		RegisterPuzzles();
		RegisterBoosters();
		RegisterInsight();
		RegisterInsightJr();
		RegisterMap();
	}

	static partial void RegisterCore();
	static partial void RegisterSocial();
	static partial void RegisterStore();
	static partial void RegisterPuzzles();
	static partial void RegisterBoosters();
	static partial void RegisterInsight();
	static partial void RegisterInsightJr();
	static partial void RegisterMap();

	/// <summary>The start chain: splash, login, EULA and disclaimer.</summary>
	static void RegisterStart()
	{
		Scene("Splash_Screen", () => Splash("Login_Screen_New", false));
		Scene("SplashScreen_Jr", () => Splash("Login_Screen_New", true));
		Scene("Login_Screen_New", () => Add<Login_Screen>(MainCamera()));
		Scene("EULA_Screen", () => Add<EULA>(MainCamera(), e => e.agreementType = EULA.AgreementType.EULA));
		Scene("Disclaimer", () => Add<EULA>(MainCamera(), e => e.agreementType = EULA.AgreementType.Disclaimer));
		Scene("Main_Screen", MainMenu);
		Scene("Main_Screen_Blank", MainMenu);
		Scene("ChooseAvatar_Screen", () => { Add<ChooseAvatar_Screen>(MainCamera()); AvatarCamera(); });
		// The older side menu's logout (never called) loads the login under its older name.
		Scene("Login_Screen", () => Add<Login_Screen>(MainCamera()));
		// Scenes the code loads whose scripts are not among the sources: only their camera.
		Scene("MessyShop", () => MainCamera());
		Scene("MyFriends_Screen", () => MainCamera());
		Scene("ArchivedMessages_Screen", () => MainCamera());
		Scene("Snapshot", () => { MainCamera(); Add<Snapshot>(Obj("SnapshotHybrid")); });
		Scene("MyGames_Screen", () => Add<MyGames_Screen>(MainCamera()));
	}

	/// <summary>The coaches' camera (tag AvatarCamera) with one figure a coach on the Character layer.</summary>
	static GameObject AvatarCamera()
	{
		var cam = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("NewAvatarCamera"));
		cam.name = "NewAvatarCamera";
		return cam;
	}

	/// <summary>The main menu: Main_Screen on the map's camera (tag MapCamera, which the map avatar and nodes look for),
	/// and the tagged objects it looks for.</summary>
	static void MainMenu()
	{
		MainCamera();
		GameObject mapCamera = Obj("MapCamera", "MapCamera");
		mapCamera.AddComponent<Camera>();
		Add<Main_Screen>(mapCamera);
		Add<PassivePopUpMessage>(mapCamera); // the new-day popups; they hand the menu back to Main_Screen beside them
		Add<EndOfTrial>(mapCamera); // the trial check watches the main menu and stops the screen beside it
		AvatarCamera();
		Obj("World", "World");
		GameObject avatar = Obj("PlayerController", "PlayerController");
		GameObject capsule = Obj("AvatarCapsule", null, avatar);
		if (MCP.userInfo != null) avatar.transform.position = new Vector3(MCP.userInfo.currentZingDay * World.tilesPerZingDayX, 0, 0); // at yesterday's machine
		Add<PlayerController>(avatar, p => { p.playerCam = Obj("PlayerCam", null, avatar); p.avCapsule = capsule.transform; p.anim = capsule.AddComponent<Animator>(); });
		Obj("Player", "Player");
		BoosterTriggers(); // the booster arcade machines (Scenes.Store.cs)
	}

	static void Splash(string next, bool junior)
	{
		MainCamera();
		GameObject mcp = Obj("MCP");
		Add<MCP>(mcp, m => m.juniorApp = junior);
		Add<Idle>(mcp); // NewTodayActivity_Screen finds Idle on "MCP"
		Add<SplashScreen>(Obj("SplashScreen"), s => s.levelToLoad = next);
	}
}
