// Server stand-in: the paths the app calls, each reading the fields the app sends and answering in the shape the app parses.
using System.Globalization;
using System.Text.Json;

static class Endpoints
{
	delegate string Handler(State s, Request r);

	static readonly string[] ProfileFields = {
		"isHelpEnabled", "themeIndex", "tutorialStep", "currentZingDay", "currentZingStreak", "todaysExerciseCount",
		"currentInsightNumber", "courseJSON", "goals", "aboutMe", "determination", "charisma", "fellowship", "health",
		"loyalty", "experience", "xp", "avatarJSON", "gameSavesJSON", "myInventoryJSON", "mapAchievementsJSON" };

	static readonly Dictionary<string, Handler> paths = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase)
	{
		["Login/GetVersion.php"] = (s, r) => State.Version,
		["Login/CheckLogin.php"] = CheckLogin,
		["Profile/GetMemberProfile.php"] = GetMemberProfile,
		["Profile/UpdateMemberProfile.php"] = UpdateMemberProfile,
		["Profile/UpdateMemberStreak.php"] = (s, r) => Set(Auth(s, r).memberProfile, r, "currentZingStreak"),
		["Profile/UpdateMemberPrefs.php"] = (s, r) => { User u = Auth(s, r); u.themeName = r["themeName"] ?? u.themeName; return Set(u.memberProfile, r, "isHelpEnabled", "themeIndex"); },
		["Profile/UpdateZingBits.php"] = (s, r) => SetBits(Auth(s, r), r),
		["Profile/UpdateFirstLaunch.php"] = (s, r) => { Auth(s, r).firstLaunch = r["firstLaunch"]; return "ok"; },
		["Profile/UpdatePurchase.php"] = (s, r) => { User u = Auth(s, r); u.lastPurchaseSent = DateTime.Now; u.memberProfile["myInventoryJSON"] = r["myInventoryJSON"]; return SetBits(u, r); },
		["Profile/UpdateGames.php"] = (s, r) => Set(Auth(s, r).memberProfile, r, "gameSavesJSON"),
		["Profile/EULAagreed.php"] = (s, r) => { Auth(s, r).eulaAgreed = true; return "ok"; },
		["Profile/DisclaimerAgreed.php"] = (s, r) => { User u = Auth(s, r); u.disclaimerAgreed = true; u.disclaimerDate = DateTime.Now; return "ok"; },
		["Profile/GetMapAchievements.php"] = (s, r) => Auth(s, r).memberProfile.GetValueOrDefault("mapAchievementsJSON") ?? "{\"mapDays\":[]}",
		["Profile/UpdateMapAchievements.php"] = UpdateMapAchievements,
		["Insight/GetInsightStatus.php"] = (s, r) => Json.Write(Auth(s, r).insightStatus),
		["Insight/SaveInsightResult.php"] = (s, r) => Add(Auth(s, r).insightResults, r, "testName", "version", "data"),
		["InsightFeedback/GetInsightHistory.php"] = (s, r) => "{\"insightData\":[" + string.Join(",", Target(s, r).insightData.ConvertAll(e => e.GetRawText())) + "]}",
		["InsightFeedback/GetFeedbackOnFeedback.php"] = (s, r) => Json.Write(new { status = Auth(s, r).feedbackOnFeedback.Exists(f => f["insightNumber"] == r["insightNumber"] && f["courseName"] == r["courseName"]) ? "found" : "none" }),
		["InsightFeedback/SetFeedbackOnFeedback.php"] = (s, r) => Add(Auth(s, r).feedbackOnFeedback, r, "insightNumber", "courseName", "feedbackJSON"),
		["Messages/GetMessages.php"] = (s, r) => Messages(s, Auth(s, r), m => !m.ambassador && !m.notification),
		["Messages/GetNotifications.php"] = (s, r) => Messages(s, Auth(s, r), m => m.notification),
		["Messages/GetAmbassadorMessages.php"] = (s, r) => Messages(s, Auth(s, r), m => m.ambassador),
		["Messages/GetAmbassadorSentMessages.php"] = (s, r) => { User u = Auth(s, r); return Write(s.messages.FindAll(m => m.ambassador && !m.deleted && m.from == u.username)); },
		["Messages/GetAmbassadorDeletedMessages.php"] = (s, r) => { User u = Auth(s, r); return Write(s.messages.FindAll(m => m.ambassador && m.deleted && m.to == u.username)); },
		["Messages/PostPrivateMessage.php"] = (s, r) => Post(s, r, false, false),
		["Messages/PostAmbassadorPrivateMessage.php"] = (s, r) => Post(s, r, true, false),
		["Messages/SendSingleUserNotification.php"] = (s, r) => Post(s, r, false, true),
		["Messages/DeleteMessage.php"] = (s, r) => { Own(s, r).deleted = true; return "ok"; },
		["Messages/DeleteAmbassadorMessage.php"] = (s, r) => { Own(s, r).deleted = true; return "ok"; },
		["Messages/MarkNotificationAsTripped.php"] = (s, r) => { Own(s, r).hasTripped = "1"; return "ok"; },
		["Messages/MarkAmbassadorMessageAsTripped.php"] = (s, r) => { Message m = Own(s, r); m.hasTripped = m.viewed = "1"; return "ok"; },
		// Register_Screen and AddClient_Screen post this form with the guid alone, no hash.
		["Messages/SendClientReferralEmail.php"] = (s, r) => Add((s.FindGuid(r["guid"]) ?? throw new Refused("unknown user")).submissions, r, "recipientEmail", "recipientName", "recipientNumber", "sendToSelf", "message"),
		["Messages/SendClientAmbassadorEmail.php"] = (s, r) => Add((s.FindGuid(r["guid"]) ?? throw new Refused("unknown user")).submissions, r, "recipientEmail", "recipientName", "sendToSelf", "message"),
		["Messages/SubmitContactMessage.php"] = (s, r) => Add(Auth(s, r).submissions, r, "subject", "message"),
		["Messages/SubmitSuggestion.php"] = (s, r) => { User u = Auth(s, r); u.suggestionsSent = (int.Parse(u.suggestionsSent) + 1).ToString(); return Add(u.submissions, r, "message"); },
		["Messages/SubmitBug.php"] = (s, r) => Add(Auth(s, r).submissions, r, "message", "device"),
		["Friends/GetFriends.php"] = (s, r) => Json.Write(new { friends = Friend(s, s.FindUser(r["friend"]) ?? Auth(s, r)) }),
		["Friends/AddFriend.php"] = AddFriend,
		["Friends/AcceptFriend.php"] = AcceptFriend,
		["Friends/GetFriendInfo.php"] = (s, r) => { Auth(s, r); User f = s.FindUser(r["friend"]) ?? throw new Refused("unknown user"); return Json.Write(FriendOf(f)); },
		["Friends/SearchForFriends.php"] = SearchForFriends,
		["Scores/PostScores.php"] = PostScores,
		["Scores/GetUserScores.php"] = GetUserScores,
		["Scores/GetRecentScore.php"] = (s, r) => { Auth(s, r); ScoreRow last = s.scores.FindLast(x => x.name == r["name"] && x.game == r["game"]); return Json.Write(new { id = (last == null ? 0 : last.id).ToString() }); },
		["Scores/GetScores.php"] = GetScores,
		["Scores/SendBrainSkillScore.php"] = (s, r) => { User u = Auth(s, r); r.Fields["zingDay"] = u.memberProfile.GetValueOrDefault("currentZingDay") ?? "0"; return Add(u.brainSkillScores, r, "game", "score", "data", "zingDay"); },
		["Scores/GetBoosterData.php"] = (s, r) => { User u = Auth(s, r); return Json.Write(new { zingDay = u.brainSkillScores.ConvertAll(b => b["zingDay"]), gameScore = u.brainSkillScores.ConvertAll(b => b["score"]) }); },
		["CourseData/GetCommitmentData.php"] = GetCommitmentData,
		["CourseData/UpdateCommitmentData.php"] = UpdateCommitmentData,
		["CourseData/GetCourseFeedback.php"] = (s, r) => Json.Write(Auth(s, r).courseFeedback),
		["CourseData/UpdateCourseFeedback.php"] = (s, r) => { Auth(s, r).courseFeedback = Json.Read<List<Dictionary<string, string>>>(r["courseDataJSON"]) ?? new List<Dictionary<string, string>>(); return "ok"; },
		["CourseData/GetCourseHistory.php"] = (s, r) => Json.Write(Auth(s, r).courseHistory),
		["CourseData/UpdateCourseHistory.php"] = (s, r) => { Auth(s, r).courseHistory = Json.Read<List<Dictionary<string, string>>>(r["courseHistoryJSON"]) ?? new List<Dictionary<string, string>>(); return "ok"; },
		["CourseData/CheckActivityLevel.php"] = (s, r) => { User u = Auth(s, r); return Level(u, r["activityA"]) + " " + Level(u, r["activityB"]); },
		["CourseData/GetCurrentCourses.php"] = (s, r) => { Auth(s, r); return s.courses; },
		["CourseData/SetCurrentCourses.php"] = (s, r) => { User u = Auth(s, r); u.courseName = r["courses"]; return "ok"; },
		["Ambassador/GetNumberOfReferrals.php"] = (s, r) => s.users.FindAll(u => u.sguid == Auth(s, r).guid).Count.ToString(),
		["Ambassador/GetMentorProfile.php"] = (s, r) => Json.Write(Auth(s, r).mentorProfile),
		["Ambassador/GetMentorImage.php"] = (s, r) => Auth(s, r).picture ?? string.Empty,
		["Ambassador/GetAmbassadorProfile.php"] = GetAmbassadorProfile,
		["Ambassador/GetAmbassadorContract.php"] = (s, r) => { Auth(s, r); return Target(s, r).ambassadorProfile.GetValueOrDefault("contract") ?? string.Empty; },
		["Ambassador/SetAmbassadorProfile.php"] = (s, r) => { Auth(s, r); return Set(Target(s, r).ambassadorProfile, r, "firstName", "lastName", "address", "email", "phoneNumber", "ambassadorURL"); },
		["Ambassador/GetPicture.php"] = (s, r) => { Auth(s, r); return Target(s, r).picture ?? string.Empty; },
		["Ambassador/SetPicture.php"] = (s, r) => { User u = Auth(s, r); u.picture = Convert.ToBase64String(r.Files.GetValueOrDefault("picture") ?? new byte[0]); return "ok"; },
		["Ambassador/GetAmbassadorTeam.php"] = GetAmbassadorTeam,
		["Ambassador/GetDownstream.php"] = GetDownstream,
		["Ambassador/SetTrainingScore.php"] = SetTrainingScore,
		["Forum/Forum.php"] = Forum,
		["Admin/AllUsers.php"] = (s, r) => { Admin(r); return Json.Write(s.users.ConvertAll(u => ClientUser(s, u))); },
		["Admin/AdminAllUsersCompletion.php"] = (s, r) => { Admin(r); return Json.Write(s.users.ConvertAll(u => Completion(s, u))); },
		["Admin/AdminAllUsersCompliance.php"] = (s, r) => { Admin(r); return Json.Write(s.users.ConvertAll(u => Compliance(s, u))); },
		["Admin/AdminAllUsersBirthdays.php"] = (s, r) => { Admin(r); return Json.Write(s.users.ConvertAll(u => Compliance(s, u))); },
		["Admin/AdminGetFullUserInfo.php"] = (s, r) => Json.Write(FullUserInfo(s, ById(s, r))),
		["Admin/AdminGetLogMessages.php"] = (s, r) => Json.Write(ById(s, r).log),
		["Admin/AdminSetFullUserInfo.php"] = AdminSetFullUserInfo,
		["Admin/AdminGetVoucherCodes.php"] = AdminGetVoucherCodes,
		["Admin/AdminProcessFirstRawData.php"] = Process,
		["Admin/AdminProcessFirstComponents.php"] = Process,
		["Admin/AdminFirstInsightReport_Dynamic.php"] = Process,
		["Admin/AdminProcessNormalRawData.php"] = Process,
		["Admin/AdminProcessComponents.php"] = Process,
		["Admin/AdminNormalInsightReport_Dynamic.php"] = Process,
	};

	/// <summary>The answer to a path, or null for a path the server does not have.</summary>
	public static string Answer(State s, Request r)
	{
		// The science videos are files beside the program (WebVideoPlayer downloads them).
		if (r.Path.StartsWith("ScienceVideos/", StringComparison.OrdinalIgnoreCase))
		{
			string file = Path.Combine(AppContext.BaseDirectory, "ScienceVideos", Path.GetFileName(r.Path));
			return File.Exists(file) ? File.ReadAllText(file) : null;
		}
		Handler handler;
		if (paths.TryGetValue(r.Path, out handler))
			return handler(s, r);
		return null;
	}

	#region Checks
	/// <summary>The user the guid names, when the hash is md5(guid + key).</summary>
	static User Auth(State s, Request r)
	{
		User user = s.FindGuid(r["guid"]);
		if (user == null)
			throw new Refused("unknown user");
		if (r["hash"] != State.Md5(user.guid + State.SecretKey))
			throw new Refused("wrong hash");
		return user;
	}

	/// <summary>The user named by the "id" field (a guid), else the caller.</summary>
	static User Target(State s, Request r)
	{
		return string.IsNullOrEmpty(r["id"]) ? Auth(s, r) : s.FindGuid(r["id"]) ?? throw new Refused("unknown user");
	}

	static void Admin(Request r)
	{
		if (r["hash"] != State.Md5("Admin Only" + State.SecretKey))
			throw new Refused("wrong hash");
	}

	/// <summary>The user of the "id" query field, when the hash is md5(id + key).</summary>
	static User ById(State s, Request r)
	{
		User user = s.FindGuid(r["id"]);
		if (user == null)
			throw new Refused("unknown user");
		if (r["hash"] != State.Md5(user.guid + State.SecretKey))
			throw new Refused("wrong hash");
		return user;
	}

	static Message Own(State s, Request r)
	{
		User user = Auth(s, r);
		Message message = s.messages.Find(m => m.id.ToString() == r["id"] && (m.to == user.username || m.from == user.username));
		return message ?? throw new Refused("no such message");
	}
	#endregion

	#region Helpers
	static string DateText(DateTime date) { return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

	static string Set(Dictionary<string, string> target, Request r, params string[] names)
	{
		foreach (string name in names)
			if (r[name] != null)
				target[name] = r[name];
		return "ok";
	}

	static string Add(List<Dictionary<string, string>> list, Request r, params string[] names)
	{
		Dictionary<string, string> entry = new Dictionary<string, string> { ["date"] = DateText(DateTime.Now) };
		foreach (string name in names)
			entry[name] = r[name] ?? string.Empty;
		list.Add(entry);
		return "ok";
	}

	static string SetBits(User u, Request r)
	{
		u.zingBits = r["zingBits"] ?? u.zingBits;
		u.totalZingBits = r["totalZingBits"] ?? u.totalZingBits;
		return "ok";
	}

	static Dictionary<string, object> UserInfo(User u, string loginSuccess)
	{
		int day;
		int.TryParse(u.memberProfile.GetValueOrDefault("currentZingDay"), out day);
		return new Dictionary<string, object>
		{
			["loginSuccess"] = loginSuccess, ["username"] = u.username, ["firstName"] = u.firstName, ["lastName"] = u.lastName,
			["guid"] = u.guid, ["courseName"] = u.courseName, ["themeName"] = u.themeName, ["zingBits"] = u.zingBits,
			["totalZingBits"] = u.totalZingBits, ["zingGold"] = u.zingGold, ["totalZingGold"] = u.totalZingGold,
			["firstLaunch"] = u.firstLaunch, ["isTrial"] = u.isTrial, ["isVerified"] = u.isVerified,
			["suggestionsSent"] = u.suggestionsSent, ["courseCompletion"] = u.courseCompletion, ["isMentor"] = u.isMentor,
			["isAmbassador"] = u.isAmbassador, ["eulaAgreed"] = u.eulaAgreed, ["disclaimerAgreed"] = u.disclaimerAgreed,
			["currentZingDay"] = day, ["created"] = DateText(u.created), ["lastLogin"] = DateText(u.lastLogin), ["lastZingDay"] = DateText(u.lastZingDay),
			["lastPurchaseSent"] = DateText(u.lastPurchaseSent), ["lastMessageSent"] = DateText(u.lastMessageSent),
			["lastLoginApp"] = DateText(u.lastLogin), ["lastLoginWeb"] = DateText(u.lastLogin),
		};
	}

	static Dictionary<string, string> FriendOf(User u)
	{
		return new Dictionary<string, string> { ["username"] = u.username, ["firstName"] = u.firstName, ["lastName"] = u.lastName, ["courseName"] = u.courseName };
	}

	static List<Dictionary<string, string>> Friend(State s, User u)
	{
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		foreach (string name in u.friends)
		{
			User f = s.FindUser(name);
			if (f != null)
				list.Add(FriendOf(f));
		}
		return list;
	}

	static Dictionary<string, string> MessageOf(Message m)
	{
		return new Dictionary<string, string>
		{
			["id"] = m.id.ToString(), ["from"] = m.from, ["username"] = m.to, ["subject"] = m.subject, ["message"] = m.message,
			["type"] = m.type, ["hasTripped"] = m.hasTripped, ["viewed"] = m.viewed, ["date"] = DateText(m.date),
		};
	}

	static string Write(List<Message> list) { return Json.Write(new { messages = list.ConvertAll(MessageOf) }); }

	static string Messages(State s, User u, Predicate<Message> kind)
	{
		return Write(s.messages.FindAll(m => m.to == u.username && !m.deleted && kind(m)));
	}

	static string Post(State s, Request r, bool ambassador, bool notification)
	{
		User u = Auth(s, r);
		User to = s.FindUser(r["to"]) ?? throw new Refused("unknown user");
		if (!notification && !string.Equals(r["from"], u.username, StringComparison.OrdinalIgnoreCase))
			throw new Refused("sender is not the user");
		s.messages.Add(new Message { id = s.nextId++, from = r["from"], to = to.username, subject = r["subject"], message = r["message"],
			type = r["type"], ambassador = ambassador, notification = notification, date = DateTime.Now });
		u.lastMessageSent = DateTime.Now;
		return "ok";
	}
	#endregion

	#region Login and profile
	/// <summary>Checks the md5 the client sends against the stored one, and the account's state.</summary>
	static string CheckLogin(State s, Request r)
	{
		User u = s.FindUser(r["username"]);
		if (u == null || string.IsNullOrEmpty(r["password"]) || r["password"] != u.password)
			return Json.Write(new { loginSuccess = "failed" });
		string result = "success";
		if (u.isEnabled != "1")
			result = "disabled";
		else if (u.isVerified != "1")
			result = "unverified";
		else if (r["isJunior"] == "1" && u.isJunior != "1")
			result = "notjunior";
		else if (r["isJunior"] != "1" && u.isJunior == "1")
			result = "notadult";
		Dictionary<string, object> info = UserInfo(u, result);
		info["friend_list"] = new { friends = Friend(s, u) };
		return Json.Write(info);
	}

	static string GetMemberProfile(State s, Request r)
	{
		User u = s.FindUser(r["username"]) ?? throw new Refused("unknown user");
		if (r["hash"] != State.Md5(r["username"] + State.SecretKey))
			throw new Refused("wrong hash");
		Dictionary<string, string> profile = new Dictionary<string, string>(u.memberProfile);
		profile["firstName"] = u.firstName;
		profile["lastName"] = u.lastName;
		return Json.Write(profile);
	}

	static string UpdateMemberProfile(State s, Request r)
	{
		User u = Auth(s, r);
		Set(u.memberProfile, r, ProfileFields);
		SetBits(u, r);
		u.firstLaunch = r["firstLaunch"] ?? u.firstLaunch;
		u.courseName = r["courseName"] ?? u.courseName;
		if (r["updateLastLogin"] == "1")
			u.lastLogin = DateTime.Now;
		return "ok";
	}

	/// <summary>Adds the newly achieved days to the stored map days, replacing a day of the same index.</summary>
	static string UpdateMapAchievements(State s, Request r)
	{
		User u = Auth(s, r);
		string stored = r["mapAchievementsJSON"] ?? u.memberProfile.GetValueOrDefault("mapAchievementsJSON") ?? "{\"mapDays\":[]}";
		List<Dictionary<string, string>> days = Days(stored);
		foreach (Dictionary<string, string> day in Days(r["newMapAchievementsJSON"]))
		{
			days.RemoveAll(d => d.GetValueOrDefault("dayIndex") == day.GetValueOrDefault("dayIndex"));
			days.Add(day);
		}
		u.memberProfile["mapAchievementsJSON"] = Json.Write(new { mapDays = days });
		return "ok";
	}

	static List<Dictionary<string, string>> Days(string json)
	{
		if (string.IsNullOrEmpty(json))
			return new List<Dictionary<string, string>>();
		using (JsonDocument doc = JsonDocument.Parse(json))
			return Json.Read<List<Dictionary<string, string>>>(doc.RootElement.GetProperty("mapDays").GetRawText()) ?? new List<Dictionary<string, string>>();
	}
	#endregion

	#region Friends
	/// <summary>A friend request: a type "3" message to the friend, accepted by the friend's AcceptFriend with this sender.</summary>
	static string AddFriend(State s, Request r)
	{
		User u = Auth(s, r);
		User f = s.FindUser(r["friend"]) ?? throw new Refused("unknown user");
		if (f != u && !u.friends.Contains(f.username))
			s.messages.Add(new Message { id = s.nextId++, from = u.username, to = f.username, subject = string.Empty, message = string.Empty, type = "3", date = DateTime.Now });
		return "ok";
	}

	static string AcceptFriend(State s, Request r)
	{
		User u = Auth(s, r);
		foreach (Message m in s.messages.FindAll(m => m.to == u.username && m.from == r["friend"] && m.type == "3" && m.hasTripped == "0"))
		{
			User f = s.FindUser(m.from);
			if (f != null && !u.friends.Contains(f.username))
			{
				u.friends.Add(f.username);
				f.friends.Add(u.username);
			}
			m.hasTripped = "1";
		}
		return "ok";
	}

	static string SearchForFriends(State s, Request r)
	{
		User me = Auth(s, r);
		string search = r["search"] ?? string.Empty;
		List<Dictionary<string, string>> found = new List<Dictionary<string, string>>();
		if (search.Length > 0)
			foreach (User u in s.users.FindAll(x => x != me && x.username.Contains(search, StringComparison.OrdinalIgnoreCase)))
				found.Add(new Dictionary<string, string> { ["userName"] = u.username, ["firstName"] = u.firstName, ["lastName"] = u.lastName,
					["created"] = DateText(u.created), ["courseName"] = u.courseName, ["goals"] = u.memberProfile.GetValueOrDefault("goals"),
					["aboutMe"] = u.memberProfile.GetValueOrDefault("aboutMe"), ["currentZingDay"] = u.memberProfile.GetValueOrDefault("currentZingDay") });
		return Json.Write(new { user = found });
	}
	#endregion

	#region Scores and course data
	/// <summary>Stores a score when its check is md5(name + score + key) and the name is the user's.</summary>
	static string PostScores(State s, Request r)
	{
		User u = Auth(s, r);
		if (r["name"] != u.username || r["check"] != State.Md5(r["name"] + r["score"] + State.SecretKey))
			throw new Refused("wrong hash");
		s.scores.Add(new ScoreRow { id = s.nextId++, name = u.username, game = r["game"], score = int.Parse(r["score"]),
			time = float.Parse(r["time"], CultureInfo.InvariantCulture), level = int.Parse(r["level"]), difficulty = r["difficulty"], date = r["date"] });
		return "ok";
	}

	static string GetUserScores(State s, Request r)
	{
		Auth(s, r);
		List<ScoreRow> rows = s.scores.FindAll(x => x.name == r["name"] && x.game == r["game"]);
		return Json.Write(new { id = rows.ConvertAll(x => x.id), level = rows.ConvertAll(x => x.level), score = rows.ConvertAll(x => x.score),
			date = rows.ConvertAll(x => x.date), difficulty = rows.ConvertAll(x => x.difficulty) });
	}

	/// <summary>Each player's best of the game, highest score first: the top ten and the asking player's own.</summary>
	static string GetScores(State s, Request r)
	{
		Auth(s, r);
		List<ScoreRow> best = new List<ScoreRow>();
		foreach (IGrouping<string, ScoreRow> g in s.scores.FindAll(x => x.game == r["game"]).GroupBy(x => x.name + "\n" + x.difficulty))
			best.Add(g.OrderByDescending(x => x.score).ThenBy(x => x.time).First());
		best = best.OrderByDescending(x => x.score).ThenBy(x => x.time).ToList();
		List<ScoreRow> top = best.Take(10).ToList();
		top.AddRange(best.Skip(10).Where(x => x.name == r["name"]));
		return Json.Write(new { highScores = top.ConvertAll(x => new { name = x.name, score = x.score.ToString(),
			time = x.time.ToString(CultureInfo.InvariantCulture), difficulty = x.difficulty }) });
	}

	static string GetCommitmentData(State s, Request r)
	{
		User u = Auth(s, r);
		int days = int.Parse(r["days"] ?? "7");
		DateTime from = DateTime.Today.AddDays(1 - days);
		return Json.Write(u.commitment.FindAll(c => { DateTime d; return !DateTime.TryParse(c.GetValueOrDefault("date"), out d) || d >= from; }));
	}

	/// <summary>One entry a date, kept as a date column keeps it (yyyy-mm-dd): a new one for the same day replaces the old.</summary>
	static string UpdateCommitmentData(State s, Request r)
	{
		User u = Auth(s, r);
		Dictionary<string, string> entry = Json.Read<Dictionary<string, string>>(r["commitmentJSON"]);
		DateTime date;
		if (DateTime.TryParse(entry.GetValueOrDefault("date"), out date))
		{
			u.commitment.RemoveAll(c => { DateTime d; return DateTime.TryParse(c.GetValueOrDefault("date"), out d) && d.Date == date.Date; });
			entry["date"] = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}
		u.commitment.Add(entry);
		return "ok";
	}

	/// <summary>The level of an activity from its latest rating: effortless or easy (0, 1) High; difficult or impossible (3, 4) Low.</summary>
	static string Level(User u, string activity)
	{
		for (int i = u.commitment.Count - 1; i >= 0; i--)
		{
			Dictionary<string, string> c = u.commitment[i];
			string rating = c.GetValueOrDefault("act1ID") == activity ? c.GetValueOrDefault("act1Rat") : c.GetValueOrDefault("act2ID") == activity ? c.GetValueOrDefault("act2Rat") : null;
			int value;
			if (int.TryParse(rating, out value))
				return value <= 1 ? "High" : value >= 3 ? "Low" : "Medium";
		}
		return "Medium";
	}
	#endregion

	#region Ambassador
	static string GetAmbassadorProfile(State s, Request r)
	{
		Auth(s, r);
		User t = Target(s, r);
		Dictionary<string, object> profile = new Dictionary<string, object>();
		foreach (KeyValuePair<string, string> field in t.ambassadorProfile)
			profile[field.Key] = field.Value;
		profile["guid"] = t.guid;
		profile["firstName"] = t.ambassadorProfile.GetValueOrDefault("firstName") ?? t.firstName;
		profile["lastName"] = t.ambassadorProfile.GetValueOrDefault("lastName") ?? t.lastName;
		profile["trainingStorage"] = new { trainingProgression = t.trainingProgression.ConvertAll(p => new {
			trainingName = p["trainingName"], trainingPercentage = double.Parse(p["trainingPercentage"], CultureInfo.InvariantCulture), hasPassed = p["hasPassed"] == "1" }) };
		return Json.Write(profile);
	}

	static string SetTrainingScore(State s, Request r)
	{
		Auth(s, r);
		User t = Target(s, r);
		t.trainingProgression.RemoveAll(p => p["trainingName"] == r["trainingName"]);
		return Add(t.trainingProgression, r, "trainingName", "trainingPercentage", "hasPassed");
	}

	static string GetAmbassadorTeam(State s, Request r)
	{
		Auth(s, r);
		User t = Target(s, r);
		return Json.Write(new { teamMember = s.users.FindAll(u => u.sguid == t.guid).ConvertAll(u => new Dictionary<string, object> {
			["name"] = u.firstName, ["firstname"] = u.firstName, ["lastname"] = u.lastName, ["username"] = u.username, ["guid"] = u.guid,
			["sguid"] = u.sguid, ["date"] = u.created.ToString("dd/MM/yy", CultureInfo.InvariantCulture), ["course"] = u.courseName,
			["contact"] = u.email, ["email"] = u.email, ["phoneNumber"] = u.phone, ["isAmbassador"] = u.isAmbassador, ["tier"] = "1" }) });
	}

	/// <summary>The ambassadors below the ambassador, tier by tier, down to the number of tiers asked, each with its clients (the
	/// users it brought who are not ambassadors), and the asking ambassador's own clients: the screen counts each listed ambassador
	/// and adds the clients, so each person of the downline counts once.</summary>
	static string GetDownstream(State s, Request r)
	{
		Auth(s, r);
		User top = Target(s, r);
		int tiers = int.Parse(r["tiers"] ?? "1");
		if (tiers <= 0)
			tiers = int.MaxValue; // the revenue screen asks with 0 tiers: the whole network
		List<object> list = new List<object>();
		List<User> level = new List<User> { top };
		for (int tier = 1; tier <= tiers && level.Count > 0; tier++)
		{
			List<User> next = s.users.FindAll(u => u.isAmbassador && level.Exists(l => l.guid == u.sguid));
			foreach (User u in next)
			{
				int count = s.users.Count(c => c.sguid == u.guid && !c.isAmbassador);
				list.Add(new { tier = tier.ToString(), firstname = u.firstName, lastname = u.lastName, username = u.username, guid = u.guid, sguid = u.sguid, clientCount = count });
			}
			level = next;
		}
		return Json.Write(new { downstream = list, clientCount = s.users.Count(c => c.sguid == top.guid && !c.isAmbassador) });
	}
	#endregion

	#region Forum
	/// <summary>The blog's JSON interface: "json=1" lists the posts; get_nonce, then create_post, submit_comment or delete_post with that nonce.</summary>
	static string Forum(State s, Request r)
	{
		User u = Auth(s, r);
		string call = r["json"];
		if (call == "1")
			return Json.Write(new { status = "ok", count = s.forum.Count, posts = s.forum.ConvertAll(PostOf) });
		if (call == "get_nonce")
		{
			string nonce = Guid.NewGuid().ToString("N");
			s.nonces.Add(nonce);
			return Json.Write(new { status = "ok", nonce = nonce });
		}
		if (!s.nonces.Remove(r["nonce"] ?? string.Empty))
			return Json.Write(new { status = "error", error = "invalid nonce" });
		if (call == "posts/create_post")
			s.forum.Add(new ForumPost { id = s.nextId++, title = r["title"], content = r["content"], author = r["author"] ?? u.username, date = DateTime.Now });
		else if (call == "respond/submit_comment")
		{
			ForumPost post = s.forum.Find(p => p.id.ToString() == r["post_id"]);
			if (post == null)
				return Json.Write(new { status = "error", error = "no such post" });
			post.comments.Add(new Dictionary<string, object> { ["id"] = s.nextId++, ["name"] = r["name"], ["content"] = r["content"],
				["parent"] = int.Parse(r["parent"] ?? "0"), ["date"] = DateText(DateTime.Now) });
		}
		else if (call == "posts/delete_post")
		{
			if (s.forum.RemoveAll(p => p.id.ToString() == r["id"]) == 0)
				return Json.Write(new { status = "error", error = "no such post" });
		}
		else
			return Json.Write(new { status = "error", error = "unknown call" });
		return Json.Write(new { status = "ok" });
	}

	static object PostOf(ForumPost p)
	{
		return new Dictionary<string, object> { ["id"] = p.id, ["type"] = "post", ["status"] = "publish", ["title"] = p.title,
			["title_plain"] = p.title, ["content"] = p.content, ["date"] = DateText(p.date), ["modified"] = DateText(p.date),
			["author"] = new { id = 0, name = p.author, nickname = p.author }, ["comments"] = p.comments, ["comment_count"] = p.comments.Count };
	}
	#endregion

	#region Admin
	static Dictionary<string, object> ClientUser(State s, User u)
	{
		User mentor = s.FindGuid(u.sguid);
		DateTime dob;
		DateTime.TryParse(u.dob, CultureInfo.InvariantCulture, DateTimeStyles.None, out dob);
		return new Dictionary<string, object> { ["firstname"] = u.firstName, ["lastname"] = u.lastName, ["username"] = u.username,
			["courseName"] = u.courseName, ["mentorName"] = mentor == null ? string.Empty : mentor.firstName + " " + mentor.lastName,
			["email"] = u.email, ["guid"] = u.guid, ["sguid"] = u.sguid, ["dob"] = DateText(dob) };
	}

	static Dictionary<string, object> Completion(State s, User u)
	{
		Dictionary<string, object> c = ClientUser(s, u);
		Dictionary<string, string> last = u.insightResults.LastOrDefault();
		DateTime done = last == null ? DateTime.MinValue : DateTime.Parse(last["date"], CultureInfo.InvariantCulture);
		c["purchaseDate"] = DateText(u.created);
		c["insightCompletedDate"] = DateText(done);
		c["daysInsightOverDue"] = Math.Max(0, (int)(DateTime.Today - (last == null ? u.created : done)).TotalDays - 30);
		return c;
	}

	/// <summary>Days with an exercise since the start, and the share of days with one in the last week, month and overall.</summary>
	static Dictionary<string, object> Compliance(State s, User u)
	{
		Dictionary<string, object> c = ClientUser(s, u);
		List<DateTime> done = new List<DateTime>();
		foreach (Dictionary<string, string> e in u.commitment)
		{
			DateTime d;
			if (DateTime.TryParse(e.GetValueOrDefault("date"), out d) && (e.GetValueOrDefault("act1Count") ?? "0") != "0")
				done.Add(d.Date);
		}
		double total = Math.Max(1, (DateTime.Today - u.created.Date).TotalDays + 1);
		c["daysCompleted"] = done.Count;
		c["overallCompliance"] = done.Count * 100.0 / total;
		c["oneMonthCompliance"] = done.Count(d => d > DateTime.Today.AddDays(-28)) * 100.0 / 28;
		c["oneWeekCompliance"] = done.Count(d => d > DateTime.Today.AddDays(-7)) * 100.0 / 7;
		return c;
	}

	static Dictionary<string, object> FullUserInfo(State s, User u)
	{
		User mentor = s.FindGuid(u.sguid);
		Dictionary<string, object> info = UserInfo(u, "success");
		Dictionary<string, string> profile = new Dictionary<string, string>(u.memberProfile) { ["firstName"] = u.firstName, ["lastName"] = u.lastName };
		foreach (string field in ProfileFields) profile.TryAdd(field, string.Empty); // the account row has every column
		info["memberProfile"] = profile;
		return new Dictionary<string, object> { ["phone"] = u.phone, ["email"] = u.email, ["dob"] = u.dob, ["sguid"] = u.sguid,
			["isJunior"] = u.isJunior, ["isVerified"] = u.isVerified, ["isEnabled"] = u.isEnabled,
			["mentorName"] = mentor == null ? string.Empty : mentor.firstName + " " + mentor.lastName,
			["isDisclaimerAgreed"] = u.disclaimerAgreed ? "1" : "0", ["firstNameParent"] = u.firstNameParent ?? string.Empty,
			["lastNameParent"] = u.lastNameParent ?? string.Empty, ["disclaimerDate"] = DateText(u.disclaimerDate), ["userInfo"] = info };
	}

	/// <summary>An admin's edit of an account: stored, and logged under the admin's id.</summary>
	static string AdminSetFullUserInfo(State s, Request r)
	{
		User u = s.FindGuid(r["guid"]) ?? throw new Refused("unknown user");
		if (r["hash"] != State.Md5(u.guid + State.SecretKey))
			throw new Refused("wrong hash");
		Func<string, bool> flag = name => r[name] == "True" || r[name] == "1";
		u.firstName = r["firstName"]; u.lastName = r["lastName"]; u.username = r["userName"]; u.dob = r["dob"]; u.email = r["email"];
		u.phone = r["phone"]; u.courseName = r["courseType"]; u.sguid = r["sguid"]; u.zingBits = r["zingBits"];
		u.zingGold = int.Parse(r["zingGold"] ?? "0"); u.courseCompletion = r["courseCompletion"];
		u.firstNameParent = r["firstNameParent"]; u.lastNameParent = r["lastNameParent"];
		u.created = DateTime.Parse(r["startDate"], CultureInfo.InvariantCulture);
		u.lastLogin = DateTime.Parse(r["lastLogin"], CultureInfo.InvariantCulture);
		u.lastZingDay = DateTime.Parse(r["lastExerciseDay"], CultureInfo.InvariantCulture);
		u.disclaimerDate = DateTime.Parse(r["disclaimerDate"], CultureInfo.InvariantCulture);
		u.firstLaunch = flag("isFirstLaunch") ? "1" : "0"; u.isVerified = flag("isVerified") ? "1" : "0";
		u.isEnabled = flag("isEnabled") ? "1" : "0"; u.isJunior = flag("isJunior") ? "1" : "0"; u.isTrial = flag("isTrial") ? "1" : "0";
		u.eulaAgreed = flag("isEulaAgreed"); u.isMentor = flag("isMentor"); u.disclaimerAgreed = flag("isDisclaimerAgreed");
		Set(u.memberProfile, r, "currentZingDay", "currentZingStreak", "todaysExerciseCount", "currentInsightNumber", "charisma",
			"loyalty", "fellowship", "health", "experience", "themeIndex");
		u.memberProfile["isHelpEnabled"] = flag("isHelpEnabled") ? "1" : "0";
		u.log.Add(new Dictionary<string, string> { ["date"] = DateText(DateTime.Now), ["adminName"] = r["adminid"], ["logData"] = "account edited", ["sguid"] = r["adminid"] });
		return "ok";
	}

	/// <summary>Makes the number of voucher codes asked for, each a fresh code with the given dates and behaviour.</summary>
	static string AdminGetVoucherCodes(State s, Request r)
	{
		int quantity = int.Parse(r["quantity"] ?? "0");
		List<Dictionary<string, string>> made = new List<Dictionary<string, string>>();
		for (int i = 0; i < quantity; i++)
			made.Add(new Dictionary<string, string> { ["couponCode"] = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant(),
				["startDate"] = r["startdate"], ["stopDate"] = r["stopdate"], ["enabled"] = "1", ["behaviour"] = r["behaviour"],
				["GUID"] = r["sguid"], ["dateUsed"] = string.Empty });
		return Json.Write(made);
	}

	/// <summary>A report run: "0" when the user's stored results allow it, "1" when the user has none.</summary>
	static string Process(State s, Request r)
	{
		User u = ById(s, r);
		return u.insightResults.Count > 0 ? "0" : "1";
	}
	#endregion
}
