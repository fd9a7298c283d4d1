// Server stand-in: what the server keeps in memory (users, profiles, messages, scores, course data), seeded from seed.json.
using System.Security.Cryptography;
using System.Text;

class User
{
	public string username, password, guid, sguid, firstName, lastName, email, phone, dob;
	public string firstNameParent, lastNameParent, courseName, themeName, zingBits = "0", totalZingBits;
	public string firstLaunch = "1", isTrial = "0", isVerified = "1", isEnabled = "1", isJunior = "0";
	public string suggestionsSent = "0", courseCompletion = "0";
	public bool isMentor, isAmbassador, eulaAgreed, disclaimerAgreed;
	public int zingGold, totalZingGold;
	public DateTime created, lastLogin, lastZingDay, lastPurchaseSent, lastMessageSent, disclaimerDate;
	public Dictionary<string, string> memberProfile = new Dictionary<string, string>();
	public Dictionary<string, string> mentorProfile = new Dictionary<string, string>();
	public Dictionary<string, string> ambassadorProfile = new Dictionary<string, string>();
	public Dictionary<string, object> insightStatus = new Dictionary<string, object>();
	public List<string> friends = new List<string>();
	public List<Dictionary<string, string>> commitment = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> courseFeedback = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> courseHistory = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> feedbackOnFeedback = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> trainingProgression = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> insightResults = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> brainSkillScores = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> submissions = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> log = new List<Dictionary<string, string>>();
	public List<System.Text.Json.JsonElement> insightData = new List<System.Text.Json.JsonElement>();
	public string picture;
}

class Message
{
	public int id;
	public string from, to, subject, message, type, hasTripped = "0", viewed = "0";
	public bool deleted, ambassador, notification;
	public DateTime date;
}

class ScoreRow
{
	public int id, level, score;
	public float time;
	public string name, game, difficulty, date;
}

class ForumPost
{
	public int id;
	public string title, content, author;
	public DateTime date;
	public List<Dictionary<string, object>> comments = new List<Dictionary<string, object>>();
}

class State
{
	/// <summary>The key the client appends before hashing; the same as the app's MCP.secretKey.</summary>
	public const string SecretKey = "b7e1c9d04f2a";
	public const string Version = "1.0.0.6.3";

	public List<User> users = new List<User>();
	/// <summary>The courses on offer (comma-separated), which the course selector lists.</summary>
	public string courses = string.Empty;
	public List<Message> messages = new List<Message>();
	public List<ScoreRow> scores = new List<ScoreRow>();
	public List<ForumPost> forum = new List<ForumPost>();
	public List<string> nonces = new List<string>();
	public int nextId = 1;

	/// <summary>Reads the seed; "createdDaysAgo" and "lastLoginDaysAgo" of a user are counted back from today.</summary>
	public static State Load(string path)
	{
		State state = Json.Read<State>(File.ReadAllText(path));
		using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(path)))
		{
			int i = 0;
			foreach (System.Text.Json.JsonElement u in doc.RootElement.GetProperty("users").EnumerateArray())
			{
				User user = state.users[i++];
				System.Text.Json.JsonElement days;
				if (u.TryGetProperty("createdDaysAgo", out days))
					user.created = DateTime.Today.AddDays(-days.GetInt32());
				if (u.TryGetProperty("lastLoginDaysAgo", out days))
					user.lastLogin = DateTime.Today.AddDays(-days.GetInt32()).AddHours(9);
				foreach (Dictionary<string, string> c in user.commitment) // a session of "daysAgo" days back, dated as the server's date column
					if (c.Remove("daysAgo", out string ago))
						c["date"] = DateTime.Today.AddDays(-int.Parse(ago)).ToString("yyyy-MM-dd");
				if (user.totalZingBits == null)
					user.totalZingBits = user.zingBits;
			}
		}
		return state;
	}

	public static string Md5(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	public User FindUser(string username)
	{
		if (string.IsNullOrEmpty(username))
			return null;
		return users.Find(u => string.Equals(u.username, username, StringComparison.OrdinalIgnoreCase));
	}

	public User FindGuid(string guid)
	{
		if (string.IsNullOrEmpty(guid))
			return null;
		return users.Find(u => u.guid == guid);
	}

	public string Dump(string username)
	{
		User user = FindUser(username);
		if (user == null)
			return null;
		return Json.Write(new Dictionary<string, object>
		{
			["user"] = user,
			["messagesTo"] = messages.FindAll(m => m.to == user.username),
			["messagesFrom"] = messages.FindAll(m => m.from == user.username),
			["scores"] = scores.FindAll(s => s.name == user.username),
		});
	}
}
