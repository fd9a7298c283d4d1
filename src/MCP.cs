/*
 * The object survives scene loads through DontDestroyOnLoad, and screens start these coroutines
 * and then read the static fields they fill. Most requests build a form with UserForm and run
 * Send, which posts it, holds isTransmitting while waiting and passes the reply text to a callback
 * that parses it with JsonMapper into a field. After an error the callback does not run, and the
 * field keeps its old value. CheckLogin comes first, since it fills userInfo, whose guid and
 * username UserForm adds and many calls read directly. The Text overloads read the table that
 * LoadTextResources fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;

/// <summary>
/// The app's client of its web server, kept on the splash scene's object "MCP". Every member is
/// static: the data types the server sends, the fields the screens read, and the coroutines that
/// post form fields to serverURL + "Area/Action.php" and fill those fields from the JSON reply.
/// </summary>
public class MCP : MonoBehaviour
{
	#region Data types
	/// <summary>
	/// Parsed by CheckLogin from the login reply, where loginSuccess is compared with "success".
	/// memberProfile, myAvatar and the other profile objects stay null until later calls fill them.
	/// </summary>
	public class UserInfo
	{
		public string loginSuccess;
		public string username;
		public string firstName;
		public string lastName;
		public string guid;
		public string courseName;
		public string themeName;
		public string zingBits;
		public string totalZingBits;
		public int zingGold;
		public int totalZingGold;
		public string firstLaunch;
		public string isTrial;
		public string isVerified;
		public string suggestionsSent;
		public string courseCompletion;
		public bool isMentor;
		public bool isAmbassador;
		public bool eulaAgreed;
		public bool disclaimerAgreed;
		public int currentZingDay;
		public DateTime created;
		public DateTime lastLogin;
		public DateTime lastZingDay;
		public DateTime lastPurchaseSent;
		public DateTime lastMessageSent;
		public DateTime lastLoginApp;
		public DateTime lastLoginWeb;
		public Texture background;
		public MyAvatar myAvatar;
		public FriendList friend_list;
		public MemberProfile memberProfile;
		public MentorProfile mentorProfile;
		public AmbassadorProfile ambassadorProfile;
	}

	/// <summary>
	/// Counts and stats arrive as strings. Each field ending in JSON carries a nested object as
	/// JSON text: ParseProfile turns these into profileImage, gameSaves, myInventory and
	/// mapAchievements, and UpdateMemberProfile writes those objects back into the text before
	/// sending.
	/// </summary>
	public class MemberProfile
	{
		public string firstName;
		public string lastName;
		public string goals;
		public string aboutMe;
		public string isHelpEnabled;
		public string themeIndex;
		public string tutorialStep;
		public string currentZingDay;
		public string currentZingStreak;
		public string todaysExerciseCount;
		public string currentInsightNumber;
		public string courseJSON;
		public string determination;
		public string charisma;
		public string fellowship;
		public string health;
		public string loyalty;
		public string experience;
		public string xp;
		public string charismaLevel;
		public string fellowshipLevel;
		public string healthLevel;
		public string loyaltyLevel;
		public string xpLevel;
		public string avatarJSON;
		public string gameSavesJSON;
		public string myInventoryJSON;
		public string mapAchievementsJSON;
		public MyAvatar profileImage;
		public MyGameSaves gameSaves;
		public Inventory myInventory;
		public MapAchievements mapAchievements;
		public MapAchievements newMapAchievements;

		/// <summary>Scales determination by the factor of the day's exercise count.</summary>
		public void ProcessDetermination(float factor)
		{
			float current = 0f;
			float.TryParse(determination, out current);
			// A count that is missing, unparsable or zero is treated as 1 before scaling: with
			// factor 1.5, "" becomes "1.5" and "2" becomes "3".
			determination = ((current == 0f ? 1f : current) * factor).ToString();
		}
	}

	public class Inventory
	{
		public class AchievementReference
		{
			public string name;
			public bool achieved;
			public int rank;
			public int progress;
		}

		public class ComboAchievementReference
		{
			public int id;
			public string name;
			public bool achieved;
			public int rank;
			public int progress;
		}

		public List<MyAvatar> avatars = new List<MyAvatar>();
		public List<MyTheme> themes = new List<MyTheme>();
		public List<MyGames> games = new List<MyGames>();
		public List<MyMusic> music = new List<MyMusic>();
		public List<MyProfileAddons> profileAddons = new List<MyProfileAddons>();
		/// <summary>
		/// Unlike the lists above, these have no initializer, so they are null when the inventory
		/// JSON lacks them; GetMemberProfile creates achievements in that case.
		/// </summary>
		public List<AchievementReference> achievements;
		public List<ComboAchievementReference> comboAchievements;
	}

	public class MyAvatar
	{
		public string name;
		public int indexX;
		public int indexY;
		public int indexColor;
		public int sheetIndex;
	}

	public class AvatarImage
	{
		public MyAvatar avatar;
		public Texture image;
	}

	public class MyTheme
	{
		public string name;
		public string themeIndex;
	}

	public class MyMusic
	{
		public string name;
		public string clip;
		public bool selectedBackgroundMusic;
		public bool selectedActivityMusic;
	}

	public class MyGames
	{
		public string gameName;
	}

	public class MyProfileAddons
	{
		public string name;
		public string addonIndex;
		public string bought;
		public string showing;
		public string content;
		public string unlocked;
	}

	public class MapDay
	{
		public string dayIndex;
		public string completed;
		public string collected;
	}

	public class MapAchievements
	{
		public List<MapDay> mapDays = new List<MapDay>();
	}

	public class GameLevel
	{
		/// <summary>
		/// One entry per pair of level number and difficulty, holding the score and time that
		/// SaveLevel keeps.
		/// </summary>
		public int levelNumber;
		public string difficulty;
		public float score;
		public float time;
	}

	public class GameSave
	{
		public string gameName;
		public List<GameLevel> gameLevels = new List<GameLevel>();
	}

	public class MyGameSaves
	{
		public List<GameSave> listOfSaves = new List<GameSave>();

		/// <summary>Keeps the best score and time of a game level.</summary>
		public void SaveLevel(string game, string difficulty, int level, float score, float time)
		{
			GameSave save = listOfSaves.Find(x => x.gameName == game);
			if (save == null)
			{
				save = new GameSave();
				save.gameName = game;
				listOfSaves.Add(save);
			}
			GameLevel gameLevel = save.gameLevels.Find(x => x.levelNumber == level && x.difficulty == difficulty);
			if (gameLevel == null)
			{
				gameLevel = new GameLevel();
				gameLevel.levelNumber = level;
				gameLevel.difficulty = difficulty;
				// A new level starts with score 0 and the given time, so the checks below store
				// the first score unless it is negative.
				gameLevel.time = time;
				save.gameLevels.Add(gameLevel);
			}
			// A higher score replaces score and time together, an equal score replaces only a
			// shorter time, and a lower score changes nothing. With 50 points at 30 s stored, 50
			// at 25 s gives 50 at 25 s, then 60 at 40 s gives 60 at 40 s, and then 40 points
			// leaves it unchanged.
			if (score >= gameLevel.score)
			{
				if (score > gameLevel.score || time < gameLevel.time)
					gameLevel.time = time;
				gameLevel.score = score;
			}
		}
	}

	public class Friend
	{
		public string username;
		public string firstName;
		public string lastName;
		public string courseName;
	}

	public class FriendList
	{
		public List<Friend> friends = new List<Friend>();
	}

	public class ZingMessage
	{
		public string id;
		public string from;
		public string username;
		public string subject;
		public string message;
		public string type;
		public string hasTripped;
		public string viewed;
		public DateTime date;
	}

	public class ZingMessages
	{
		public List<ZingMessage> messages = new List<ZingMessage>();
	}

	public class Score
	{
		public string name;
		public string score;
		public string time;
		public string difficulty;
	}

	public class HighScores
	{
		public List<Score> highScores = new List<Score>();
	}

	public class UserScore
	{
		public List<int> id;
		public List<int> level;
		public List<int> score;
		public List<string> date;
		public List<string> difficulty;
	}

	public class RecentScore
	{
		public string id;
	}

	public class BoosterData
	{
		public List<string> zingDay = new List<string>();
		public List<string> gameScore = new List<string>();
	}

	public class InsightStatus
	{
		/// <summary>
		/// Filled by the second step of GetMemberProfile from GetInsightStatus.php.
		/// </summary>
		public bool SuggestInsight;
		public bool ForceInsight;
		public int NextInsightNumber;
		public int ActivitySessionsPerDay;
	}

	public class Achievement
	{
		public int id;
		public string name;
		public string desc;
		public int reward;
		public int maxRank = 1;
		public int rank;
		public int currentProgress;
		public List<int> targetProgress = new List<int>();
		public Texture icon;
		public bool showing = true;
		public bool achieved;

		/// <summary>
		/// Starts targetProgress with one entry, matching the default maxRank of 1.
		/// </summary>
		public Achievement(int target)
		{
			targetProgress.Add(target);
		}
	}

	public class ComboAchievement
	{
		public string name;
		public List<Achievement> tasks = new List<Achievement>();
	}

	public class CommitmentData
	{
		public string date;
		public string zingDay;
		public string act1Count;
		public string act2Count;
		public string act1Rat;
		public string act2Rat;
		public string act1RatTxt;
		public string act2RatTxt;
		public string act1ID;
		public string act2ID;
	}

	public class CourseDayData
	{
		public string date;
		public string exerciseCount;
	}

	public class CourseFeedbackData
	{
		public string zingDay;
		public string exerciseID1;
		public string exerciseID2;
		public string exercise1Feedback;
		public string exercise2Feedback;
		public string exercise1Level;
		public string exercise2Level;
	}

	public class MentorProfile
	{
		public string firstName;
		public string lastName;
		public string title;
		public string mission;
		public string charisma;
		public string drive;
		public string fellowship;
		public string health;
		public string loyalty;
	}

	public class TrainingProgress
	{
		public string trainingName;
		public float trainingPercentage;
		public bool hasPassed;
	}

	public class TrainingStorage
	{
		public List<TrainingProgress> trainingProgression = new List<TrainingProgress>();
	}

	public class AmbassadorProfile
	{
		public string guid;
		public string contract;
		public string firstName;
		public string lastName;
		public string address;
		public string email;
		public string phoneNumber;
		public string ambassadorURL;
		public Texture2D picture;
		public TrainingStorage trainingStorage = new TrainingStorage();
	}

	public class GameChallengeInfo
	{
		public string gameName;
		public string levelDif;
		public string levelNumber;
		public string levelTime;
	}

	/// <summary>
	/// The point form the course map uses; ReadJSONMap reads a JSON array of these.
	/// </summary>
	public class JSON_Map
	{
		public float x;
		public float y;
	}

	/// <summary>
	/// The reply shape of the forum calls: status for every request, nonce for get_nonce, and posts
	/// for reads.
	/// </summary>
	class ForumReply
	{
		public string status;
		public string nonce;
		public WordPressPost[] posts;
	}

	class Reply
	{
		public string status;
		public string text;
	}

	/// <summary>
	/// Each name is looked up as "TextIndex." plus the name, so renaming a member changes its text
	/// key.
	/// </summary>
	public enum TextIndex
	{
		CLOSE,
		DELETE,
		FORUM_DATE,
		FORUM_FROM,
		FORUM_MESSAGE,
		FORUM_REPLY_TO,
		FORUM_SENDER,
		FORUM_SUBJECT,
		FROM,
		MESSAGE,
		NEW_MESSAGE,
		REPLY,
		SEE_ALL,
		SUBJECT,
		SUBMIT_REPLY
	}
	#endregion

	#region Settings
	/// <summary>Appended to a password or a name before hashing; the server uses the same key.</summary>
	public const string secretKey = "b7e1c9d04f2a";

	public static string serverURL = Setting("GAME_SERVER_URL", "http://127.0.0.1:8088/");
	/// <summary>
	/// Static fields initialize in text order, so serverURL already holds its value when this falls
	/// back to it.
	/// </summary>
	public static string siteURL = Setting("GAME_SITE_URL", serverURL);
	/// <summary>
	/// GetProfile appends the escaped username and a hash parameter to this.
	/// </summary>
	public static string memberProfileURL { get { return serverURL + "Profile/GetMemberProfile.php?username="; } }

	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		if (string.IsNullOrEmpty(value))
			return fallback;
		// A value without a trailing slash gets one, so paths such as "Login/CheckLogin.php" join
		// onto it directly. An empty variable counts as unset.
		return value.EndsWith("/") ? value : value + "/";
	}
	#endregion

	#region Fields
	/// <summary>Set on the junior app's "MCP" object; copied to isJunior on Awake.</summary>
	public bool juniorApp;

	/// <summary>
	/// Null until GetVersion gets a reply without error.
	/// </summary>
	public static string cortexVersion;
	public static bool isJunior;
	public static bool isTutorial;
	/// <summary>
	/// One flag is shared by every request: each Send sets it at the start and clears it at the
	/// end, so while requests overlap it turns false as soon as any one of them finishes.
	/// </summary>
	public static bool isTransmitting;
	public static bool loginSuccess;
	public static bool loginCompleted;
	public static bool welcomeBackMessageTripped;
	public static bool hasDayTripped;
	public static bool coachIsUp;
	public static bool isNewZingDay;
	public static bool ownProfile;
	public static bool reminderTutorial;
	public static bool storeItemPurchasedTripped = true;
	public static bool friendsListNeedsUpdating;
	/// <summary>
	/// Each Recieved flag is cleared when its request starts and set only in the success callback,
	/// so after an error it stays false.
	/// </summary>
	public static bool highScoresRecieved;
	public static bool boosterHighScoresRecieved;
	public static bool userScoreRecieved;
	public static bool recentScoresRecieved;
	public static int consecutiveDay;
	public static int zbStreakAward;
	public static int storeEntryIndex;
	public static int recalcInsightNumber;
	public static string webURLToPlay;
	public static string storeItemName;
	public static string gameName;
	public static string currentGameName;
	public static string searchForFriendText;
	public static string ambassadorTeamString;
	public static string downstreamString;
	public static string insightHistory;
	public static string activityLevels;
	public static string recentScore;
	public static byte[] mentorProfilePicture;
	public static UserInfo userInfo;
	public static Friend selectedFriend;
	public static MemberProfile friendMemberProfile;
	public static AmbassadorProfile friendAmbassadorProfile;
	public static GameChallengeInfo gameChallengeInfo;
	/// <summary>
	/// Created up front so screens can read it before the first GetUserScores; its lists are null
	/// until then.
	/// </summary>
	public static UserScore userScores = new UserScore();
	public static HighScores highScores;
	public static HighScores boosterHighScores;
	public static BoosterData boosterData;
	public static InsightStatus insightStatus = new InsightStatus();
	/// <summary>
	/// The message lists start empty, and each Get call replaces the whole object on success.
	/// </summary>
	public static ZingMessages zingNotifications = new ZingMessages();
	public static ZingMessages zingMessages = new ZingMessages();
	public static ZingMessages zingSentMessages = new ZingMessages();
	public static ZingMessages zingDeletedMessages = new ZingMessages();
	public static ZingMessages zingAmbassadorMessages = new ZingMessages();
	public static ZingMessages zingAmbassadorSentMessages = new ZingMessages();
	public static ZingMessages zingAmbassadorDeletedMessages = new ZingMessages();
	public static WordPressPost[] forumPosts;
	public static List<Achievement> achievements;
	public static List<Achievement> displayedAchievements;
	public static CommitmentData commitmentData;
	public static List<CommitmentData> commitmentDataList;
	public static List<CourseFeedbackData> courseData;
	public static List<CourseDayData> courseDayDataList = new List<CourseDayData>();
	public static List<string> currentCourses;

	/// <summary>
	/// Maps a key to its text. A later load overwrites any key it repeats and keeps the rest.
	/// </summary>
	static Dictionary<string, string> texts = new Dictionary<string, string>();
	#endregion

	void Awake()
	{
		// The inspector flag becomes the static that every call reads, such as the isJunior field
		// CheckLogin posts.
		isJunior = juniorApp;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// Asked only while cortexVersion is null, so after one successful reply, later MCP objects
		// skip the request.
		if (cortexVersion == null)
			StartCoroutine(GetVersion());
	}

	#region Helpers
	/// <summary>Loads the text table Resources/path.txt: lines "id TAB text"; "#" starts a comment.</summary>
	public static void LoadTextResources(string path)
	{
		TextAsset asset = Resources.Load(path) as TextAsset;
		if (asset == null)
		{
			Debug.Log("LoadTextResources(): no table at " + path);
			return;
		}
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int tab = line.IndexOf('\t');
			// Lines starting with "#", lines without a tab and lines whose tab comes first (an
			// empty key) are skipped.
			if (line.StartsWith("#") || tab <= 0)
				continue;
			// Everything after the first tab is the text, further tabs included, and the two
			// characters \n written in the file become a line break. So 12, a tab, then Exit\nnow
			// stores key "12" with "Exit" and "now" on two lines.
			texts[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
		}
	}

	static string Lookup(string key)
	{
		string text;
		// A missing key comes back as "#" plus the key, for example "#TextIndex.CLOSE", rather
		// than null.
		return texts.TryGetValue(key, out text) ? text : "#" + key;
	}

	/// <summary>
	/// The enum overloads prefix the enum's type name: Text(TextIndex.CLOSE) looks up
	/// "TextIndex.CLOSE", while Text(6101) looks up "6101".
	/// </summary>
	public static string Text(int id) { return Lookup(id.ToString()); }
	public static string Text(PopupStrings id) { return Lookup("PopupStrings." + id); }
	public static string Text(TextId id) { return Lookup("TextId." + id); }
	public static string Text(MCPStrID id) { return Lookup("MCPStrID." + id); }
	public static string Text(TextIndex id) { return Lookup("TextIndex." + id); }

	/// <summary>The description of a map day's achievement, from the text table.</summary>
	public static string GetAchDayDesc(int day) { return Lookup("AchDay." + day); }

	public static string Md5Sum(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		// Lowercase hex of the MD5 digest of the UTF-8 bytes, always 32 characters long.
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public static string getTimeStamp()
	{
		// UTC time on a fixed pattern: year-month-day, then hours:minutes:seconds on the 24-hour
		// clock.
		return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
	}

	public static string FormatDate(DateTime date)
	{
		// The day as two digits, the month name written out in the current culture, then the
		// four-digit year.
		return date.ToString("dd MMMM yyyy");
	}

	/// <summary>0: last login today; 1: yesterday; 2: never logged in before; 3: an older day. Any but 0 starts a new day.</summary>
	public static void CheckConsecutiveDay()
	{
		// Dates are compared with DateTime.Today, the local date, so any time of day yesterday
		// counts as 1.
		DateTime last = userInfo.lastLogin.Date;
		// Checked before the date comparisons, because a lastLogin left at DateTime.MinValue would
		// otherwise fall through to 3 instead of 2.
		if (userInfo.lastLogin == DateTime.MinValue)
			consecutiveDay = 2;
		else if (last == DateTime.Today)
			consecutiveDay = 0;
		else if (last == DateTime.Today.AddDays(-1))
			consecutiveDay = 1;
		else
			consecutiveDay = 3;
		isNewZingDay = consecutiveDay != 0;
	}

	public static void SetPlayerName(string name)
	{
		PlayerPrefs.SetString("PlayerName", name);
	}

	/// <summary>Shows the profile's theme at the index: its name and background.</summary>
	public static void GetTheme(int index)
	{
		// Returns without change when the profile or inventory is missing or the index is out of
		// range, which includes the -1 that GetMemberProfile passes when no theme matches.
		if (userInfo == null || userInfo.memberProfile == null || userInfo.memberProfile.myInventory == null)
			return;
		List<MyTheme> themes = userInfo.memberProfile.myInventory.themes;
		if (index < 0 || index >= themes.Count)
			return;
		userInfo.themeName = themes[index].name;
		// The background comes from Resources/Themes/<name>. When there is none, the previous
		// background stays even though themeName has already changed.
		Texture background = Resources.Load("Themes/" + themes[index].name) as Texture;
		if (background != null)
			userInfo.background = background;
	}

	public static List<Achievement> GetAchievements()
	{
		return AchievementList.GetAchievements();
	}

	/// <summary>The course map, Resources/Map/CourseMap.json in the level editor's form: [{"x":..,"y":..}, ...], one point a day.</summary>
	public static List<JSON_Map> ReadJSONMap()
	{
		TextAsset asset = Resources.Load("Map/CourseMap") as TextAsset;
		// A missing map file gives an empty list instead of null.
		if (asset == null)
			return new List<JSON_Map>();
		return JsonMapper.ToObject<List<JSON_Map>>(asset.text);
	}

	public static bool GetPlayerPrefBool(string key)
	{
		// Anything but a stored 1, including a missing key, reads as false.
		return PlayerPrefs.GetInt(key, 0) == 1;
	}

	public static void SetPlayerPrefBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool[] GetPlayerPrefBoolArray(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return null;
		// Stored as one character per value, so {true, false, true} is "101". Any character other
		// than '1' reads back as false, and a missing key gives null rather than an empty array.
		string stored = PlayerPrefs.GetString(key);
		bool[] values = new bool[stored.Length];
		for (int i = 0; i < stored.Length; i++)
			values[i] = stored[i] == '1';
		return values;
	}

	public static void SetPlayerPrefBoolArray(string key, bool[] values)
	{
		StringBuilder stored = new StringBuilder();
		foreach (bool value in values)
			stored.Append(value ? '1' : '0');
		PlayerPrefs.SetString(key, stored.ToString());
	}

	public static DateTime?[] GetPlayerPrefDateTime(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return null;
		// Values are tick counts joined by '|', with an empty part standing for null: {a, null} is
		// stored as a's ticks followed by "|", which splits back into two parts. Ticks carry no
		// DateTimeKind, so values come back as Unspecified.
		string[] parts = PlayerPrefs.GetString(key).Split('|');
		DateTime?[] values = new DateTime?[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			if (parts[i].Length > 0)
				values[i] = new DateTime(long.Parse(parts[i]));
		return values;
	}

	public static void SetPlayerPrefDateTime(string key, DateTime?[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
			parts[i] = values[i].HasValue ? values[i].Value.Ticks.ToString() : string.Empty;
		PlayerPrefs.SetString(key, string.Join("|", parts));
	}
	#endregion

	#region Server calls
	/// <summary>A form carrying the user's guid, name and the hash the server checks.</summary>
	static WWWForm UserForm()
	{
		WWWForm form = new WWWForm();
		// Without userInfo the form carries only this field, so requests made before login reach
		// the server with no identity.
		form.AddBinaryData("binary", new byte[1]);
		if (userInfo != null)
		{
			form.AddField("guid", userInfo.guid);
			form.AddField("username", userInfo.username);
			// The hash is the MD5 of guid plus secretKey, the same value that
			// Insight_Launcher.StartSendData builds.
			form.AddField("hash", Md5Sum(userInfo.guid + secretKey));
		}
		return form;
	}

	static WWWForm UserForm(params string[] fields)
	{
		WWWForm form = UserForm();
		// Arguments pair up as name, value. A null value is sent as "", and a trailing name
		// without a value is dropped: UserForm("id", null, "x") sends only id="".
		for (int i = 0; i + 1 < fields.Length; i += 2)
			form.AddField(fields[i], fields[i + 1] ?? string.Empty);
		return form;
	}

	/// <summary>Posts the form to serverURL + path and hands the reply's text on, with isTransmitting set while it runs.</summary>
	static IEnumerator Send(string path, WWWForm form, Action<string> received)
	{
		isTransmitting = true;
		// The form is posted to serverURL plus path, so path may carry a query string, as the
		// forum calls do.
		WWW www = new WWW(serverURL + path, form);
		yield return www;
		// An error skips the callback, so the field it would fill keeps its previous value and any
		// flag it would set stays as it was.
		if (!string.IsNullOrEmpty(www.error))
			Debug.Log(path + ": ERROR: " + www.error);
		else if (received != null)
			received(www.text);
		isTransmitting = false;
	}

	static IEnumerator GetVersion()
	{
		// A plain GET with no form; the trimmed reply text is the version.
		WWW www = new WWW(serverURL + "Login/GetVersion.php");
		yield return www;
		if (string.IsNullOrEmpty(www.error))
			cortexVersion = www.text.Trim();
		else
			Debug.Log("GetVersion(): ERROR: " + www.error);
	}

	public static IEnumerator CheckLogin(string username, string passwordHash)
	{
		// loginCompleted goes true at the end whether or not the request worked, so callers wait
		// on it and then read loginSuccess and userInfo.
		loginCompleted = false;
		loginSuccess = false;
		WWWForm form = new WWWForm();
		form.AddBinaryData("binary", new byte[1]);
		form.AddField("username", username ?? string.Empty);
		form.AddField("password", passwordHash ?? string.Empty);
		form.AddField("isJunior", isJunior ? "1" : "0");
		isTransmitting = true;
		WWW www = new WWW(serverURL + "Login/CheckLogin.php", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			userInfo = JsonMapper.ToObject<UserInfo>(www.text);
			// A reply that parses but does not say "success" leaves userInfo set with loginSuccess
			// false.
			loginSuccess = userInfo.loginSuccess == "success";
		}
		else
		{
			Debug.Log("CheckLogin(): ERROR: " + www.error);
			// A failed request clears userInfo, so later calls see no member.
			userInfo = null;
		}
		isTransmitting = false;
		loginCompleted = true;
	}

	static MemberProfile ParseProfile(string text)
	{
		MemberProfile profile = JsonMapper.ToObject<MemberProfile>(text);
		// Empty nested JSON gives fresh empty objects, except the avatar, which stays null.
		// newMapAchievements starts empty on every load.
		profile.profileImage = string.IsNullOrEmpty(profile.avatarJSON) ? null : JsonMapper.ToObject<MyAvatar>(profile.avatarJSON);
		profile.gameSaves = string.IsNullOrEmpty(profile.gameSavesJSON) ? new MyGameSaves() : JsonMapper.ToObject<MyGameSaves>(profile.gameSavesJSON);
		profile.myInventory = string.IsNullOrEmpty(profile.myInventoryJSON) ? new Inventory() : JsonMapper.ToObject<Inventory>(profile.myInventoryJSON);
		profile.mapAchievements = string.IsNullOrEmpty(profile.mapAchievementsJSON) ? new MapAchievements() : JsonMapper.ToObject<MapAchievements>(profile.mapAchievementsJSON);
		profile.newMapAchievements = new MapAchievements();
		return profile;
	}

	static IEnumerator GetProfile(string username, Action<MemberProfile> received)
	{
		isTransmitting = true;
		// Unlike UserForm, this hash is built from the username rather than the guid, and the
		// request is a GET with the name escaped into the query.
		WWW www = new WWW(memberProfileURL + WWW.EscapeURL(username) + "&hash=" + Md5Sum(username + secretKey));
		yield return www;
		if (string.IsNullOrEmpty(www.error))
			received(ParseProfile(www.text));
		else
			Debug.Log("GetMemberProfile(): ERROR: " + www.error);
		isTransmitting = false;
	}

	/// <summary>The logged-in user's profile, with its avatar, game saves, inventory and map days.</summary>
	public static IEnumerator GetMemberProfile()
	{
		// The profile request finishes before the insight status request below starts.
		yield return GetProfile(userInfo.username, profile =>
		{
			userInfo.memberProfile = profile;
			userInfo.myAvatar = profile.profileImage;
			// Names missing from the profile are taken from the login reply.
			if (profile.firstName == null) profile.firstName = userInfo.firstName;
			if (profile.lastName == null) profile.lastName = userInfo.lastName;
			// The theme whose themeIndex matches the profile's becomes current. With no match,
			// FindIndex gives -1 and GetTheme leaves the theme unchanged.
			GetTheme(profile.myInventory.themes.FindIndex(t => t.themeIndex == profile.themeIndex));
			// The catalogue with the inventory's rank and progress, a reference kept for each.
			if (profile.myInventory.achievements == null) profile.myInventory.achievements = new List<Inventory.AchievementReference>();
			achievements = GetAchievements();
			foreach (Achievement a in achievements)
			{
				Inventory.AchievementReference r = profile.myInventory.achievements.Find(x => x.name == a.name);
				// A catalogue entry missing from the inventory gets a new reference with no rank
				// or progress. The inventory thus comes to cover the whole catalogue, and the next
				// UpdateMemberProfile sends it in that form.
				if (r == null) profile.myInventory.achievements.Add(r = new Inventory.AchievementReference { name = a.name });
				a.achieved = r.achieved;
				a.rank = r.rank;
				a.currentProgress = r.progress;
			}
		});
		// insightStatus is replaced only when this reply arrives without error.
		yield return Send("Insight/GetInsightStatus.php", UserForm(), text => insightStatus = JsonMapper.ToObject<InsightStatus>(text));
	}

	/// <summary>A friend's profile, into friendMemberProfile.</summary>
	public static IEnumerator GetMemberProfile(string username)
	{
		// Returns GetProfile's coroutine directly, so nothing runs until a caller starts it.
		return GetProfile(username, profile => friendMemberProfile = profile);
	}

	/// <summary>Sends the profile with its avatar, saves, inventory and map days as JSON.</summary>
	public static IEnumerator UpdateMemberProfile(bool updateLastLogin)
	{
		if (userInfo == null || userInfo.memberProfile == null)
			yield break;
		MemberProfile p = userInfo.memberProfile;
		// The avatar on userInfo wins over the profile's, and each nested object is written back
		// to its JSON field before sending. A null object leaves its old JSON in place.
		if (userInfo.myAvatar != null) p.profileImage = userInfo.myAvatar;
		if (p.profileImage != null) p.avatarJSON = JsonMapper.ToJson(p.profileImage);
		if (p.gameSaves != null) p.gameSavesJSON = JsonMapper.ToJson(p.gameSaves);
		if (p.myInventory != null) p.myInventoryJSON = JsonMapper.ToJson(p.myInventory);
		if (p.mapAchievements != null) p.mapAchievementsJSON = JsonMapper.ToJson(p.mapAchievements);
		yield return Send("Profile/UpdateMemberProfile.php", UserForm(
			"updateLastLogin", updateLastLogin ? "1" : "0",
			"zingBits", userInfo.zingBits, "totalZingBits", userInfo.totalZingBits,
			"firstLaunch", userInfo.firstLaunch, "courseName", userInfo.courseName,
			"isHelpEnabled", p.isHelpEnabled, "themeIndex", p.themeIndex, "tutorialStep", p.tutorialStep,
			"currentZingDay", p.currentZingDay, "currentZingStreak", p.currentZingStreak,
			"todaysExerciseCount", p.todaysExerciseCount, "currentInsightNumber", p.currentInsightNumber,
			"courseJSON", p.courseJSON, "goals", p.goals, "aboutMe", p.aboutMe, "determination", p.determination,
			"charisma", p.charisma, "fellowship", p.fellowship, "health", p.health, "loyalty", p.loyalty,
			"experience", p.experience, "xp", p.xp,
			"avatarJSON", p.avatarJSON, "gameSavesJSON", p.gameSavesJSON,
			"myInventoryJSON", p.myInventoryJSON, "mapAchievementsJSON", p.mapAchievementsJSON), null);
	}

	public static IEnumerator UpdateMemberStreak()
	{
		// Each of these small updates sends only its own fields and ignores the reply text.
		return Send("Profile/UpdateMemberStreak.php", UserForm("currentZingStreak", userInfo.memberProfile.currentZingStreak), null);
	}

	public static IEnumerator UpdateMemberPrefs()
	{
		return Send("Profile/UpdateMemberPrefs.php", UserForm("isHelpEnabled", userInfo.memberProfile.isHelpEnabled,
			"themeIndex", userInfo.memberProfile.themeIndex, "themeName", userInfo.themeName), null);
	}

	/// <summary>Sends the zingBits total; the server keeps it with the user.</summary>
	public static IEnumerator UpdateCaptainSugarLump()
	{
		return Send("Profile/UpdateZingBits.php", UserForm("zingBits", userInfo.zingBits, "totalZingBits", userInfo.totalZingBits), null);
	}

	public static IEnumerator UpdateFirstLaunch()
	{
		return Send("Profile/UpdateFirstLaunch.php", UserForm("firstLaunch", userInfo.firstLaunch), null);
	}

	public static IEnumerator UpdatePurchase()
	{
		// lastPurchaseSent takes the local time only after the server has answered without error.
		return Send("Profile/UpdatePurchase.php", UserForm("zingBits", userInfo.zingBits,
			"myInventoryJSON", JsonMapper.ToJson(userInfo.memberProfile.myInventory)), text => userInfo.lastPurchaseSent = DateTime.Now);
	}

	public static IEnumerator UpdateGames()
	{
		return Send("Profile/UpdateGames.php", UserForm("gameSavesJSON", JsonMapper.ToJson(userInfo.memberProfile.gameSaves)), null);
	}

	public static IEnumerator EULAagreed()
	{
		// The local flag is set only once the server has replied without error.
		return Send("Profile/EULAagreed.php", UserForm(), text => userInfo.eulaAgreed = true);
	}

	public static IEnumerator DisclaimerAgreed()
	{
		return Send("Profile/DisclaimerAgreed.php", UserForm(), text => userInfo.disclaimerAgreed = true);
	}

	public static IEnumerator GetMapAchievements()
	{
		// Replaces the whole mapAchievements object with the server's copy.
		return Send("Profile/GetMapAchievements.php", UserForm(), text =>
			userInfo.memberProfile.mapAchievements = JsonMapper.ToObject<MapAchievements>(text));
	}

	/// <summary>Sends the days newly achieved and clears them once stored.</summary>
	public static IEnumerator UpdateMapAchievements()
	{
		// The pending object is captured before sending, so the success callback clears the very
		// object that was sent, even if newMapAchievements is replaced meanwhile. After an error
		// its days remain for the next call.
		MapAchievements pending = userInfo.memberProfile.newMapAchievements;
		return Send("Profile/UpdateMapAchievements.php", UserForm("newMapAchievementsJSON", JsonMapper.ToJson(pending),
			"mapAchievementsJSON", JsonMapper.ToJson(userInfo.memberProfile.mapAchievements)), text => pending.mapDays.Clear());
	}

	public static IEnumerator GetNotifications()
	{
		// Each Get call in this group replaces its whole message list with the reply on success.
		return Send("Messages/GetNotifications.php", UserForm(), text => zingNotifications = JsonMapper.ToObject<ZingMessages>(text));
	}

	public static IEnumerator MarkNotificationAsTripped(string id)
	{
		return Send("Messages/MarkNotificationAsTripped.php", UserForm("id", id), null);
	}

	public static IEnumerator SendSingleUserNotification(string to, string from, string subject, string message, string type)
	{
		return Send("Messages/SendSingleUserNotification.php", UserForm("from", from, "to", to, "subject", subject, "message", message, "type", type), null);
	}

	public static IEnumerator GetMessages()
	{
		return Send("Messages/GetMessages.php", UserForm(), text => zingMessages = JsonMapper.ToObject<ZingMessages>(text));
	}

	public static IEnumerator GetAmbassadorMessages()
	{
		return Send("Messages/GetAmbassadorMessages.php", UserForm(), text => zingAmbassadorMessages = JsonMapper.ToObject<ZingMessages>(text));
	}

	public static IEnumerator GetAmbassadorSentMessages()
	{
		return Send("Messages/GetAmbassadorSentMessages.php", UserForm(), text => zingAmbassadorSentMessages = JsonMapper.ToObject<ZingMessages>(text));
	}

	public static IEnumerator GetAmbassadorDeletedMessages()
	{
		return Send("Messages/GetAmbassadorDeletedMessages.php", UserForm(), text => zingAmbassadorDeletedMessages = JsonMapper.ToObject<ZingMessages>(text));
	}

	public static IEnumerator PostPrivateMessage(string to, string from, string subject, string message, string type)
	{
		return Send("Messages/PostPrivateMessage.php", UserForm("to", to, "from", from, "subject", subject, "message", message, "type", type), null);
	}

	public static IEnumerator PostAmbassadorPrivateMessage(string to, string from, string subject, string message, string type)
	{
		return Send("Messages/PostAmbassadorPrivateMessage.php", UserForm("to", to, "from", from, "subject", subject, "message", message, "type", type), null);
	}

	public static IEnumerator DeleteMessage(string id)
	{
		return Send("Messages/DeleteMessage.php", UserForm("id", id), null);
	}

	public static IEnumerator DeleteAmbassadorMessage(string id)
	{
		return Send("Messages/DeleteAmbassadorMessage.php", UserForm("id", id), null);
	}

	public static IEnumerator MarkAmbassadorMessageAsTripped(string id)
	{
		return Send("Messages/MarkAmbassadorMessageAsTripped.php", UserForm("id", id), null);
	}

	public static IEnumerator SendClientReferralEmail(string email, string name, bool sendToSelf, string message)
	{
		// This flag goes out as "True" or "False", where other calls use "1" and "0".
		return Send("Messages/SendClientReferralEmail.php", UserForm("recipientEmail", email, "recipientName", name,
			"sendToSelf", sendToSelf ? "True" : "False", "message", message), null);
	}

	public static IEnumerator SubmitContactMessage(string subject, string message)
	{
		return Send("Messages/SubmitContactMessage.php", UserForm("subject", subject, "message", message), null);
	}

	public static IEnumerator SubmitSuggestion(string message)
	{
		return Send("Messages/SubmitSuggestion.php", UserForm("message", message), null);
	}

	public static IEnumerator SubmitBug(string message, string device)
	{
		return Send("Messages/SubmitBug.php", UserForm("message", message, "device", device), null);
	}

	public static IEnumerator GetFriends(string username)
	{
		// The name is posted as "friend", and the reply replaces userInfo.friend_list.
		return Send("Friends/GetFriends.php", UserForm("friend", username), text => userInfo.friend_list = JsonMapper.ToObject<FriendList>(text));
	}

	/// <summary>Accepts the request of the sender that an Accept button fetched (GetFriendInfo), then reloads friends and messages.</summary>
	public static IEnumerator AcceptFriend()
	{
		// Clears the flag that GetFriendInfo set, then accepts selectedFriend, which GetFriendInfo
		// must have filled, and reloads the friend list and then the messages.
		friendsListNeedsUpdating = false;
		yield return Send("Friends/AcceptFriend.php", UserForm("friend", selectedFriend.username), null);
		yield return GetFriends(userInfo.username);
		yield return GetMessages();
	}

	public static IEnumerator AddFriend(string username)
	{
		return Send("Friends/AddFriend.php", UserForm("friend", username), null);
	}

	/// <summary>The sender of the request whose Accept was pressed, into selectedFriend; the screens then call AcceptFriend.</summary>
	public static IEnumerator GetFriendInfo(string username)
	{
		return Send("Friends/GetFriendInfo.php", UserForm("friend", username), text =>
		{
			selectedFriend = JsonMapper.ToObject<Friend>(text);
			// Raised only after selectedFriend holds the parsed sender.
			friendsListNeedsUpdating = true;
		});
	}

	public static IEnumerator SearchForFriends(string search)
	{
		return Send("Friends/SearchForFriends.php", UserForm("search", search), text => searchForFriendText = text);
	}

	public static IEnumerator GetUserScores(string username, string game)
	{
		// Set false before the request, so a screen polling it waits for this reply.
		userScoreRecieved = false;
		return Send("Scores/GetUserScores.php", UserForm("name", username, "game", game), text =>
		{
			userScores = JsonMapper.ToObject<UserScore>(text);
			userScoreRecieved = true;
		});
	}

	public static IEnumerator GetRecentScore(string username, string game)
	{
		recentScoresRecieved = false;
		return Send("Scores/GetRecentScore.php", UserForm("name", username, "game", game), text =>
		{
			// Only the id field of the reply is kept.
			recentScore = JsonMapper.ToObject<RecentScore>(text).id;
			recentScoresRecieved = true;
		});
	}

	/// <summary>The top ten of a game and the user's own best.</summary>
	public static IEnumerator GetScores(string username, string game, int easyLevels, int mediumLevels, int hardLevels)
	{
		highScoresRecieved = false;
		// GetScores and GetBoosterScores post the same fields to the same script and differ only
		// in the field and flag that the reply goes to.
		return Send("Scores/GetScores.php", UserForm("name", username, "game", game, "easy", easyLevels.ToString(),
			"medium", mediumLevels.ToString(), "hard", hardLevels.ToString()), text =>
		{
			highScores = JsonMapper.ToObject<HighScores>(text);
			highScoresRecieved = true;
		});
	}

	public static IEnumerator GetBoosterScores(string username, string game, int easyLevels, int mediumLevels, int hardLevels)
	{
		boosterHighScoresRecieved = false;
		return Send("Scores/GetScores.php", UserForm("name", username, "game", game, "easy", easyLevels.ToString(),
			"medium", mediumLevels.ToString(), "hard", hardLevels.ToString()), text =>
		{
			boosterHighScores = JsonMapper.ToObject<HighScores>(text);
			boosterHighScoresRecieved = true;
		});
	}

	public static IEnumerator PostScores(string username, float score, float time, string game, int level, string difficulty, string customDifficulty, string timeStamp)
	{
		// The score is truncated to an int in both the field and the check: 87.9 points sends "87"
		// with a check of Md5Sum(username + "87" + secretKey).
		return Send("Scores/PostScores.php", UserForm("name", username, "score", ((int)score).ToString(), "time", time.ToString(),
			"game", game, "level", level.ToString(), "difficulty", difficulty, "customDifficulty", customDifficulty,
			"date", timeStamp, "check", Md5Sum(username + ((int)score) + secretKey)), null);
	}

	public static IEnumerator SendBrainSkillScore(string game, string score, string json)
	{
		return Send("Scores/SendBrainSkillScore.php", UserForm("game", game, "score", score, "data", json), null);
	}

	public static IEnumerator GetBoosterData()
	{
		return Send("Scores/GetBoosterData.php", UserForm(), text => boosterData = JsonMapper.ToObject<BoosterData>(text));
	}

	public static IEnumerator GetCommitmentData(int days)
	{
		return Send("CourseData/GetCommitmentData.php", UserForm("days", days.ToString()), text =>
			commitmentDataList = JsonMapper.ToObject<List<CommitmentData>>(text));
	}

	public static IEnumerator UpdateCommitmentData(int activityNumber)
	{
		// Sends the shared commitmentData through the overload below.
		return UpdateCommitmentData(commitmentData);
	}

	public static IEnumerator UpdateCommitmentData(CommitmentData data)
	{
		return Send("CourseData/UpdateCommitmentData.php", UserForm("commitmentJSON", JsonMapper.ToJson(data)), null);
	}

	public static IEnumerator GetCourseFeedback()
	{
		return Send("CourseData/GetCourseFeedback.php", UserForm(), text => courseData = JsonMapper.ToObject<List<CourseFeedbackData>>(text));
	}

	public static IEnumerator UpdateCourseData()
	{
		// Sends back the list that GetCourseFeedback filled, as one JSON array.
		return Send("CourseData/UpdateCourseFeedback.php", UserForm("courseDataJSON", JsonMapper.ToJson(courseData)), null);
	}

	public static IEnumerator GetCourseHistory()
	{
		return Send("CourseData/GetCourseHistory.php", UserForm(), text => courseDayDataList = JsonMapper.ToObject<List<CourseDayData>>(text));
	}

	public static IEnumerator UpdateCourseHistory()
	{
		return Send("CourseData/UpdateCourseHistory.php", UserForm("courseHistoryJSON", JsonMapper.ToJson(courseDayDataList)), null);
	}

	/// <summary>The levels of the two activities, as "levelA levelB".</summary>
	public static IEnumerator CheckActivityLevel(string activityA, string activityB)
	{
		return Send("CourseData/CheckActivityLevel.php", UserForm("activityA", activityA, "activityB", activityB), text => activityLevels = text);
	}

	public static IEnumerator GetCurrentCourses()
	{
		// The comma-separated reply becomes a list with empty items dropped: "A,,B," gives A and
		// B, and an empty reply gives an empty list.
		return Send("CourseData/GetCurrentCourses.php", UserForm(), text => currentCourses = new List<string>(text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)));
	}

	public static IEnumerator SetCurrentCourses(string courses)
	{
		// userInfo.courseName changes only after the server has accepted the new list.
		return Send("CourseData/SetCurrentCourses.php", UserForm("courses", courses), text => userInfo.courseName = courses);
	}

	public static IEnumerator GetInsightHistory()
	{
		return GetInsightHistory(userInfo.guid);
	}

	public static IEnumerator GetInsightHistory(string guid)
	{
		return Send("InsightFeedback/GetInsightHistory.php", UserForm("id", guid), text => insightHistory = text);
	}

	/// <summary>Clears NewGraph_API.feedbackOnFeedbackExists when no rating is stored for the insight and course.</summary>
	public static IEnumerator GetFeedbackOnFeedback(int insightNumber, string courseName)
	{
		// The flag is true exactly when the reply's status is "found".
		return Send("InsightFeedback/GetFeedbackOnFeedback.php", UserForm("insightNumber", insightNumber.ToString(), "courseName", courseName),
			text => NewGraph_API.feedbackOnFeedbackExists = JsonMapper.ToObject<Reply>(text).status == "found");
	}

	public static IEnumerator SetFeedbackOnFeedback(string json, int insightNumber, string courseName)
	{
		return Send("InsightFeedback/SetFeedbackOnFeedback.php", UserForm("feedbackJSON", json, "insightNumber", insightNumber.ToString(), "courseName", courseName),
			text => NewGraph_API.feedbackOnFeedbackExists = true);
	}

	/// <summary>Leaves isTransmitting alone: the main menu starts it each frame until its map pass, which waits for no
	/// transmission, is done.</summary>
	public static IEnumerator GetNumberOfReferrales(string guid)
	{
		yield return new WWW(serverURL + "Ambassador/GetNumberOfReferrals.php", UserForm("id", guid));
	}

	public static IEnumerator GetMentorProfile()
	{
		return Send("Ambassador/GetMentorProfile.php", UserForm(), text => userInfo.mentorProfile = JsonMapper.ToObject<MentorProfile>(text));
	}

	public static IEnumerator GetMentorImage()
	{
		// The reply is base64 text, and its bytes land in the same field that SendPictureToServer
		// uploads.
		return Send("Ambassador/GetMentorImage.php", UserForm(), text => mentorProfilePicture = Convert.FromBase64String(text));
	}

	/// <summary>An ambassador's profile: the user's own (self) or a friend's, into friendAmbassadorProfile.</summary>
	public static IEnumerator GetAmbassadorProfile(string guid, bool self)
	{
		return Send("Ambassador/GetAmbassadorProfile.php", UserForm("id", guid), text =>
		{
			AmbassadorProfile profile = JsonMapper.ToObject<AmbassadorProfile>(text);
			if (self)
				userInfo.ambassadorProfile = profile;
			else
				friendAmbassadorProfile = profile;
		});
	}

	public static IEnumerator GetAmbassasdorContract()
	{
		// The profile is chosen when the call is made, so the contract lands on that object even
		// if friendAmbassadorProfile changes before the reply.
		AmbassadorProfile shown = ShownAmbassadorProfile();
		return Send("Ambassador/GetAmbassadorContract.php", UserForm("id", shown.guid), text => shown.contract = text);
	}

	/// <summary>The ambassador profile the profile screen shows: a friend's, else the user's own.</summary>
	static AmbassadorProfile ShownAmbassadorProfile()
	{
		// Any non-null friend profile wins; setting friendAmbassadorProfile to null switches back
		// to the user's own.
		return friendAmbassadorProfile ?? userInfo.ambassadorProfile;
	}

	public static IEnumerator SetAmbassadorProfile(string guid)
	{
		AmbassadorProfile p = ShownAmbassadorProfile();
		// The id posted is the guid argument, which need not match the shown profile's guid; the
		// other fields come from the shown profile.
		return Send("Ambassador/SetAmbassadorProfile.php", UserForm("id", guid, "firstName", p.firstName, "lastName", p.lastName,
			"address", p.address, "email", p.email, "phoneNumber", p.phoneNumber, "ambassadorURL", p.ambassadorURL), null);
	}

	public static IEnumerator GetPictureFromServer(string guid)
	{
		return Send("Ambassador/GetPicture.php", UserForm("id", guid), text =>
		{
			// The 2x2 texture is only a starting size; LoadImage replaces it with the decoded
			// image's size.
			Texture2D picture = new Texture2D(2, 2);
			picture.LoadImage(Convert.FromBase64String(text));
			// Unlike the contract call, the profile here is chosen when the reply arrives.
			ShownAmbassadorProfile().picture = picture;
		});
	}

	public static IEnumerator SendPictureToServer()
	{
		WWWForm form = UserForm();
		// With no picture, an empty byte array is uploaded under the same name and type.
		form.AddBinaryData("picture", mentorProfilePicture ?? new byte[0], "picture.png", "image/png");
		return Send("Ambassador/SetPicture.php", form, null);
	}

	public static IEnumerator GetAmbassadorTeam(string guid)
	{
		return Send("Ambassador/GetAmbassadorTeam.php", UserForm("id", guid), text => ambassadorTeamString = text);
	}

	public static IEnumerator GetDownstream(string guid, int tiers)
	{
		return Send("Ambassador/GetDownstream.php", UserForm("id", guid, "tiers", tiers.ToString()), text => downstreamString = text);
	}

	/// <summary>Stores the score, then reloads the user's ambassador profile, whose training progression the training list shows.</summary>
	public static IEnumerator SetAmbassadorTrainingScore(string trainingName, float percentage, bool hasPassed, string guid)
	{
		yield return Send("Ambassador/SetTrainingScore.php", UserForm("id", guid, "trainingName", trainingName,
			"trainingPercentage", percentage.ToString(), "hasPassed", hasPassed ? "1" : "0"), null);
		// The reload writes into userInfo.ambassadorProfile, whichever guid was passed.
		yield return GetAmbassadorProfile(guid, true);
	}

	/// <summary>Reads the forum's posts, then calls ServerResponseReceived(action, status) on the forum screens.</summary>
	public static IEnumerator GetForumPosts(string query, string action)
	{
		// status stays "error" when the request fails, and forumPosts keeps its old posts when the
		// reply has none; the screens are told in both cases.
		string status = "error";
		yield return Send("Forum/Forum.php?" + query, UserForm(), text =>
		{
			ForumReply reply = JsonMapper.ToObject<ForumReply>(text);
			status = reply.status;
			if (reply.posts != null)
				forumPosts = reply.posts;
		});
		ForumResponse(action, status);
	}

	/// <summary>Asks a nonce for the controller's method, sends the request with it, then calls ServerResponseReceived.</summary>
	public static IEnumerator SendForumRequest(string query, string controller, string action)
	{
		string nonce = null;
		string status = "error";
		// The first step asks for a nonce for the controller. Without one, the second request is
		// skipped and the screens get "error".
		yield return Send("Forum/Forum.php?json=get_nonce&" + controller, UserForm(), text => nonce = JsonMapper.ToObject<ForumReply>(text).nonce);
		if (nonce != null)
			yield return Send("Forum/Forum.php?" + query + "&nonce=" + nonce, UserForm(), text => status = JsonMapper.ToObject<ForumReply>(text).status);
		ForumResponse(action, status);
	}

	static void ForumResponse(string action, string status)
	{
		// FindObjectsOfType returns only active objects, so screens inactive at this moment do not
		// receive the response.
		foreach (Forum_Screen screen in FindObjectsOfType<Forum_Screen>())
			screen.ServerResponseReceived(action, status);
		foreach (AmbForum_Screen screen in FindObjectsOfType<AmbForum_Screen>())
			screen.ServerResponseReceived(action, status);
	}
	#endregion
}
