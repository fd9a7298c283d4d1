// The scene table's part for the social, ambassador, mentor and admin screens (see Scenes.cs).
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
	static partial void RegisterSocial()
	{
		Scene("ZingSocial_Screen", () =>
		{
			GameObject avatar = SocialAvatar();
			Add<ZingSocial>(MainCamera(), s => { s.avatarPrefab = avatar; s.storeEntriesText = StoreEntries(); });
		});
		Scene("ClientProfile_Screen", () => { GameObject avatar = SocialAvatar(); Add<ClientProfile_Screen>(MainCamera(), s => s.avatarPrefab = avatar); });
		Scene("Messages_screen", () => Add<Messages_Screen>(Obj("Messages")));

		// Ambassador Central: each tab is a scene of its own.
		Scene("MyZingTeam_Screen", () => Amb<MyZingTeam_Screen>());
		Scene("AddClient_Screen", () => Amb<AddClient_Screen>());
		Scene("SalesResources_Screen", () => Amb<SalesResources_Screen>());
		Scene("TeamSheet_Screen", () => Amb<TeamSheet_Screen>());
		Scene("MyTraining_Screen", () => Amb<MyTraining_Screen>(s =>
		{
			s.comingSoon = false;
			s.questionStorageJSON = Resources.Load("Training/QuestionStorage") as TextAsset;
			s.trainingStorageJSON = Resources.Load("Training/TrainingStorage") as TextAsset;
		}));
		Scene("MentorProfileViewer_Screen", () => Amb<MentorProfileViewer_Screen>(s => s.webCamPlane = Obj("WebCamPlane")));
		Scene("MLM_Test", () =>
		{
			GameObject glass = Obj("Glass");
			Amb<MLM_Downstream>(s => { s.glassBackground = glass.AddComponent<GUITexture>(); s.graphCam = Obj("Graph Camera").AddComponent<Camera>(); });
		});
		Scene("AmbForum_Screen", () => Amb<AmbForum_Screen>(s => s.comingSoon = false));

		// Resource libraries.
		Scene("TeamResources_Screen", () => Add<MyZingTeamResources_Screen>(MainCamera()));
		// The video list: the file the server stand-in serves under ScienceVideos/.
		Scene("VideoLibrary_Screen", () => Add<VideoResources_Screen>(MainCamera(), s =>
			s.videoURLS.Add(new VideoResources_Screen.VideoURL { title = "Science_3.ogv", url = "Science_3.ogv" })));
		Scene("DocumentLibrary_Screen", () => Add<DocumentResources_Screen>(MainCamera()));
		Scene("PresentationLibrary_Screen", () => Add<PresentationResources_Screen>(MainCamera()));

		Scene("Admin_Screen", () => Add<Admin_Screen>(MainCamera()));
		Scene("MentorTraining_Screen", () => Add<MentorTraining_Screen>(MainCamera()));

		// Nothing in the app loads these screens: each runs from a scene under its own name.
		Scene("MentorZone_Screen", () => Add<MentorZone_Screen>(MainCamera()));
		Scene("MentorTest_Screen", () => Add<MentorTest_Screen>(MainCamera()));
		Scene("Training_MTP", () => Add<Training_MTP>(MainCamera()));
		Scene("ClientMessages_Screen", () => Add<ClientMessages_Screen>(MainCamera()));
		Scene("FriendProfile_Screen", () => { GameObject avatar = SocialAvatar(); Add<FriendProfile_Screen>(MainCamera(), s => s.avatarPrefab = avatar); });
		Scene("Forum_Screen", () => Add<Forum_Screen>(MainCamera()));
		Scene("MLM_Simulation", () => { MainCamera(); Add<MLM_Simulation>(Obj("Simulation")); });
	}

	/// <summary>An Ambassador Central tab on the Main Camera, with the avatar object the hub draws.</summary>
	static void Amb<T>(System.Action<T> setup = null) where T : MyZingTeam_Screen
	{
		GameObject avatar = SocialAvatar();
		Add<T>(MainCamera(), s => { s.avatarPrefab = avatar; setup?.Invoke(s); });
	}

	/// <summary>The scene object "AvatarImage": the avatar quad with its sprite sheet (the six colours it indexes) and background quad.</summary>
	static GameObject SocialAvatar()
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
