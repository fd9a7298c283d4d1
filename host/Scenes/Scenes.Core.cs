// The scene table's part for the core and menu screens (see Scenes.cs).
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static partial void RegisterCore()
	{
		// The camera carries the theme's background plane, which the settings' theme tab repaints.
		Scene("Settings_Screen", () => { GameObject cam = MainCamera(); cam.AddComponent<BackgroundPlane>(); Add<Settings_Screen>(cam); });
		Scene("Register_Screen", () => Add<Register_Screen>(MainCamera()));
		Scene("AchievementGallery", () => Add<AchievementGallery>(MainCamera()));
		Scene("TrialExpired", () => Add<TrialExpired>(MainCamera()));
		// The player goes back through the EmptyMenu_Screen beside it on the camera.
		Scene("WebVideoPlayer", () => { GameObject cam = MainCamera(); Add<EmptyMenu_Screen>(cam); Add<WebVideoPlayer>(cam); });
		// Nothing in the app loads these three (see README): they run from scenes under their own names.
		Scene("Profile_Screen", () => Add<Profile_Screen>(MainCamera()));
		Scene("About_Screen", () => Add<About_Screen>(MainCamera()));
		Scene("Debug_Screen", () => Add<Debug_Screen>(MainCamera()));
	}
}
