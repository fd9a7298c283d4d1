// The scene table's part for the core and menu screens (see Scenes.cs).
using System.Linq;
using LitJson;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static partial void RegisterCore()
	{
		// The camera carries the theme's background plane, which the settings' theme tab repaints.
		// Its theme previews are inspector data, one a theme, in the order of the themes a user owns; the code names two themes.
		Scene("Settings_Screen", () =>
		{
			GameObject cam = MainCamera();
			cam.AddComponent<BackgroundPlane>();
			GameObject avatar = SocialAvatar(); // the profile picture's sprite sheet, as on the social screens
			Add<Settings_Screen>(cam, s =>
			{
				s.avatarPrefab = avatar;
				s.themes.AddRange(new[] { "Default", "Clouds" }.Select(n => new Settings_Screen.Theme { themeName = n, backgroundTexture = new Texture2D(1, 1) { name = n } }));
			});
		});
		Scene("Register_Screen", () => Add<Register_Screen>(MainCamera()));
		Scene("AchievementGallery", () => Add<AchievementGallery>(MainCamera()));
		Scene("TrialExpired", () => Add<TrialExpired>(MainCamera()));
		// The player goes back through the EmptyMenu_Screen beside it on the camera.
		Scene("WebVideoPlayer", () => { GameObject cam = MainCamera(); Add<EmptyMenu_Screen>(cam); Add<WebVideoPlayer>(cam); });
		// Nothing in the app loads these three (see README): they run from scenes under their own names.
		Scene("Profile_Screen", () =>
		{
			GameObject avatar = SocialAvatar();
			Add<Profile_Screen>(MainCamera(), s => { s.avatarPrefab = avatar; s.store_Entries = JsonMapper.ToObject<Profile_Screen.Store_Entry[]>(StoreEntries().text); });
		});
		Scene("About_Screen", () => Add<About_Screen>(MainCamera()));
		Scene("Debug_Screen", () => Add<Debug_Screen>(MainCamera()));
	}
}
