/*
 * Drives an immediate-mode admin console for browsing client accounts, editing one account,
 * generating voucher codes and asking the server to recalculate insight reports. Start builds the
 * lists and sets GUIInitialized false, DoGUI then builds the layout rects and styles, and Update
 * runs a small init state machine that calls GetUsers and switches to the client list once
 * isWaitingForData clears. DoGUI draws the top tabs and dispatches on internalState and
 * userProfileState to the Draw methods, which read and write shared fields such as searched_users,
 * scrollPosition and currentUserEdit. Coroutines fetch or post with WWW, parse JSON through
 * LitJson into the nested data classes and toggle isWaitingForData; while it is true, DoGUI
 * replaces the whole screen with a loading label. Recalculation runs three server steps per user
 * in a fixed order (raw data, then component data, then report), either as chained coroutines or
 * as a per-frame state machine gated by hasSentData and isTransmitting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text.RegularExpressions;

using LitJson;

public class Admin_Screen : MenuScreen {

    /// <summary>
    /// First-insight endpoints. Each URL ends in "id=", so the Process coroutines append the
    /// escaped guid first and then add further "&amp;name=value" pairs and the hash.
    /// </summary>
    private string processFirstRawURL = MCP.serverURL + "Admin/AdminProcessFirstRawData.php?id=";
    private string processFirstComponentDataURL = MCP.serverURL + "Admin/AdminProcessFirstComponents.php?id=";
    private string processFirstInsightReportURL = MCP.serverURL + "Admin/AdminFirstInsightReport_Dynamic.php?id=";

    /// <summary>
    /// Endpoints for later insights, used when the insight number is not 0. Like the first-insight
    /// URLs, they expect the guid directly after "id=".
    /// </summary>
    public static string processNormalRawURL = MCP.serverURL + "Admin/AdminProcessNormalRawData.php?id=";
    public static string processComponentDataURL = MCP.serverURL + "Admin/AdminProcessComponents.php?id=";
    public static string processInsightReportURL = MCP.serverURL + "Admin/AdminNormalInsightReport_Dynamic.php?id=";

    /// <summary>
    /// Endpoints ending in "?" get "&amp;hash=" plus an MCP.Md5Sum of a fixed text and
    /// MCP.secretKey appended by the list coroutines, so no client id is sent with them.
    /// </summary>
    public static string getAllUsersURL = MCP.serverURL + "Admin/AllUsers.php?";
    public static string getCommitmentDataURL = MCP.serverURL + "CourseData/GetCommitmentData.php?";
    public static string getAllUsersComplianceURL = MCP.serverURL + "Admin/AdminAllUsersCompliance.php?";
    public static string getAllUsersCompletionURL = MCP.serverURL + "Admin/AdminAllUsersCompletion.php?";
    public static string getAllUsersBirthdaysURL = MCP.serverURL + "Admin/AdminAllUsersBirthdays.php?";
    /// <summary>
    /// Per-client endpoints. The guid goes straight after "id=", and the hash is computed from that
    /// same guid plus MCP.secretKey, so the guid and hash must match.
    /// </summary>
    public static string getUserAccountInfoURL = MCP.serverURL + "Admin/AdminGetFullUserInfo.php?id=";
    public static string getUserLogInfoURL = MCP.serverURL + "Admin/AdminGetLogMessages.php?id=";
    public static string setUserAccountInfoURL = MCP.serverURL + "Admin/AdminSetFullUserInfo.php?";

    /// <summary>
    /// Initial text of the search field. A search lowercases whatever is in the field, so leaving
    /// this default searches for "search".
    /// </summary>
    private string searchString = "Search";

    /// <summary>
    /// Selects what DoGUI draws. Init is held by Update until the first user fetch completes;
    /// ClientDataScreen, Vouchers, MentorsManagement, FlagsAndAlerts and UserProfileScreen go
    /// through DoGUI's main switch, while Search, Errors, UserInsights, Notification, Password and
    /// UserInfo are drawn in the right panel or left panel blocks further down DoGUI.
    /// </summary>
    [System.Serializable]
    private enum InternalState
    {
        General,
        Mentor,
        InsightProto,
        Search,
        Errors,
        UserInfo,
        Notification,
        Password,
        UserInsights,
        Init,
        AdminLogScreen,
        ClientDataScreen,
        UserProfileScreen,
        Vouchers,
        MentorsManagement,
        FlagsAndAlerts,
    }

    /// <summary>
    /// Sub-tab of the user profile screen. AccountInfo is set whenever a client row is clicked;
    /// CommitmentInfo triggers a commitment fetch when its tab is pressed.
    /// </summary>
    [System.Serializable]
    private enum UserProfileState
    {
        LogInfo,
        AccountInfo,
        CommitmentInfo,
        InsightInfo
    }

    /// <summary>
    /// Set by the tabs in DrawFlagsAlertsScreen; in this class the value is read to pick which tab
    /// gets the highlighted style.
    /// </summary>
    [System.Serializable]
    private enum FlagsAlertsState
    {
        InactiveClients,
        InsightCompleted,
        Compliance,
        Birthdays
    }

	// GUI Rectangles
    private Rect screenSize;
    /// <summary>
    /// Left and right panel rects are sized as fractions of the screen in Start and again in DoGUI
    /// whenever the screen width changes.
    /// </summary>
    private Rect leftPanelRect;
    private Rect rightPanelRect;
    private Rect navButtonArea;
    /// <summary>
    /// A strip 5% of the screen tall at the top of contentArea, used both for client-list column
    /// headers and for profile sub-tabs.
    /// </summary>
    private Rect subScreenButtonsArea;
    private Rect contentArea;
    /// <summary>
    /// The two content columns under the sub-tab strip: the left one (20% of screen width) holds
    /// action buttons and the search field, the right one (80%) holds lists and forms. Both start
    /// at 17.5% of screen height and are 80% tall.
    /// </summary>
    private Rect dataAreaLeft;
    private Rect dataAreaRight;

    private Texture logoutButtonImage;
    private Texture infoIcon;

    private float logoutButtonScale;
    /// <summary>
    /// Width of the left-panel buttons (95% of leftPanelRect width) and the vertical step between
    /// them (9% of the right panel height); both are set in DoGUI's layout block.
    /// </summary>
    private float teamButtonsWidth;
    private float bottomPanelSpacer;
    /// <summary>
    /// Content height for the client-list scroll views. GetScrollHeight sets it after fetches, and
    /// DrawClientList recomputes it from the row count on every call.
    /// </summary>
    private float scrollHeight;

    /// <summary>
    /// Styles read from the skin in DoGUI. Since GetStyle hands back the skin's own style object,
    /// the alignment and clipping set on textStyle change that style for every user of the skin.
    /// </summary>
    private GUIStyle textStyle_Head;
    private GUIStyle textStyle;

    /// <summary>
    /// One client-log row as returned by the log endpoint. adminName is not expected from the
    /// server: GetUserLogMessages fills it by matching sguid against the guid of a user in
    /// all_users, and it stays empty when no match is found.
    /// </summary>
    [System.Serializable]
    public class LogEntry
    {
        public System.DateTime date;
        public string adminName = string.Empty;
        public string logData;
        public string sguid;
    }

    /// <summary>
    /// Ascending order by timestamp; used by the Date header of the log card to sort clientLog in
    /// place.
    /// </summary>
    public class LogEntry_CompareDate : IComparer<LogEntry>
    {
        public int Compare(LogEntry a, LogEntry b)
        {
            return System.DateTime.Compare(a.date, b.date);
        }
    }

    /// <summary>
    /// Culture-aware ascending order by admin name. adminName starts as an empty string, so
    /// unmatched entries sort first.
    /// </summary>
    public class LogEntry_CompareAdmin : IComparer<LogEntry>
    {
        public int Compare(LogEntry a, LogEntry b)
        {
            return a.adminName.CompareTo(b.adminName);
        }
    }

    /// <summary>
    /// Ascending order by log text; used by the Entry header of the log card.
    /// </summary>
    public class LogEntry_CompareEntry : IComparer<LogEntry>
    {
        public int Compare(LogEntry a, LogEntry b)
        {
            return a.logData.CompareTo(b.logData);
        }
    }

    /// <summary>
    /// Log rows for the selected client. GetUserLogMessages clears and refills this list in place,
    /// and the header buttons of the log card reorder it in place.
    /// </summary>
    [SerializeField]
    private List<LogEntry> clientLog = new List<LogEntry>();
    /// <summary>
    /// Content height of the log scroll view: 10% of the right data area per entry, raised to at
    /// least the area height so a short log still fills the view.
    /// </summary>
    private float clientLogScrollHeight;

    /// <summary>
    /// Current step of the RecalcSingleUser and RecalcAll state machines. Both use this one field,
    /// so only one of them can be in progress at a time without corrupting the other's step.
    /// </summary>
    private int processState = 0;

    /// <summary>
    /// Progress text shown in a full-screen box by DoGUI while isRecalcRunning is true; the Process
    /// coroutines append their results and errors to it.
    /// </summary>
    private string processingString = string.Empty;

    /// <summary>
    /// Set true by a Process coroutine before its request yields and false once the response
    /// arrives, so the polling state machines wait on it. StartCoroutine runs up to the first yield
    /// at once, so the flag is already true when the starting frame ends.
    /// </summary>
    private bool isTransmitting;
    /// <summary>
    /// While true, Update calls RecalcAll once per frame; RecalcAll clears it after the last user's
    /// report step.
    /// </summary>
    private bool isRecalcRunning = false;
    /// <summary>
    /// Position in all_users for the batch recalculation. The Process error handlers record
    /// all_users[recalcIndex], so this index has to point at the user being processed.
    /// </summary>
    private int recalcIndex = 0;

    /// <summary>
    /// Radio-style pair for the Notification panel; checking one of the two checkboxes clears the
    /// other.
    /// </summary>
    private bool redoInsightCheck = false;
    private bool defaultNotificationCheck = false;
    private string resetPassword1 = string.Empty;
    private string resetPassword2 = string.Empty;
    private string redoInsightNumber = "1";

    private int selectedHistoryEntry = 0;

    /// <summary>
    /// Gates the UserInsights history list: it is drawn only while this is false and insightHistory
    /// is not null.
    /// </summary>
    private bool isDownloading = false;

    /// <summary>
    /// Starts true but Start sets it false, which makes the next DoGUI rebuild rects and styles.
    /// Update does not start GetUsers until DoGUI sets it back to true, because GetScrollHeight
    /// needs textStyle.
    /// </summary>
    private bool GUIInitialized = true;

    [System.Serializable]
    private enum AccountType
    {
        Trial,
        Locked,
        User,
        Demo,
        AdminSales,
        AdminScience,
        AdminClientCare,
        SuperUser
    }

    /// <summary>
    /// True only during the DoGUI call that handles a Return or keypad Enter KeyDown event, so one
    /// key press triggers one search in DrawClientList.
    /// </summary>
    private bool enterKeyPressed = false;

    private DateTime testDateTime;

    /// <summary>
    /// Editable copy of the selected client that the account card binds its fields to.
    /// GetSelectedUserInfo and Revert reload it from serverUserInfo, and SetSelectedUserInfo posts
    /// its fields.
    /// </summary>
    private CurrentUserEdit currentUserEdit;
  
    /// <summary>
    /// Flattened, mostly string-typed form of ServerUserInfo so GUI.TextField can edit the values
    /// directly; yes/no values become bools for checkboxes, except ismentor, which is kept as "0"
    /// or "1" text.
    /// </summary>
    public class CurrentUserEdit
    {
        public string firstname;
        public string lastname;
        public string username;
        public string mentorname;
        public string dob;
        public DateTime startdate;
        public DateTime lastlogin;
        public DateTime lastexerciseday;
        public DateTime disclaimerDate;
        public string email;
        public string phone;
        public string coursetype;
        public string currentzingday;
        public string currentzingstreak;
        public string accounttype;
        public string guid;
        public string sguid;
        public string zingbits;
        public string zinggold;
        public string coursejson;
        public string todaysexercisecount;
        public string currentinsightnumber;
        public string charisma;
        public string loyalty;
        public string fellowship;
        public string health;
        public string experience;
        public string gamesaves;
        public string themeindex;
        public string inventory;
        public bool ishelpenabled;
        public bool isfirstlaunch;
        public bool isverified;
        public bool istrial;
        public bool isenabled;
        public bool iseulaagreed;
        public bool isjunior;
        public string ismentor;
        public bool isdisclaimeragreed;
        public string coursecompletion;
        public string firstNameParent;
        public string lastNameParent;


        /// <summary>
        /// Copies every field from the server record, including its nested userInfo and
        /// memberProfile. string.Copy throws on a null argument, so a null text field in the server
        /// reply stops Set part-way, leaving earlier fields updated and later ones unchanged.
        /// </summary>
        public void Set(ref ServerUserInfo from)
        {
            Debug.Log("Setting current user information");
            firstname = string.Copy(from.userInfo.firstName);
            lastname = string.Copy(from.userInfo.lastName);
            username = string.Copy(from.userInfo.username);
            mentorname = string.Copy(from.mentorName);
            dob = string.Copy(from.dob);
            email = string.Copy(from.email);
            phone = string.Copy(from.phone);
            coursetype = string.Copy(from.userInfo.courseName);
            currentzingday = string.Copy(from.userInfo.memberProfile.currentZingDay);
            currentzingstreak = string.Copy(from.userInfo.memberProfile.currentZingStreak);
            // The account type is not taken from the server record; it stays empty and is posted
            // as an empty field by SetSelectedUserInfo.
            accounttype = string.Empty;
            guid = string.Copy(from.userInfo.guid);
            sguid = string.Copy(from.sguid);
            zingbits = string.Copy(from.userInfo.zingBits);
            // zingGold is converted with ToString instead of copied, so it goes through its own
            // type's text format.
            zinggold = from.userInfo.zingGold.ToString(); 
            startdate = from.userInfo.created;
            lastlogin = from.userInfo.lastLogin;
            lastexerciseday = from.userInfo.lastZingDay;
            disclaimerDate = from.disclaimerDate;
            coursejson = string.Copy(from.userInfo.memberProfile.courseJSON);
            todaysexercisecount = string.Copy(from.userInfo.memberProfile.todaysExerciseCount);
            currentinsightnumber = string.Copy(from.userInfo.memberProfile.currentInsightNumber);
            charisma = string.Copy(from.userInfo.memberProfile.charisma);
            loyalty = string.Copy(from.userInfo.memberProfile.loyalty);
            fellowship = string.Copy(from.userInfo.memberProfile.fellowship);
            health = string.Copy(from.userInfo.memberProfile.health);
            experience = string.Copy(from.userInfo.memberProfile.experience);
            gamesaves = string.Copy(from.userInfo.memberProfile.gameSavesJSON);
            themeindex = string.Copy(from.userInfo.memberProfile.themeIndex);
            inventory = string.Copy(from.userInfo.memberProfile.myInventoryJSON);


            // The server sends these flags as text; only the exact string "1" becomes true, and
            // "0", "true", an empty string or null all become false.
            ishelpenabled = (from.userInfo.memberProfile.isHelpEnabled == "1") ? true : false;
            isfirstlaunch = (from.userInfo.firstLaunch == "1") ? true : false;
            isverified = (from.userInfo.isVerified == "1") ? true : false;
            istrial = (from.userInfo.isTrial == "1") ? true : false;
            isenabled = (from.isEnabled == "1") ? true : false;
            // eulaAgreed and isMentor are already bools on the nested user info, so they are
            // tested directly instead of compared with "1".
            iseulaagreed = false;
            if (from.userInfo.eulaAgreed == true)
            {
                iseulaagreed = true;
            }
            isjunior = (from.isJunior == "1") ? true : false;

            // isMentor is turned back into "0" or "1" text so the account card can edit it as a
            // text field limited to those digits.
            if (from.userInfo.isMentor == true)
            {
                ismentor = "1";
            }
            else
            {
                ismentor = "0";
            }


            isdisclaimeragreed = (from.isDisclaimerAgreed == "1") ? true : false;
            coursecompletion = string.Copy(from.userInfo.courseCompletion);

            firstNameParent = string.Copy(from.firstNameParent);
            lastNameParent = string.Copy(from.lastNameParent);
        }
    }

    [SerializeField]
    public ServerUserInfo serverUserInfo;

    /// <summary>
    /// Shape of the JSON returned by the full-user-info endpoint, mapped by LitJson. Most flags
    /// arrive as text, and the core account data sits in the nested userInfo.
    /// </summary>
    [System.Serializable]
    public class ServerUserInfo
    {
        public string phone;
        public string email;
        public string dob;
        public string sguid;
        public string isJunior;
        public string isVerified;
        public string isEnabled;
        public string mentorName;
        public string isDisclaimerAgreed;
        public string firstNameParent;
        public string lastNameParent;
        public DateTime disclaimerDate;

        public MCP.UserInfo userInfo;
    }

    /// <summary>
    /// One commitment day as returned by the commitment endpoint. Counts and ratings are text;
    /// act1Rat is parsed as an int and used as an index into commitmentStrings by the commitment
    /// card.
    /// </summary>
    public class CommitmentInfo
    {
        public string   guid;
        public DateTime date;
        public string   zingDay;
        public string   act1Count;
        public string   act2Count;
        public string   act1Rat;
        public string   act2Rat;
        public string   act1RatTxt;
        public string   act2RatTxt;
        public string   act1ID;
        public string   act2ID;
    }

    /// <summary>
    /// True while a fetch coroutine is in progress; DoGUI then shows only "Fetching Data..." and
    /// the Update init machine waits on it. Several coroutines share this one flag, so whichever
    /// finishes first clears it.
    /// </summary>
    public bool isWaitingForData = true;

    /// <summary>
    /// Percentages of days with a commitment entry over the last week, the last four weeks and the
    /// whole time since the client started.
    /// </summary>
    public class ComplianceTable
    {
        public float    oneWeekCompliance;
        public float    oneMonthCompliance;
        public float    overallCompliance;

        public ComplianceTable()
        {
        }

        /// <summary>
        /// Counts entries dated after now minus 7 days, after now minus 28 days, and all entries,
        /// then divides by 7, 28 and the whole days since startDate. Example: 5, 20 and 60 entries
        /// with a start 90.3 days ago give 5/7 = 71.43%, 20/28 = 71.43% and 60/91 = 65.93%.
        /// </summary>
        public void Set(List<CommitmentInfo> commitmentList, DateTime startDate)
        {
            oneWeekCompliance = 0.0f;
            oneMonthCompliance = 0.0f;
            overallCompliance = 0.0f;

            // With a null list the three values stay at zero instead of being divided.
            if(commitmentList != null)
            {
                DateTime now = System.DateTime.Now;

                foreach(CommitmentInfo info in commitmentList)
                {
                    // The cut-off is a strict comparison against the current local time of day, so
                    // an entry stamped exactly seven days ago to the tick is not in the one-week
                    // count.
                    if(info.date > now.AddDays(-7))
                    {
                        oneWeekCompliance += 1.0f;
                    }
                    if(info.date > now.AddDays(-(7*4)))
                    {
                        oneMonthCompliance += 1.0f;
                    }
                    overallCompliance += 1.0f;
                }

                oneWeekCompliance   = (float)(oneWeekCompliance / 7.0f) * 100.0f;
                oneMonthCompliance  = (float)(oneMonthCompliance / (7.0f * 4.0f)) * 100.0f;
                // Ceiling counts a part-day as a whole day, and the floor of 1 keeps the division
                // defined when startDate is now or later.
                double totalDays = Math.Max(1.0, Math.Ceiling((now - startDate).TotalDays));
                overallCompliance   = (float)(overallCompliance / totalDays) * 100.0f;
            }
        }
    }
    
    private ComplianceTable complianceTable;

    /// <summary>
    /// Fetches every user, fills in mentor names and birthday fields, copies the list into
    /// searched_users and sizes the scroll view. On a request error the existing lists are left as
    /// they were and only the waiting flag is cleared.
    /// </summary>
    public IEnumerator GetUsers()
    {
        Debug.Log("Getting ALL User Info");
        isWaitingForData = true;
        Debug.Log(getAllUsersURL);
        // The hash is built from a fixed text plus MCP.secretKey rather than from a guid, because
        // this request carries no client id.
        WWW hs_get = new WWW(getAllUsersURL + "&hash=" + MCP.Md5Sum("Admin Only" + MCP.secretKey));
        yield return hs_get;
        
            if (hs_get.error != null)
            {
                Debug.Log("There was an error retrieving messages " + hs_get.error);
                isWaitingForData = false;
            }
            else
            {
                // If the JSON does not map onto the list type, ToObject throws inside the
                // coroutine, which ends it before isWaitingForData is cleared, so the loading
                // label stays up.
                all_users = JsonMapper.ToObject<List<ClientUserInfo>>(hs_get.text);

                // Both passes edit the user objects in place and need the full list:
                // GetMentorNames looks for each user's sguid among the guids of the other users.
                GetMentorNames(ref all_users);
                GetBirthdayData(ref all_users);

                // searched_users is a separate list holding the same objects, so later filtering
                // and sorting change the displayed order without touching all_users.
                searched_users.Clear();
                foreach(ClientUserInfo info in all_users)
                {
                    searched_users.Add(info);
                }

                isWaitingForData = false;

                // GetScrollHeight falls back to Screen.height while the GUI is not yet
                // initialized.
                scrollHeight = GetScrollHeight(ref searched_users);

                Debug.Log("Scroll Height for " + all_users.Count + " entries: " + scrollHeight);
            }
        
    }

    /// <summary>
    /// Row data for the client lists. The text values are properties so LitJson can set them;
    /// ageAtNextBirthday and daysTillNextBirthday are computed locally by GetBirthdayData.
    /// </summary>
    public class ClientUserInfo
    {
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string username { get; set; }
        public string courseName { get; set; }
        public string mentorName { get; set; }
        public string email { get; set; }

        public string guid { get; set; }
        public string sguid { get; set; }

        public System.DateTime dob;
        public int ageAtNextBirthday;
        public int daysTillNextBirthday;
    }

    /// <summary>
    /// Orders by "first last" as one string with culture-aware comparison, so first names decide
    /// first and last names break ties.
    /// </summary>
    public class ClientUserInfo_CompareName : IComparer<ClientUserInfo>
    {
        public int Compare(ClientUserInfo a, ClientUserInfo b)
        {
            string aa = a.firstname + " " + a.lastname;
            string bb = b.firstname + " " + b.lastname;
            return aa.CompareTo(bb);
        }
    }

    public class ClientUserInfo_CompareUserName : IComparer<ClientUserInfo>
    {
        public int Compare(ClientUserInfo a, ClientUserInfo b)
        {
            return a.username.CompareTo(b.username);
        }
    }

    public class ClientUserInfo_CompareCourse : IComparer<ClientUserInfo>
    {
        public int Compare(ClientUserInfo a, ClientUserInfo b)
        {
            return a.courseName.CompareTo(b.courseName);
        }
    }
    /// <summary>
    /// Culture-aware ascending order by mentor name. When either name is null the pair is treated
    /// as equal, and since List.Sort is not a stable sort such rows end up in no defined position.
    /// </summary>
    public class ClientUserInfo_CompareMentorName : IComparer<ClientUserInfo>
    {
        public int Compare(ClientUserInfo a, ClientUserInfo b)
        {
            if (a.mentorName != null && b.mentorName != null)
            {
                return a.mentorName.CompareTo(b.mentorName);
            }
            
            return 0;
        }
    }

    /// <summary>
    /// Compliance-table row: the base client fields plus the completed-day count and three
    /// compliance percentages.
    /// </summary>
    public class ClientUserInfo_Compliance : ClientUserInfo
    {
        public int daysCompleted;
        public float overallCompliance;
        public float oneMonthCompliance;
        public float oneWeekCompliance;
    }

    /// <summary>
    /// Returns 1 when a has fewer days, so sorting puts the largest values first; for example 3,
    /// 10, 7 sorts to 10, 7, 3.
    /// </summary>
    public class ClientUserInfo_Compliance_CompareDaysCompleted : IComparer<ClientUserInfo_Compliance>
    {
        public int Compare(ClientUserInfo_Compliance a, ClientUserInfo_Compliance b)
        {
            if (a.daysCompleted < b.daysCompleted)
            {
                return 1;
            }
            else if (a.daysCompleted > b.daysCompleted)
            {
                return -1;
            }
            else return 0;
        }
    }

    /// <summary>
    /// Descending by overall compliance, using the same reversed comparison as the days-completed
    /// comparer.
    /// </summary>
    public class ClientUserInfo_Compliance_CompareOverallCompliance : IComparer<ClientUserInfo_Compliance>
    {
        public int Compare(ClientUserInfo_Compliance a, ClientUserInfo_Compliance b)
        {
            if (a.overallCompliance < b.overallCompliance)
            {
                return 1;
            }
            else if (a.overallCompliance > b.overallCompliance)
            {
                return -1;
            }
            else return 0;
        }
    }

    /// <summary>
    /// Descending by one-month compliance.
    /// </summary>
    public class ClientUserInfo_Compliance_CompareOneMonthCompliance : IComparer<ClientUserInfo_Compliance>
    {
        public int Compare(ClientUserInfo_Compliance a, ClientUserInfo_Compliance b)
        {
            if (a.oneMonthCompliance < b.oneMonthCompliance)
            {
                return 1;
            }
            else if (a.oneMonthCompliance > b.oneMonthCompliance)
            {
                return -1;
            }
            else return 0;
        }
    }

    /// <summary>
    /// Descending by one-week compliance.
    /// </summary>
    public class ClientUSerInfo_Compliance_CompareOneWeekCompliance : IComparer<ClientUserInfo_Compliance>
    {
        public int Compare(ClientUserInfo_Compliance a, ClientUserInfo_Compliance b)
        {
            if (a.oneWeekCompliance < b.oneWeekCompliance)
            {
                return 1;
            }
            else if (a.oneWeekCompliance > b.oneWeekCompliance)
            {
                return -1;
            }
            else return 0;
        }
    }

    /// <summary>
    /// Completion-table row: the base client fields plus purchase date, insight completion date and
    /// days overdue.
    /// </summary>
    public class ClientUserInfo_Completion : ClientUserInfo
    {
        public DateTime purchaseDate;
        public DateTime insightCompletedDate;
        public int daysInsightOverDue;
    }

    /// <summary>
    /// Descending by purchase date, so the newest purchase comes first.
    /// </summary>
    public class ClientUserInfo_Completion_CompareDatePurchased : IComparer<ClientUserInfo_Completion>
    {
        public int Compare(ClientUserInfo_Completion a, ClientUserInfo_Completion b)
        {
            if (a.purchaseDate < b.purchaseDate)
            {
                return 1;
            }
            else if (a.purchaseDate > b.purchaseDate)
            {
                return -1;
            }
            else return 0;
        }
    }

    /// <summary>
    /// Descending by insight completion date, newest first.
    /// </summary>
    public class ClientUserInfo_Completion_CompareDateInsightCompleted : IComparer<ClientUserInfo_Completion>
    {
        public int Compare(ClientUserInfo_Completion a, ClientUserInfo_Completion b)
        {
            if (a.insightCompletedDate < b.insightCompletedDate)
            {
                return 1;
            }
            else if (a.insightCompletedDate > b.insightCompletedDate)
            {
                return -1;
            }
            else return 0;
        }
    }

    /// <summary>
    /// Descending by days overdue, so the most overdue client comes first.
    /// </summary>
    public class ClientUSerInfo_Completion_CompareDaysInsightOverdue : IComparer<ClientUserInfo_Completion>
    {
        public int Compare(ClientUserInfo_Completion a, ClientUserInfo_Completion b)
        {
            if (a.daysInsightOverDue < b.daysInsightOverDue)
            {
                return 1;
            }
            else if (a.daysInsightOverDue > b.daysInsightOverDue)
            {
                return -1;
            }
            else return 0;
        }
    }

    /// <summary>
    /// all_users is the full list from GetUsers; searched_users is the displayed subset and
    /// ordering; error_entries collects users whose recalculation steps reported a failure and is
    /// shown in the Errors state.
    /// </summary>
    private List<ClientUserInfo> all_users;
	private List<ClientUserInfo> searched_users;
	private List<ClientUserInfo> error_entries;

	private int processingIndex = 0;

	/// <summary>
	/// The client row last clicked. The Commitment tab, the Insights button and the
	/// printable-report links use its guid.
	/// </summary>
	private ClientUserInfo selectedUserInfo;

    /// <summary>
    /// History rows and per-insight component data shown by the insight views;
    /// ExtractInsightDataFromJSON and the UserInsights block of DoGUI rebuild them from
    /// MCP.insightHistory.
    /// </summary>
    public InsightFeedback_Screen.History_Entry[] insightHistory;
    public InsightFeedback_Screen.InsightHistory insightData;
    public InsightFeedback_Screen.CurrentInsightHistory currentInsightData;

    /// <summary>
    /// Step of Update's init state machine; reset to 0 when the machine hands over to the client
    /// list.
    /// </summary>
    private int initState;


    /// <summary>
    /// Fades the background music back in when the screen is destroyed, matching the fade-out in
    /// Start; both check that music is enabled.
    /// </summary>
    private void OnDestroy()
    {
        if (sndManager.GetBackgroundMusicEnabled())
        {
            sndManager.StartFadeInBackgroundMusic(3, true);
        }
    }

	
	// Use this for initialization
	void Start () {
	    // Creates the lists before any coroutine can use them, and sets GUIInitialized false so
	    // the next DoGUI builds rects and styles. The Update init machine waits for that before
	    // calling GetUsers.
	    Init();
        currentUserEdit = new CurrentUserEdit();
        searched_users = new List<ClientUserInfo>();
        all_users = new List<ClientUserInfo>();
        error_entries = new List<ClientUserInfo>();

        // These rects are provisional; DoGUI rebuilds them, along with the rects that depend on
        // them, on its first call.
        screenSize = new Rect(0.0f, 0.0f, Screen.width, Screen.height);

        leftPanelRect = new Rect(screenSize.width * 0.12f, screenSize.height * 0.225f, screenSize.width * 0.175f, screenSize.height * 0.75f);
        rightPanelRect = new Rect(screenSize.width * 0.30f, screenSize.height * 0.175f, screenSize.width * 0.6f, screenSize.height * 0.75f);
        infoIcon = Resources.Load("news_info") as Texture;
        GUIInitialized = false;

        // Init keeps Update in its start-up machine, and isWaitingForData being true makes DoGUI
        // show the loading label until the first fetch finishes.
        internalState = InternalState.Init;
        initState = 0;
        isWaitingForData = true;

        currentInsightData = new InsightFeedback_Screen.CurrentInsightHistory();

        // vouchers must exist before the Vouchers tab is opened, because that tab calls Clear on
        // it.
        vouchers = new List<SQLVoucher>();

        complianceTable = new ComplianceTable();

        if (sndManager.GetBackgroundMusicEnabled())
        {
            sndManager.StartFadeOutBackgroundMusic(3);
        }
	}

    /// <summary>
    /// Runs UpdateScreen first, then the init state machine, then one step of the batch
    /// recalculation if that is in progress.
    /// </summary>
    void Update()
    {
        UpdateScreen();

        if (internalState == InternalState.Init)
        {
            // Step 0 waits for DoGUI to initialize the GUI and then starts GetUsers; step 1 waits
            // for that fetch to clear isWaitingForData; step 2 passes straight through; step 3
            // waits again and switches to the client list. GetUsers sets the flag true before its
            // first yield, so step 1 never sees a stale false.
            switch (initState)
            {
                case 0:
                    if (GUIInitialized)
                    {
                        StartCoroutine(GetUsers());
                        initState++;
                    }
                    break;
                case 1:
                    if (!isWaitingForData)
                    {
                        initState++;
                    }
                    break;
                case 2:
                    initState++;
                    break;
                case 3:
                    if (!isWaitingForData)
                    {
                        internalState = InternalState.ClientDataScreen;
                        initState = 0;
                    }
                    break;
            }
        }

        // RecalcAll advances at most one state per frame; it clears isRecalcRunning itself after
        // the last user's report step.
        if (isRecalcRunning)
        {
            RecalcAll();
        }
    }


    /// <summary>
    /// Month abbreviations indexed by month minus 1, so month 1 shows "Jan".
    /// </summary>
    private static string[] months =
    {
        "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"
    };

    /// <summary>
    /// Returns the length of a month from its number, e.g. 4 gives 30 and 1 gives 31. No year is
    /// passed, so February gives 28.
    /// </summary>
    private int DaysInMonth(int month)
    {
        if(month == 2)
        {
            return 28;
        }
        else if(month == 4 || month == 6 || month == 9 || month == 11)
        {
            return 30;
        }
        else
        {
            return 31;
        }
    }

    /// <summary>
    /// Suffix appended to the day number by the date picker, e.g. 1 gives "1st", 2 gives "2nd" and
    /// 4 gives "4th".
    /// </summary>
    private string GetDayPostfix(int day)
    {
        if(day == 1)
        {
            return "st";
        }
        else if(day == 2)
        {
            return "nd";
        }
        else if(day == 3)
        {
            return "rd";
        }
        else
        {
            return "th";
        }
    }

    /// <summary>
    /// Draws a six-column picker inside area (day, month, year, hour, minute, second), each column
    /// with a "+" row on top, the value in the middle and a "-" row at the bottom, each a sixth of
    /// the width and a third of the height. It returns the possibly changed date, which the caller
    /// must store back for the edit to persist.
    /// </summary>
    private DateTime GetDateTime(Rect area, DateTime date)
    {
        GUI.BeginGroup(area);

        float height = area.height * 0.333f;
        float width = area.width * 0.1666f;

        int day = date.Day;
        int month = date.Month;
        int year = date.Year;
        int hour = date.Hour;
        int minute = date.Minute;
        int second = date.Second;

        // The label alignment belongs to the shared skin, so it is saved here and restored before
        // returning to avoid changing later labels.
        TextAnchor tmpAlignment = GUI.skin.label.alignment;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;

        if (DoRepeatButton(new Rect(0.0f, height * 2.0f, width, height), "-", "SmallLabelCenterWhite"))
        {
            // Stepping below day 1 wraps to the last day of the current month, e.g. day 1 in April
            // becomes 30.
            if ((--day) < 1)
            {
                day = DaysInMonth(month);
            }
        }

        GUI.Label(new Rect(0.0f, height, width, height), day.ToString() + GetDayPostfix(day), "SmallLabelCenterWhite");
        if (DoRepeatButton(new Rect(0.0f, 0.0f, width, height), "+", "SmallLabelCenterWhite"))
        {
            // Stepping past the month's length wraps to day 1.
            if ((++day) > DaysInMonth(month))
            {
                day = 1;
            }
        }

        if (DoRepeatButton(new Rect(width, height * 2.0f, width, height), "-", "SmallLabelCenterWhite"))
        {
            if ((--month) < 1)
            {
                month = 12;
            }

            // After a month change the day is clamped, e.g. 31 January stepped forward becomes 28
            // February, so the final DateTime constructor gets a day the month has.
            if (day > DaysInMonth(month))
            {
                day = DaysInMonth(month);
            }
        }

        // Guards the months lookup so a month outside 1 to 12 draws no label instead of reading
        // past the array.
        if (month > 0 && month < 13)
        {
            GUI.Label(new Rect(width, height, width, height), months[month - 1], "SmallLabelCenterWhite");
        }
        if (DoRepeatButton(new Rect(width, 0.0f, width, height), "+", "SmallLabelCenterWhite"))
        {
            if ((++month) > 12)
            {
                month = 1;
            }

            if (day > DaysInMonth(month))
            {
                day = DaysInMonth(month);
            }
        }

        if (DoRepeatButton(new Rect(width * 2.0f, height * 2.0f, width, height), "-", "SmallLabelCenterWhite"))
        {
            // The year wraps within 1940 to 2040 in both directions.
            if ((--year) < 1940)
            {
                year = 2040;
            }
        }

        // "D2" pads to at least two digits, so four-digit years show unchanged.
        GUI.Label(new Rect(width * 2.0f, height, width, height), year.ToString("D2"), "SmallLabelCenterWhite");
        if (DoRepeatButton(new Rect(width * 2.0f, 0.0f, width, height), "+", "SmallLabelCenterWhite"))
        {
            if ((++year) > 2040)
            {
                year = 1940;
            }
        }

        // HOURS
        if (DoRepeatButton(new Rect(width * 3.0f, height * 2.0f, width, height), "-", "SmallLabelCenterWhite"))
        {
            if ((--hour) < 0)
            {
                hour = 23;
            }
        }

        GUI.Label(new Rect(width * 3.0f, height, width, height), "H:" + hour.ToString(), "SmallLabelCenterWhite");
        if (DoRepeatButton(new Rect(width * 3.0f, 0.0f, width, height), "+", "SmallLabelCenterWhite"))
        {
            if ((++hour) > 23)
            {
                hour = 0;
            }
        }

        // MINUTES
        if (DoRepeatButton(new Rect(width * 4.0f, height * 2.0f, width, height), "-", "SmallLabelCenterWhite"))
        {
            if ((--minute) < 0)
            {
                minute = 59;
            }
        }
        GUI.Label(new Rect(width * 4.0f, height, width, height), "M:" + minute.ToString(), "SmallLabelCenterWhite");
        if (DoRepeatButton(new Rect(width * 4.0f, 0.0f, width, height), "+", "SmallLabelCenterWhite"))
        {
            if ((++minute) > 59)
            {
                minute = 0;
            }
        }
       
        // SECONDS
        if (DoRepeatButton(new Rect(width * 5.0f, height * 2.0f, width, height), "-", "SmallLabelCenterWhite"))
        {
            if ((--second) < 0)
            {
                second = 59;
            }
        }
        GUI.Label(new Rect(width * 5.0f, height, width, height), "S:" + second.ToString(), "SmallLabelCenterWhite");
        if (DoRepeatButton(new Rect(width * 5.0f, 0.0f, width, height), "+", "SmallLabelCenterWhite"))
        {
            if ((++second) > 59)
            {
                second = 0;
            }
        }

        GUI.EndGroup();

        GUI.skin.label.alignment = tmpAlignment;

        // The result has no milliseconds and DateTimeKind.Unspecified, whatever the input date
        // carried.
        return new DateTime(year, month, day, hour, minute, second); 
    }

    string seconds = "";
    string minutes = "";
    string interval_seconds = "";
    string interval_minutes = "";

    /// <summary>
    /// Number of codes to request; the buttons keep it between 1 and 100, and opening the Vouchers
    /// tab resets it to 1. GetVoucherCodes sends no request when it is 0.
    /// </summary>
    private int voucherQuantity = 0;
    /// <summary>
    /// Index into voucherDiscounts; the buttons wrap it at both ends.
    /// </summary>
    private int voucherBehavior = 0;

    private DateTime voucherStartDate = DateTime.Now;
    private DateTime voucherEndDate = DateTime.Now.AddDays(1);

    private string voucherFirstName = string.Empty;
    private string voucherLastName = string.Empty;
    private string voucherEmail = string.Empty;
    /// <summary>
    /// Discount names sent verbatim as the "behaviour" form field, so the order of entries defines
    /// which index picks which text.
    /// </summary>
    public static string[] voucherDiscounts =
    {
        "AdminTest",
        "Free",
        "25% off",
        "One month trial",
        "Previous client"
    };
    /// <summary>
    /// Rating texts indexed by the parsed act1Rat value; 0 shows the first entry and 4 the last.
    /// </summary>
    private static string[] commitmentStrings =
    {
        "Effortless",
        "Easy",
        "Manageable",
        "Difficult",
        "Impossible",
    };


    /// <summary>
    /// Draws the client list: sort headers across the top, search and refresh buttons in the left
    /// column, and a scroll view of rows on the right that only draws rows near the visible window.
    /// Returns the content height it walked.
    /// </summary>
    private float DrawClientList()
    {
        float totalHeight = 0.0f;
        float width = 0.0f;
        

        // The header group starts at x 0, so offsetting by dataAreaRight.x plus running widths of
        // 0.075, 0.25, 0.25 and 0.25 lines the headers up with the row columns at 0, 0.075, 0.325,
        // 0.575 and 0.825 of the right area.
        GUI.BeginGroup(subScreenButtonsArea);

        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.075f, subScreenButtonsArea.height), new GUIContent("ID", "Sort Client List by ID"), "SmallLabelLeft"))
        {

        }
        width += dataAreaRight.width * 0.075f;
        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Name", "Sort Client List by Name"), "SmallLabelLeft"))
        {
            ClientUserInfo_CompareName compare = new ClientUserInfo_CompareName();
            // Sorts searched_users in place; the order lasts until the next search or refresh
            // replaces the list.
            searched_users.Sort(compare);
        }
        width += dataAreaRight.width * 0.25f;
        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.25f, subScreenButtonsArea.height), new GUIContent("User Name", "Sort Client List by User Name"), "SmallLabelLeft"))
        {
            ClientUserInfo_CompareUserName compare = new ClientUserInfo_CompareUserName();
            searched_users.Sort(compare);
        }
        width += dataAreaRight.width * 0.25f;
        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Course", "Sort Client List by Course Name"), "SmallLabelLeft"))
        {
            ClientUserInfo_CompareCourse compare = new ClientUserInfo_CompareCourse();
            searched_users.Sort(compare);
        }
        width += dataAreaRight.width * 0.25f;
        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.2f, subScreenButtonsArea.height), new GUIContent("Mentor Name", "Sort Client List by Mentor Name"), "SmallLabelLeft"))
        {
            ClientUserInfo_CompareMentorName compare = new ClientUserInfo_CompareMentorName();
            searched_users.Sort(compare);
        }
        GUI.EndGroup();



        GUI.BeginGroup(dataAreaLeft);

        Rect searchFieldRect = new Rect(dataAreaLeft.width * 0.05f, 0.0f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f);
        // The field accepts at most 25 characters; the value persists in searchString across
        // frames.
        searchString = GUI.TextField(searchFieldRect, searchString, 25, "MainInput");
        // A transparent label over the field gives it a tooltip, which DoGUI shows in the top bar.
        GUI.Label(searchFieldRect, new GUIContent(string.Empty, "MainInput"));

        // Runs when Enter was pressed in this GUI call or the button is clicked. Each user is
        // tested by case-insensitive substring on first name, last name, "first last", course,
        // email and username; the Contains checks stop a user matching several fields from being
        // added twice, and results keep all_users order.
        if (enterKeyPressed || GUI.Button(new Rect(dataAreaLeft.width * 0.05f, dataAreaLeft.height * 0.1125f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("Search", "Search the Client List"), "MainButton"))
        {
            string search = searchString.ToLower();
            searched_users.Clear();
            foreach (ClientUserInfo user in all_users)
            {
                // Users missing a name, course or username are left out of the results entirely
                // rather than tested on their other fields.
                if (user.firstname == null || user.lastname == null || user.courseName == null || user.username == null)
                {
                    continue;
                }

                string test = user.firstname.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                }
                test = user.lastname.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                }
                test = (user.firstname + " " + user.lastname).ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                }
                test = user.courseName.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                }
                // A null email is tested as an empty string. An empty search text matches every
                // tested field, since IndexOf of an empty string returns 0, so searching for
                // nothing lists every user with complete fields.
                test = user.email != null ? user.email.ToLower() : string.Empty;
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                }
                test = user.username.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                }
            }

            scrollHeight = GetScrollHeight(ref searched_users) * 2.0f;

            // Returns the view to the top so a shorter result list is not hidden below the old
            // scroll offset.
            scrollPosition = Vector3.zero;
        }
        if (GUI.Button(new Rect(dataAreaLeft.width * 0.05f, dataAreaLeft.height * 0.225f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("All Clients", "Refresh Client List for all clients"), "MainButton"))
        {
            // Refetches every user, which replaces both all_users and searched_users and so undoes
            // any search filter and sort.
            StartCoroutine(GetUsers());
        }

        if (GUI.Button(new Rect(dataAreaLeft.width * 0.05f, dataAreaLeft.height * 0.3375f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("Recalc Insight", "Recalc Insight"), "MainButton"))
        {
        }

        GUI.EndGroup();

        // Row height comes from a sample text measured at 87% of the width; the same value sets
        // the content height and steps each row, so content height equals rows times row height.
        float height = textStyle.CalcHeight(new GUIContent("AWXHT"), dataAreaRight.width * 0.87f);
        if (searched_users != null)
        {
            scrollHeight = height * searched_users.Count;
        }
        scrollPosition = GUI.BeginScrollView(dataAreaRight, scrollPosition, new Rect(0.0f, 0.0f, dataAreaRight.width * 0.93f, scrollHeight), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
        if (searched_users != null)
        {

            int index = 0;
            float headerSize = 0.0f;
            foreach (ClientUserInfo info in searched_users)
            {
                index++;
                // Only rows whose top lies between the scroll offset and the offset plus
                // dataAreaRight.y and its height are drawn, but totalHeight advances for skipped
                // rows too, so drawn rows keep their correct positions. The window is taller than
                // the visible area by dataAreaRight.y, so some rows below the fold are drawn as
                // well.
                if (totalHeight >= scrollPosition.y && totalHeight <= scrollPosition.y + dataAreaRight.y+dataAreaRight.height)
                {
                    // A transparent full-width button sits under the row labels to catch the click
                    // and hold the tooltip. Clicking stores the row, starts the account fetch and
                    // opens the profile screen on its Account tab with the scroll reset.
                    if (GUI.Button(new Rect(0.0f, totalHeight, dataAreaRight.width, textStyle.CalcHeight(new GUIContent(info.firstname), dataAreaRight.width)), new GUIContent(string.Empty, "Show information for '" + info.firstname + " " + info.lastname+ "' ( Mentor: " + info.mentorName + " DOB: "+ info.dob.ToString("d") +" )"), "SmallLabelLeftWhite"))
                    {
                        selectedUserInfo = info;
                        StartCoroutine(GetSelectedUserInfo(info.guid));
                        internalState = InternalState.UserProfileScreen;
                        userProfileState = UserProfileState.AccountInfo;
                        scrollPosition = Vector3.zero;
                    }
                    // The row number counts skipped rows too, so numbering stays the same while
                    // scrolling.
                    Rect itemRect = new Rect(0.0f, totalHeight, dataAreaRight.width * 0.075f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f));
                    GUI.Label(itemRect, index + ") ", textStyle);

                    itemRect.Set(dataAreaRight.width * 0.075f, totalHeight, dataAreaRight.width * 0.25f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.35f));
                    GUI.Label(itemRect, info.firstname + " " + info.lastname, textStyle);

                    itemRect.Set(dataAreaRight.width * 0.325f, totalHeight, dataAreaRight.width * 0.25f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f));
                    GUI.Label(itemRect, info.username, textStyle);

                    itemRect.Set(dataAreaRight.width * 0.575f, totalHeight, dataAreaRight.width * 0.25f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f));
                    GUI.Label(itemRect, info.courseName, textStyle);

                    itemRect.Set(dataAreaRight.width * 0.825f, totalHeight, dataAreaRight.width * 0.2f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f));
                    GUI.Label(itemRect, info.mentorName, textStyle);
                }
                totalHeight += height;
            }
        }

        GUI.EndScrollView();

        return totalHeight;
    }


    /// <summary>
    /// Birthday variant of the client list, with age and days-to-birthday columns. Its search reads
    /// every tested field without null checks, so it expects names, course, email and username to
    /// be non-null for every user.
    /// </summary>
    private float DrawClientListBirthdays()
    {
        float totalHeight = 0.0f;
        float width = 0.0f;
        
        GUI.BeginGroup(subScreenButtonsArea);

        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.075f, subScreenButtonsArea.height), new GUIContent("Name", "Sort Client List by ID"), "AdminHeader"))
        {

        }
        width += dataAreaRight.width * 0.075f;
        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.35f, subScreenButtonsArea.height), new GUIContent("Username", "Sort Client List by Name"), "AdminHeader"))
        {
            ClientUserInfo_CompareName compare = new ClientUserInfo_CompareName();
            searched_users.Sort(compare);
        }
        width += dataAreaRight.width * 0.35f;
        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Course", "Sort Client List by User Name"), "AdminHeader"))
        {
            ClientUserInfo_CompareUserName compare = new ClientUserInfo_CompareUserName();
            searched_users.Sort(compare);
        }
        width += dataAreaRight.width * 0.25f;
        if (GUI.Button(new Rect(dataAreaRight.x + width, 0.0f, dataAreaRight.width * 0.25f, subScreenButtonsArea.height), new GUIContent("AgeNext", "Sort Client List by Course Name"), "AdminHeader"))
        {
            ClientUserInfo_CompareCourse compare = new ClientUserInfo_CompareCourse();
            searched_users.Sort(compare);
        }
        GUI.EndGroup();



        GUI.BeginGroup(dataAreaLeft);

        Rect searchFieldRect = new Rect(dataAreaLeft.width * 0.05f, 0.0f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f);
        searchString = GUI.TextField(searchFieldRect, searchString, 25);
        GUI.Label(searchFieldRect, new GUIContent(string.Empty, "searchField"));
        if (GUI.Button(new Rect(dataAreaLeft.width * 0.05f, dataAreaLeft.height * 0.1125f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("Search", "Search the Client List"), "RedButton"))
        {
            string search = searchString.ToLower();
            searched_users.Clear();
            foreach (ClientUserInfo user in all_users)
            {
                string test = user.firstname.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                    
                }
                test = user.lastname.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                    
                }
                test = (user.firstname + " " + user.lastname).ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                    
                }
                test = user.courseName.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                    
                }
                test = user.email.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                    
                }
                test = user.username.ToLower();
                if (test.IndexOf(search) != -1 && !searched_users.Contains(user))
                {
                    searched_users.Add(user);
                    
                }
            }
            scrollHeight = GetScrollHeight(ref searched_users);

            scrollPosition = Vector3.zero;
        }

        if (GUI.Button(new Rect(dataAreaLeft.width * 0.05f, dataAreaLeft.height * 0.225f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("All Clients", "Refresh Client List for all clients"), "RedButton"))
        {
            StartCoroutine(GetUsers());
        }

        GUI.EndGroup();

        // The content height here is whatever scrollHeight was last set to; unlike DrawClientList,
        // this method does not recompute it from the row count each call.
        scrollPosition = GUI.BeginScrollView(dataAreaRight, scrollPosition, new Rect(0.0f, 0.0f, dataAreaRight.width * 0.93f, scrollHeight), false, true);
        if (all_users != null)
        {

            int index = 0;
            float height = textStyle.CalcHeight(new GUIContent("AWXHT"), dataAreaRight.width * 0.87f);

            foreach (ClientUserInfo info in searched_users)
            {

                index++;
                if (GUI.Button(new Rect(0.0f, totalHeight, dataAreaRight.width, textStyle.CalcHeight(new GUIContent(info.firstname), dataAreaRight.width)), new GUIContent(string.Empty, "Show information for '" + info.firstname + " " + info.lastname + "' ( Mentor: '" + info.mentorName + "' DOB: "+ info.dob.ToString("d") + " )"), "AdminTableRowButton"))
                {
                    selectedUserInfo = info;
                    StartCoroutine(GetSelectedUserInfo(info.guid));
                    internalState = InternalState.UserProfileScreen;
                    userProfileState = UserProfileState.AccountInfo;
                    scrollPosition = Vector3.zero;

                }
                // Each label's x is a column line minus the text's measured width, so with
                // left-aligned text the string ends at that line and the column reads
                // right-aligned.
                GUI.Label(new Rect(dataAreaRight.width * 0.05f - textStyle.CalcSize(new GUIContent(info.firstname + " " + info.lastname)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.35f)), info.firstname + " " + info.lastname, textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.325f - textStyle.CalcSize(new GUIContent(info.username)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.username, textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.55f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.courseName, textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.55f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.mentorName, textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.75f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.ageAtNextBirthday.ToString(), textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.85f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.dob.ToString("d"), textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.95f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.daysTillNextBirthday.ToString(), textStyle);

                totalHeight += height;
            }
        }

        GUI.EndScrollView();

        return totalHeight;
    }

    /// <summary>
    /// Draws Save, Revert and Back on the left and, on the right, a fixed 1600-pixel scroll view
    /// with a column of captions and a column of editors bound to currentUserEdit. Returns the
    /// height reached by the editor column.
    /// </summary>
    private float DrawSelectedUserAccountCard()
    {

        // Save is offered when the logged-in user is a mentor or the build is a debug build; the
        // && stops the button being drawn at all otherwise.
        bool can_edit = false;
        if (MCP.userInfo != null && MCP.userInfo.isMentor == true)
        {
            can_edit = true;
        }
        if (UnityEngine.Debug.isDebugBuild == true)
        {
            can_edit = true;
        }

        GUI.BeginGroup(dataAreaLeft);
        if (can_edit == true && GUI.Button(new Rect(dataAreaLeft.width * 0.05f, 0.0f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("Save", "Saves the current users Account data"), "MainButton"))
        {
            StartCoroutine(SetSelectedUserInfo());
        }
        if (GUI.Button(new Rect(dataAreaLeft.width * 0.05f, dataAreaLeft.height * 0.1125f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("Revert", "Resets any unsaved changes to account data"), "MainButton"))
        {
            // Reloads the edit copy from serverUserInfo, the last record fetched, dropping unsaved
            // edits.
            currentUserEdit.Set(ref serverUserInfo);
        }
        if (GUI.Button(new Rect(dataAreaLeft.width * 0.05f, dataAreaLeft.height * 0.225f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("< Back", "Returns to the full client list"), "MainButton"))
        {
            // Going back keeps selectedUserInfo and the edit copy, so reopening a client starts a
            // fresh fetch anyway.
            internalState = InternalState.ClientDataScreen;
        }

        GUI.EndGroup();

        scrollPosition = GUI.BeginScrollView(new Rect(dataAreaRight.x, dataAreaRight.y+dataAreaRight.height*0.025f, dataAreaRight.width, dataAreaRight.height*0.95f), scrollPosition, new Rect(0.0f, 0.0f, dataAreaRight.width * 0.9f, 1600), false, false);

        float totalHeight = 0.0f;
        // Rows are 7.5% of the right area tall. Date pickers use three sub-rows, so the row after
        // each date picker steps 1.5 rows instead of 1.
        float height = dataAreaRight.height * 0.075f;

        // totalHeight is incremented inside the argument, so the first row sits one row down, not
        // at 0. The caption and editor columns must step in the same order and by the same
        // amounts, or captions drift away from their fields.
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("First Name:", "The clients First Name"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Last Name:", "The clients Last Name"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("UserName:", "The clients User Name"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Mentor Name:", "The clients Mentors Name"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Date Of Birth:", "The clients Date Of Birth"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Start Date:", "Date that the client registered"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += (height * 1.5f), dataAreaRight.width * 0.3f, height), new GUIContent("Last Login:", "Date of the clients last login"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += (height * 1.5f), dataAreaRight.width * 0.3f, height), new GUIContent("Last Exercise Day:", "Date that the client last performed an activity"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += (height * 1.5f), dataAreaRight.width * 0.3f, height), new GUIContent("Disclaimer Date:", "Date that the disclaimer was agreed"), "SmallLabelLeft");

        GUI.Label(new Rect(0.0f, totalHeight += (height * 1.5f), dataAreaRight.width * 0.3f, height), new GUIContent("Email Address:", "The clinets email address"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Phone Number:", "The clients contact phone number"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Course Name:", "The clients course name"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Course Completion:", "The clients course completion"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Zing Day:", "The clients current Zing Day ( node on map )"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Zing Streak:", "The clients current Zing Streak"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("GUID:", "The clients GUID ( Global Unique Identifier )"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("SGUID:", "The client mentors GUID ( Global Unique Identifier)"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("ZingBits:", "The number of ZingBits that the client has earned"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("ZingGold:", "The amount of ZingGold that the client has earned"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Exercise Count:", "How many exercises the client rated on their last login day"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Next Insight:", "The number of the next Insight Assessment that is due ( FirstInsight = 0 )"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Charisma:", "The clients 'Charisma' RPG value"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Loyalty:", "The clients 'Loyalty' RPG value"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Fellowship:", "The clients 'Fellowship' RPG value"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Health:", "The clients 'Health' RPG value"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Experience:", "The clients 'Experience' RPG value"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Theme Index:", "The clients currently selected App theme index"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Help Enabled:", "Are help popups enabled in the clients settings?"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("First Launch:", "Is this first launch behaviour? ( also check currentzingday etc )"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Account Verified:", "Is this account verified?"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Trial Account:", "Is this account a trial account?"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Enabled:", "Is this account enabled?"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("EULA Agreed:", "Has the client agreed to the EULA?"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Junior Account:", "Is this account for ZingUp Junior?"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Admin Level:", "The users admin privilage level"), "SmallLabelLeft");
        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Disclaimer Agreed:", "Has the user agreed to the Disclaimer?"), "SmallLabelLeft");

        GUI.Label(new Rect(0.0f, totalHeight += height, dataAreaRight.width * 0.3f, height), new GUIContent("Parent Name:", "The clients parent name"), "SmallLabelLeft");


        // Restarts at the top for the editor column, which repeats the caption column's steps
        // field for field.
        totalHeight = 0.0f;
        currentUserEdit.firstname = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.firstname, "MainInput");
        currentUserEdit.lastname = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.lastname, "MainInput");
        currentUserEdit.username = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.username, "MainInput");
        currentUserEdit.mentorname = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.mentorname, "MainInput");
        currentUserEdit.dob = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.dob, "MainInput");
        currentUserEdit.startdate = GetDateTime(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.startdate);
        currentUserEdit.lastlogin = GetDateTime(new Rect(dataAreaRight.width * 0.35f, totalHeight += (height * 1.5f), dataAreaRight.width * 0.55f, height), currentUserEdit.lastlogin);
        currentUserEdit.lastexerciseday = GetDateTime(new Rect(dataAreaRight.width * 0.35f, totalHeight += (height * 1.5f), dataAreaRight.width * 0.55f, height), currentUserEdit.lastexerciseday);
        currentUserEdit.disclaimerDate = GetDateTime(new Rect(dataAreaRight.width * 0.35f, totalHeight += (height * 1.5f), dataAreaRight.width * 0.55f, height), currentUserEdit.disclaimerDate);
        currentUserEdit.email = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += (height * 1.5f), dataAreaRight.width * 0.55f, height), currentUserEdit.email, "MainInput");
        currentUserEdit.phone = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.phone, "MainInput");
        // Non-digits are stripped every frame, so typed letters vanish at once; "555-1234" becomes
        // "5551234".
        currentUserEdit.phone = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.phone, "[^0-9]", "");
        currentUserEdit.coursetype = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.coursetype, "MainInput");
        currentUserEdit.coursecompletion = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.coursecompletion, "MainInput");
        currentUserEdit.coursecompletion = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.coursecompletion, "[^0-9]", "");
        currentUserEdit.currentzingday = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.currentzingday, "MainInput");
        currentUserEdit.currentzingday = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.currentzingday, "[^0-9]", "");
        currentUserEdit.currentzingstreak = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.currentzingstreak, "MainInput");
        currentUserEdit.currentzingstreak = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.currentzingstreak, "[^0-9]", "");
        // The returned text is discarded, so guid and sguid are shown but cannot be changed here.
        GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.guid, "MainInput");
        GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.sguid, "MainInput");
        currentUserEdit.zingbits = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.zingbits, "MainInput");
        currentUserEdit.zingbits = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.zingbits, "[^0-9]", "");
        currentUserEdit.zinggold = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.zinggold, "MainInput");
        currentUserEdit.zinggold = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.zinggold, "[^0-9]", "");
        currentUserEdit.todaysexercisecount = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.todaysexercisecount, "MainInput");
        currentUserEdit.todaysexercisecount = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.todaysexercisecount, "[^0-9]", "");
        currentUserEdit.currentinsightnumber = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.currentinsightnumber, "MainInput");
        currentUserEdit.currentinsightnumber = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.currentinsightnumber, "[^0-9]", "");
        currentUserEdit.charisma = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.charisma, "MainInput");
        // These stats keep digits and dots, so "12.5" stays as typed and "1,5" becomes "15".
        currentUserEdit.charisma = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.charisma, "[^0-9.]", "");
        currentUserEdit.loyalty = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.loyalty, "MainInput");
        currentUserEdit.loyalty = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.loyalty, "[^0-9.]", "");
        currentUserEdit.fellowship = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.fellowship, "MainInput");
        currentUserEdit.fellowship = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.fellowship, "[^0-9.]", "");
        currentUserEdit.health = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.health, "MainInput");
        currentUserEdit.health = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.health, "[^0-9.]", "");
        currentUserEdit.experience = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.experience, "MainInput");
        currentUserEdit.experience = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.experience, "[^0-9.]", "");
        currentUserEdit.themeindex = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.themeindex, "MainInput");
        currentUserEdit.themeindex = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.themeindex, "[^0-9]", "");
        // Each checkbox's return value is stored straight back, so a click changes the bool for
        // the next Save.
        currentUserEdit.ishelpenabled = DoCheckBox(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.ishelpenabled, string.Empty);
        currentUserEdit.isfirstlaunch = DoCheckBox(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.isfirstlaunch, string.Empty);
        currentUserEdit.isverified = DoCheckBox(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.isverified, string.Empty);
        currentUserEdit.istrial = DoCheckBox(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.istrial, string.Empty);
        currentUserEdit.isenabled = DoCheckBox(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.isenabled, string.Empty);
        currentUserEdit.iseulaagreed = DoCheckBox(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.iseulaagreed, string.Empty);
        currentUserEdit.isjunior = DoCheckBox(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.isjunior, string.Empty);

        currentUserEdit.ismentor = GUI.TextField(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.ismentor, "MainInput");
        // Only the characters 0 and 1 survive, so "x1" becomes "1"; more than one character can
        // remain, e.g. "10".
        currentUserEdit.ismentor = System.Text.RegularExpressions.Regex.Replace(currentUserEdit.ismentor, "[^0-1]", "");
        currentUserEdit.isdisclaimeragreed = DoCheckBox(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.isdisclaimeragreed, string.Empty);

        // Parent names are shown as a read-only label, but SetSelectedUserInfo still posts them
        // from the edit copy.
        GUI.Label(new Rect(dataAreaRight.width * 0.35f, totalHeight += height, dataAreaRight.width * 0.55f, height), currentUserEdit.firstNameParent + " " + currentUserEdit.lastNameParent, "MainInput");

        GUI.EndScrollView();

        return totalHeight;
    }

    /// <summary>
    /// Serialized so the current state is visible in the Unity inspector.
    /// </summary>
    [SerializeField]
    private InternalState internalState;
    [SerializeField]
    private InternalState lastInternalState;
    [SerializeField]
    private UserProfileState userProfileState;

    /// <summary>
    /// Uses one group spanning both data columns: three summary rows from complianceTable, then a
    /// scroll view with one row per commitment day showing date, count, rating text and activity
    /// id. Clicking a date cell opens that activity on the activity screen.
    /// </summary>
    private float DrawSelectedUserCommitmentCard()
    {
        float totalHeight = 0.0f;

        Rect rect = new Rect(dataAreaLeft.x, dataAreaLeft.y, dataAreaLeft.width + dataAreaRight.width, dataAreaLeft.height);

        GUI.BeginGroup(rect);

        // The list is drawn only after a fetch has finished and returned at least one day;
        // otherwise the fallback message is drawn.
        if (commitmentDays.Count > 0 && !isWaitingForData)
        {
            totalHeight = 0.0f;
            const float kItemHeight = 1.0f/10.0f;
            // Rows are a tenth of the group height halved, so 5% each; the columns are an eighth
            // of the width.
            float itemHeight = rect.height * kItemHeight * 0.5f;
            const float kItemWidth = 1.0f/8.0f;
            float itemWidth = 0.0f;

            Rect itemRect = new Rect(itemWidth, totalHeight, rect.width, rect.height);

            GUI.Label(new Rect(itemWidth, totalHeight, rect.width * 0.5f, rect.height * 0.1f), "One Week Commitment: ", "SmallLabelLeftWhite");

            itemWidth += rect.width * 0.25f;

            // Floats print at full precision, e.g. 5 of 7 shows as "71.42857 %".
            GUI.Label(new Rect(itemWidth, totalHeight, rect.width * 0.5f, rect.height * 0.1f), complianceTable.oneWeekCompliance.ToString() + " %", "SmallLabelLeft");
            
            totalHeight += rect.height * 0.05f;
            itemWidth = 0.0f;
    
            GUI.Label(new Rect(itemWidth, totalHeight, rect.width * 0.5f, rect.height * 0.1f), "One Month Commitment: ", "SmallLabelLeftWhite");

            itemWidth += rect.width * 0.25f;

            GUI.Label(new Rect(itemWidth, totalHeight, rect.width * 0.5f, rect.height * 0.1f), complianceTable.oneMonthCompliance.ToString() + " %", "SmallLabelLeft");
            
            totalHeight += rect.height * 0.05f;
            itemWidth = 0.0f;
            
            GUI.Label(new Rect(itemWidth, totalHeight, rect.width * 0.5f, rect.height * 0.1f), "Overall Commitment: ", "SmallLabelLeftWhite");
            
            itemWidth += rect.width * 0.25f;

            GUI.Label(new Rect(itemWidth, totalHeight, rect.width * 0.5f, rect.height * 0.1f), complianceTable.overallCompliance.ToString() + " %", "SmallLabelLeft");
            
            totalHeight += rect.height * 0.05f;

            // The scroll view starts below the three summary rows plus a margin of 5% of the left
            // area height.
            float scrollStart = (float)(totalHeight + (dataAreaLeft.height*0.05f));

            itemWidth = 0.0f;
            totalHeight = 0.0f;

            scrollPosition = GUI.BeginScrollView(new Rect(0.0f, scrollStart, dataAreaLeft.width + dataAreaRight.width, dataAreaLeft.height -  scrollStart), scrollPosition, new Rect(0.0f, scrollStart, (dataAreaLeft.width + dataAreaRight.width)*0.9f, 1000), false, false);
            foreach(CommitmentInfo info in commitmentDays)
            {
                itemRect.Set(itemWidth, totalHeight, rect.width*0.125f, itemHeight);
                GUI.Box(itemRect, string.Empty, "MainButton");
                GUI.Label(itemRect, info.date.ToString("d"), "SmallLabelLeftWhite");
                
                itemWidth += rect.width * kItemWidth;
                GUI.Label(new Rect(itemWidth, totalHeight, itemRect.width * kItemWidth, itemHeight), info.act1Count, "SmallLabelLeftWhite");
                
                itemWidth += rect.width * kItemWidth;

                if(info.act1Rat != null)
                {
                    // act1Rat must parse as an int from 0 to 4; other text makes int.Parse throw
                    // and a larger number indexes past commitmentStrings.
                    GUI.Label(new Rect(itemWidth, totalHeight, itemRect.width * kItemWidth, itemHeight), commitmentStrings[int.Parse(info.act1Rat)], "SmallLabelLeftWhite");
                }

                if(info.act1Rat == null)
                {
                    GUI.Label(new Rect(itemWidth, totalHeight, itemRect.width * kItemWidth, itemHeight), "NULL", "SmallLabelLeftWhite");
                }
                
                itemWidth += rect.width * kItemWidth;

                GUI.Label(new Rect(itemWidth, totalHeight, rect.width * kItemWidth, itemHeight), info.act1ID, "SmallLabelLeftWhite");

                // The button reuses the date cell's rect. It finds the activity index from the id,
                // sets static fields that tell NewTodayActivity_Screen what to show, then switches
                // menus.
                if(GUI.Button(itemRect, new GUIContent(string.Empty, "Click to show this activity"), "MainButton"))
                {
                    int actIndex = NewTodayActivity_Screen.FindActivityIndex(info.act1ID);
                    
                    NewTodayActivity_Screen.debugActivityIndex = actIndex;
                    NewTodayActivity_Screen.forceRefreshActivity = true;
                    LoadMenu("NewTodaysActivityScreen");
                }
                
                totalHeight += itemHeight;
                itemWidth = 0.0f;
            }
            
            GUI.EndScrollView();
        }
        else
        {
            TextAnchor tmpAlignment = GUI.skin.label.alignment;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.color = Color.black;
            GUI.Label(new Rect(0.0f, 0.0f, rect.width, rect.height), "User has no commitment info");
            GUI.skin.label.alignment = tmpAlignment;
        }
        
        GUI.EndGroup();
        
        return totalHeight;
    }



    /// <summary>
    /// Simpler commitment view listing one row per day with its date and a tooltip button.
    /// </summary>
    private float DrawSelectedUserCommitmentCardOriginal()
    {
        float totalHeight = 0.0f;

        Rect rect = new Rect(dataAreaLeft.x, dataAreaLeft.y + dataAreaLeft.height * 0.125f, dataAreaLeft.width + dataAreaRight.width, dataAreaLeft.height);

        GUI.BeginGroup(rect);

        if (commitmentDays.Count > 0 && !isWaitingForData)
        {
            totalHeight = 0.0f;
            float itemHeight = rect.height * 0.05f;

            foreach (CommitmentInfo info in commitmentDays)
            {
                GUI.Button(new Rect(0.0f, totalHeight, rect.width, itemHeight), new GUIContent(string.Empty, "Commitment data for " + info.date.ToString("d")), "AdminTableRowButton");
                GUI.Label(new Rect(0.0f, totalHeight, rect.width, itemHeight), info.date.ToString("d"), "AdminLabel");

                totalHeight += itemHeight;
            }
        }
        else
        {
            TextAnchor tmpAlignment = GUI.skin.label.alignment;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(0.0f, 0.0f, rect.width, rect.height), "User has no commitment info");
            GUI.skin.label.alignment = tmpAlignment;
        }

        GUI.EndGroup();

        return totalHeight;
    }
	
	/// <summary>
	/// Parses MCP.insightHistory into insightData, then builds one CurrentInsightData per insight
	/// with its components sorted by score, and one History_Entry per insight for the insight card.
	/// A parse error or missing text leaves insightHistory empty, which the card shows as "no
	/// history".
	/// </summary>
	private void ExtractInsightDataFromJSON(){
		Debug.Log("ExtractInsightDataFromJSON()");
		if(MCP.insightHistory != null && MCP.insightHistory != string.Empty){
			try
			{
				insightData = JsonMapper.ToObject<InsightFeedback_Screen.InsightHistory>(MCP.insightHistory);
			}catch(System.Exception e){
				insightData = null;
				insightHistory = new InsightFeedback_Screen.History_Entry[0];
				Debug.Log("Exception trying JsonMapper.ToObject() "+e.ToString());
				return;
			}
			// Both arrays are sized from the parsed insight count and filled at the same index as
			// insightData.insightData.
			insightHistory = new InsightFeedback_Screen.History_Entry[insightData.insightData.Length];
			
			currentInsightData.currentInsightData = new InsightFeedback_Screen.CurrentInsightData[insightData.insightData.Length];
			
			for(int i = 0; i < insightData.insightData.Length; i++){
				currentInsightData.currentInsightData[i] = new InsightFeedback_Screen.CurrentInsightData();
				
				currentInsightData.currentInsightData[i].DateStamp = insightData.insightData[i].DateStamp;
				currentInsightData.currentInsightData[i].Insight_Number = insightData.insightData[i].Insight_Number;
				currentInsightData.currentInsightData[i].CourseName = insightData.insightData[i].CourseName;
				currentInsightData.currentInsightData[i].OpeningStatement = insightData.insightData[i].OpeningStatement;
				currentInsightData.currentInsightData[i].ZingTips1 = insightData.insightData[i].ZingTips1;
				currentInsightData.currentInsightData[i].ZingTips2 = insightData.insightData[i].ZingTips2;
				currentInsightData.currentInsightData[i].ComponentList = new List<InsightFeedback_Screen.InsightComponent>();
				// The component lists are parallel and indexed together, so ComponentScore,
				// ComponentDescription and InitialFeedback must be at least as long as
				// ComponentNames.
				for(int a = 0; a < insightData.insightData[i].ComponentNames.Count; ++a){
					insightData.insightData[i].ComponentDescription[a].Replace("/u00ao",string.Empty);
					insightData.insightData[i].ComponentDescription[a].Replace("\n",string.Empty);
					insightData.insightData[i].ComponentDescription[a].Replace("\br",string.Empty);
					// Each component adds its score times 6/12 times 20, i.e. times 10, to the
					// total; scores 4 and 3 give 40 + 30 = 70.
					currentInsightData.currentInsightData[i].ComponentTotalScore += (float)insightData.insightData[i].ComponentScore[a] * (6.0f / 12.0f) * 20.0f;
					InsightFeedback_Screen.InsightComponent temp = new InsightFeedback_Screen.InsightComponent();
					temp.ComponentNames = insightData.insightData[i].ComponentNames[a];
					temp.ComponentScore = insightData.insightData[i].ComponentScore[a];
					temp.ComponentDescription = insightData.insightData[i].ComponentDescription[a];
					temp.InitialFeedback = insightData.insightData[i].InitialFeedback[a];
					currentInsightData.currentInsightData[i].ComponentList.Add(temp);
				}
				// Comparing y to x sorts components by descending score, e.g. 2, 5, 3 becomes 5,
				// 3, 2.
				currentInsightData.currentInsightData[i].ComponentList.Sort(delegate(InsightFeedback_Screen.InsightComponent x, InsightFeedback_Screen.InsightComponent y) {return y.ComponentScore.CompareTo(x.ComponentScore);});
			}
			
			
			int nextInsightIndex = 0;
			
			foreach(InsightFeedback_Screen.InsightData d in insightData.insightData){
				insightHistory[nextInsightIndex] = new InsightFeedback_Screen.History_Entry();
				insightHistory[nextInsightIndex].completed = true;
				insightHistory[nextInsightIndex].date = d.DateStamp;
				insightHistory[nextInsightIndex].insightNumber = d.Insight_Number;
				// Insight number "0" is labelled as the first insight and any other number as a
				// later one; non-numeric text makes int.Parse throw.
				if(int.Parse(d.Insight_Number) == 0){
					insightHistory[nextInsightIndex].name = "First Insight";
				}else {
					insightHistory[nextInsightIndex].name = "Insight";
				}
				nextInsightIndex++;
			}
		}else{
            Debug.Log("ExtractInsightDataFromJSON() failed");
            insightHistory = new InsightFeedback_Screen.History_Entry[0];
            if(MCP.insightHistory == null)
            {
                Debug.Log("MCP.insightHistory is null ");
            }
            else if(MCP.insightHistory == string.Empty)
            {
                Debug.Log("MCP.insightHistory is empty");
            }
		    
		}
	}

    /// <summary>
    /// Step of the Insight tab: 0 starts the history fetch, 1 waits for it and parses, 2 draws.
    /// Setting it back to 0 forces a refetch.
    /// </summary>
    private int insightInfoState = 0;

    /// <summary>
    /// Draws nothing while MCP.isTransmitting is true. Otherwise each history row shows date, name,
    /// a Report button and a Recalc button; the x offset is added before each item, so the first
    /// item starts a fifth of the way across.
    /// </summary>
    private float DrawSelectedUserInsightCard()
    {
        float totalHeight = 0.0f;

        if (!MCP.isTransmitting)
        {
            Rect rect = new Rect(dataAreaLeft.x, dataAreaLeft.y + dataAreaLeft.height * 0.125f, dataAreaLeft.width + dataAreaRight.width, dataAreaLeft.height);

            GUI.BeginGroup(rect);

            totalHeight = 0.0f;
            float itemHeight = rect.height * 0.1f;
            float itemWidth = 0.0f;

            float tabsWidth = rect.width * 0.2f;

            if (insightHistory.Length > 0)
            {
                foreach (InsightFeedback_Screen.History_Entry entry in insightHistory)
                {

                    GUI.Label(new Rect(itemWidth += tabsWidth, totalHeight, tabsWidth, itemHeight), entry.date.ToString(), "AdminLabel");
                    GUI.Label(new Rect(itemWidth += tabsWidth, totalHeight, tabsWidth, itemHeight), entry.name, "AdminLabel");
                    if (GUI.Button(new Rect(itemWidth += tabsWidth, totalHeight, tabsWidth, itemHeight), new GUIContent("Report", "Show the report for this insight"), "AdminBlueTab"))
                    {
                        Debug.Log("Showing Insight Report");
                        // The report screen is chosen from MCP.isJunior, a value held by MCP, not
                        // from the selected client's record.
                        LoadMenu(MCP.isJunior == true ? "InsightFeedbackReport_ScreenJr" : "InsightFeedbackReport_Screen");
                    }
                    if (GUI.Button(new Rect(itemWidth += tabsWidth, totalHeight, tabsWidth, itemHeight), new GUIContent("Recalc", "Recalculate this Insight Report"), "AdminRedTab"))
                    {
                        // The recalc coroutine sets isWaitingForData before it yields, so DoGUI
                        // shows the loading label until recalculation ends; only then does step 0
                        // of the insight sub-machine run and refetch the history.
                        insightInfoState = 0;
                        StartCoroutine(RecalcSingleUserCoRoutine(serverUserInfo.userInfo.guid, int.Parse(entry.insightNumber), serverUserInfo.userInfo.courseName));
                    }
                    totalHeight += itemHeight;
                    itemWidth = 0.0f;
                }
            }
            else
            {
                itemWidth = totalHeight = 0.0f;
                TextAnchor tmpAlignment = GUI.skin.label.alignment;
                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(itemWidth, totalHeight, rect.width, rect.height), "User has no Insight History", "MainLabelCenter");
                GUI.skin.label.alignment = tmpAlignment;
            }


            GUI.EndGroup();
        }

        return totalHeight;
    }

    /// <summary>
    /// Fetches the log for one client and refills the given list in place, naming each entry's
    /// admin from all_users, and then sizes the log scroll view. The waiting flag is cleared on
    /// both the error and success paths.
    /// </summary>
    public IEnumerator GetUserLogMessages(string guid, List<LogEntry> logList)
    {
        Debug.Log("Attempting to get log messages for userid: " + guid);

        isWaitingForData = true;

        // The guid is put into the URL without escaping, and the hash covers that same guid plus
        // MCP.secretKey.
        string url = getUserLogInfoURL + guid + "&hash=" + MCP.Md5Sum(guid + MCP.secretKey);
        Debug.Log(getUserLogInfoURL + guid);

        WWW hs_get = new WWW(url);
        yield return hs_get;

        if (hs_get.error != null)
        {
            Debug.Log("There was a problem retrieving the log entries for user id: " + guid);
        }
        else
        {
            Debug.Log("Successfully got log entries for user id: " + guid);

            List<LogEntry> data = new List<LogEntry>();

            data = JsonMapper.ToObject<List<LogEntry>>(hs_get.text);
            logList.Clear();
            foreach (LogEntry entry in data)
            {
                logList.Add(entry);
                // For each entry all_users is scanned until a user's guid equals the entry's
                // sguid, so the work grows with entries times users.
                if (all_users != null && all_users.Count > 0)
                {
                    foreach (ClientUserInfo user in all_users)
                    {
                        if (user.guid == entry.sguid)
                        {
                            entry.adminName = user.firstname + " " + user.lastname;
                            break;
                        }
                    }
                }
            }

            clientLogScrollHeight = logList.Count * (dataAreaRight.height * 0.1f);

            if (clientLogScrollHeight < dataAreaRight.height)
            {
                clientLogScrollHeight = dataAreaRight.height;
            }
        }
        isWaitingForData = false;
    }


    /// <summary>
    /// Draws sortable Date, Admin and Entry headers above a scroll view of clientLog rows, or a
    /// message when the log is empty; a null clientLog draws nothing and returns 0.
    /// </summary>
    private float DrawSelectedUserLogCard()
    {
        float totalHeight = 0.0f;
        float clientListHeader = screenSize.height * 0.05f;
        Rect clientListHeaderRect = new Rect(dataAreaLeft.x, dataAreaLeft.y, dataAreaLeft.width + dataAreaRight.width, clientListHeader);
        Rect rect = new Rect(dataAreaLeft.x, dataAreaLeft.y + dataAreaLeft.height * 0.125f, dataAreaLeft.width + dataAreaRight.width, dataAreaLeft.height);

        float itemHeight = rect.height * 0.05f;

        if (clientLog != null)
        {
            if (clientLog.Count > 0)
            {
                GUI.BeginGroup(clientListHeaderRect);
                totalHeight = 0.0f;
                // clientListHeaderRect.x is 0 here because dataAreaLeft starts at contentArea.x,
                // which is 0, so the headers line up with the row labels below.
                if (GUI.Button(new Rect(clientListHeaderRect.x, 0, clientListHeaderRect.width * 0.175f, clientListHeaderRect.height), new GUIContent("Date", "The date of the action"), "AdminHeader"))
                {
                    LogEntry_CompareDate compare = new LogEntry_CompareDate();
                    clientLog.Sort(compare);
                }
                totalHeight += clientListHeaderRect.width * 0.175f;
                if (GUI.Button(new Rect(clientListHeaderRect.x + totalHeight, 0, clientListHeaderRect.width * 0.175f, clientListHeaderRect.height), new GUIContent("Admin", "The name of the admin that created the entry"), "AdminHeader"))
                {
                    LogEntry_CompareAdmin compare = new LogEntry_CompareAdmin();
                    clientLog.Sort(compare);
                }
                totalHeight += clientListHeaderRect.width * 0.175f;
                if (GUI.Button(new Rect(clientListHeaderRect.x + totalHeight, 0, clientListHeaderRect.width * 0.65f, clientListHeaderRect.height), new GUIContent("Entry", "The log data"), "AdminHeader"))
                {
                    LogEntry_CompareEntry compare = new LogEntry_CompareEntry();
                    clientLog.Sort(compare);
                }

                GUI.EndGroup();
                totalHeight = 0.0f;
                scrollPosition = GUI.BeginScrollView(rect, scrollPosition, new Rect(0.0f, 0.0f, rect.width * 0.93f, clientLogScrollHeight), false, false);

                foreach (LogEntry entry in clientLog)
                {
                    GUI.Button(new Rect(0.0f, totalHeight, rect.width, itemHeight), new GUIContent(string.Empty, "Log created by '" + entry.adminName + "' at " + entry.date.ToString()), "AdminTableRowButton");
                    GUI.Label(new Rect(0.0f, totalHeight, rect.width * 0.175f, itemHeight), entry.date.ToString(), "AdminLabel");
                    GUI.Label(new Rect(clientListHeaderRect.width * 0.175f, totalHeight, rect.width * 0.175f, itemHeight), entry.adminName, "AdminLabel");
                    GUI.Label(new Rect(clientListHeaderRect.width * 0.35f, totalHeight, rect.width * 0.65f, itemHeight), entry.logData, "AdminLabel");

                    totalHeight += itemHeight;
                }
                GUI.EndScrollView();
            }
            else
            {
                GUI.BeginGroup(rect);
                TextAnchor tmpAlignment = GUI.skin.label.alignment;
                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(0.0f, 0.0f, rect.width, rect.height), "User has no log info", "MainLabelCenter");
                GUI.skin.label.alignment = tmpAlignment;
                GUI.EndGroup();
            }
        }

        return totalHeight;
    }

    /// <summary>
    /// Fetches the full record for one client, stores it in serverUserInfo, copies it into the edit
    /// copy and then starts the log fetch for the same guid. The log coroutine sets the waiting
    /// flag before its first yield, and this method clears it right after, so the account card can
    /// appear while the log is still loading.
    /// </summary>
    public IEnumerator GetSelectedUserInfo(string guid)
    {
        Debug.Log("Getting client account info");
        isWaitingForData = true;

        string url = getUserAccountInfoURL + guid + "&hash=" + MCP.Md5Sum(guid + MCP.secretKey);
        Debug.Log(getUserAccountInfoURL + guid);

        WWW hs_get = new WWW(url);
        yield return hs_get;

        if (hs_get.error != null)
        {
            Debug.Log("There was a problem retrieving the client ('" + guid + "') account information");
        }
        else
        {
            Debug.Log("Successfully got account information for client '" + guid + "': ");
            Debug.Log(hs_get.text);

            // This check only logs; the next line replaces serverUserInfo in either case.
            if (serverUserInfo == null)
            {
                Debug.Log("serverUserInfo is null");
            }

            serverUserInfo = JsonMapper.ToObject<ServerUserInfo>(hs_get.text);
            currentUserEdit.Set(ref serverUserInfo);

            StartCoroutine(GetUserLogMessages(currentUserEdit.guid, clientLog));
        }

        isWaitingForData = false;
    }

    /// <summary>
    /// Posts every edited field with a hash of the client's guid. On success it refetches the
    /// record, which reloads the edit copy from the server and keeps the loading label up until
    /// that fetch ends; on error it only clears the waiting flag.
    /// </summary>
    public IEnumerator SetSelectedUserInfo()
    {
        Debug.Log("Setting selected user info");
        isWaitingForData = true;

        string url = setUserAccountInfoURL;

        WWWForm form = new WWWForm();
        // Adding binary data makes WWWForm send the body as multipart form data instead of
        // URL-encoded fields.
        form.AddBinaryData("binary", new byte[1]);

        // The admin id is the logged-in user's guid, or a fixed guid string when no user is logged
        // in.
        if (MCP.userInfo != null)
        {
            form.AddField("adminid", MCP.userInfo.guid);
        }
        else
        {
            form.AddField("adminid", "910541f0-30d1-47eb-f754-21789c1688dd");
        }
        form.AddField("hash", MCP.Md5Sum(currentUserEdit.guid + MCP.secretKey));
        form.AddField("firstName", currentUserEdit.firstname);
        form.AddField("lastName", currentUserEdit.lastname);
        form.AddField("userName", currentUserEdit.username);
        form.AddField("dob", currentUserEdit.dob);
        form.AddField("email", currentUserEdit.email);
        form.AddField("phone", currentUserEdit.phone);
        form.AddField("courseType", currentUserEdit.coursetype);
        // Dates go out as zero-padded 24-hour text with no time zone, taken from the edit copy as
        // the picker left them.
        form.AddField("startDate", currentUserEdit.startdate.ToString("yyyy-MM-dd HH:mm:ss"));
        form.AddField("currentZingDay", currentUserEdit.currentzingday);
        form.AddField("currentZingStreak", currentUserEdit.currentzingstreak);
        form.AddField("accountType", currentUserEdit.accounttype);
        form.AddField("guid", currentUserEdit.guid);
        form.AddField("sguid", currentUserEdit.sguid);
        form.AddField("zingBits", currentUserEdit.zingbits);
        form.AddField("zingGold", currentUserEdit.zinggold);
        form.AddField("lastLogin", currentUserEdit.lastlogin.ToString("yyyy-MM-dd HH:mm:ss"));
        form.AddField("lastExerciseDay", currentUserEdit.lastexerciseday.ToString("yyyy-MM-dd HH:mm:ss"));
        form.AddField("todaysExerciseCount", currentUserEdit.todaysexercisecount);
        form.AddField("currentInsightNumber", currentUserEdit.currentinsightnumber);
        form.AddField("charisma", currentUserEdit.charisma);
        form.AddField("loyalty", currentUserEdit.loyalty);
        form.AddField("fellowship", currentUserEdit.fellowship);
        form.AddField("health", currentUserEdit.health);
        form.AddField("experience", currentUserEdit.experience);
        form.AddField("themeIndex", currentUserEdit.themeindex);

        form.AddField("courseCompletion", currentUserEdit.coursecompletion);
        form.AddField("firstNameParent", currentUserEdit.firstNameParent);
        form.AddField("lastNameParent", currentUserEdit.lastNameParent);
        form.AddField("themeIndex", currentUserEdit.themeindex);

        // bool.ToString yields "True" or "False", which is a different form from the "1" and "0"
        // text the server sends when reading these flags.
        form.AddField("isHelpEnabled", currentUserEdit.ishelpenabled.ToString());
        form.AddField("isFirstLaunch", currentUserEdit.isfirstlaunch.ToString());
        form.AddField("isVerified", currentUserEdit.isverified.ToString());
        form.AddField("isEnabled", currentUserEdit.isenabled.ToString());
        form.AddField("isEulaAgreed", currentUserEdit.iseulaagreed.ToString());
        form.AddField("isJunior", currentUserEdit.isjunior.ToString());
        form.AddField("isMentor", currentUserEdit.ismentor.ToString());
        form.AddField("isDisclaimerAgreed", currentUserEdit.isdisclaimeragreed.ToString());
        form.AddField("disclaimerDate", currentUserEdit.disclaimerDate.ToString("yyyy-MM-dd HH:mm:ss"));

        form.AddField("isTrial", currentUserEdit.istrial.ToString());

        WWW hs_get = new WWW(url, form);
        yield return hs_get;

        if (hs_get.error != null)
        {
            Debug.Log("SetSelectedUserInfo(): ERROR: " + hs_get.error);
            isWaitingForData = false;
        }
        else
        {
            Debug.Log("SetSelectedUserInfo(): Success: " + hs_get.text);
            StartCoroutine(GetSelectedUserInfo(currentUserEdit.guid));
        }
    }

    /// <summary>
    /// Left column: Generate clears the shown codes and requests new ones. Right area: a form of
    /// 10%-high rows for name, email, discount, dates and quantity, with the returned codes listed
    /// down a column starting 60% across.
    /// </summary>
    private void DrawVoucherCodesScreen()
    {
        GUI.BeginGroup(dataAreaLeft);
        if (GUI.Button(new Rect(dataAreaLeft.width * 0.05f, 0.0f, dataAreaLeft.width * 0.9f, dataAreaLeft.height * 0.1f), new GUIContent("Generate", "Creates voucher codes from the values specified"), "MainButton"))
        {
            vouchers.Clear();
            StartCoroutine(GetVoucherCodes());
        }
        GUI.EndGroup();

        GUI.BeginGroup(dataAreaRight);

        float totalHeight = 0.0f;
        float totalWidth = 0.0f;
        float itemWidth = dataAreaRight.width * 0.1f;
        float itemHeight = dataAreaRight.height * 0.1f;

        GUI.Label(new Rect(totalWidth, totalHeight, itemWidth, itemHeight), "First Name", "SmallLabelLeft");
        // The running width is advanced inside the argument, so captions sit at x 0 and each
        // editor at 20% of the right area with 40% width.
        voucherFirstName = GUI.TextField(new Rect(totalWidth += itemWidth * 2.0f, totalHeight, itemWidth * 4.0f, itemHeight), voucherFirstName, "MainInput");

        totalWidth = 0.0f;
        totalHeight += itemHeight;
        GUI.Label(new Rect(totalWidth, totalHeight, itemWidth, itemHeight), "Last Name", "SmallLabelLeft");
        voucherLastName = GUI.TextField(new Rect(totalWidth += itemWidth * 2.0f, totalHeight, itemWidth * 4.0f, itemHeight), voucherLastName, "MainInput");

        totalWidth = 0.0f;
        totalHeight += itemHeight;
        GUI.Label(new Rect(totalWidth, totalHeight, itemWidth, itemHeight), "Email", "SmallLabelLeft");
        voucherEmail = GUI.TextField(new Rect(totalWidth += itemWidth * 2.0f, totalHeight, itemWidth * 4.0f, itemHeight), voucherEmail, "MainInput");

        totalWidth = 0.0f;
        totalHeight += itemHeight;
        GUI.Label(new Rect(totalWidth, totalHeight, itemWidth, itemHeight), "Discount Type", "SmallLabelLeft");
        if (DoRepeatButton(new Rect(totalWidth += itemWidth * 2.0f, totalHeight, itemWidth, itemHeight), "-", "SmallLabelCenterWhite"))
        {
            // Stepping below 0 wraps to the last discount; stepping past the end wraps to 0.
            if ((--voucherBehavior) < 0)
            {
                voucherBehavior = voucherDiscounts.Length - 1;
            }
        }
        if (DoRepeatButton(new Rect(totalWidth += itemWidth, totalHeight, itemWidth, itemHeight), "+", "SmallLabelCenterWhite"))
        {
            if ((++voucherBehavior) >= voucherDiscounts.Length)
            {
                voucherBehavior = 0;
            }
        }
        GUI.Label(new Rect(totalWidth += itemWidth * 2.0f, totalHeight, itemWidth, itemHeight), new GUIContent(voucherDiscounts[voucherBehavior], "The voucher discount type"), "SmallLabelCenterWhite");

        totalWidth = 0.0f;
        totalHeight += itemHeight;
        GUI.Label(new Rect(totalWidth, totalHeight, itemWidth, itemHeight), "Start Date", "SmallLabelLeft");
        voucherStartDate = GetDateTime(new Rect(totalWidth += itemWidth * 2.0f, totalHeight, itemWidth * 4.0f, itemHeight), voucherStartDate);

        totalWidth = 0.0f;
        totalHeight += itemHeight * 1.5f;
        GUI.Label(new Rect(totalWidth, totalHeight, itemWidth, itemHeight), "End Date", "SmallLabelLeft");
        voucherEndDate = GetDateTime(new Rect(totalWidth += itemWidth * 2.0f, totalHeight, itemWidth * 4.0f, itemHeight), voucherEndDate);

        totalWidth = 0.0f;
        totalHeight += itemHeight * 1.5f;
        GUI.Label(new Rect(totalWidth, totalHeight, itemWidth, itemHeight), "Quantity", "SmallLabelLeft");
        if (DoRepeatButton(new Rect(totalWidth += itemWidth * 2.0f, totalHeight, itemWidth, itemHeight), "-", "SmallLabelCenterWhite"))
        {
            // The quantity is held between 1 and 100 by these buttons.
            if ((--voucherQuantity) < 1)
            {
                voucherQuantity = 1;
            }
        }
        if (DoRepeatButton(new Rect(totalWidth += itemWidth, totalHeight, itemWidth, itemHeight), "+", "SmallLabelCenterWhite"))
        {
            if ((++voucherQuantity) >= 100)
            {
                voucherQuantity = 100;
            }
        }

        GUI.Label(new Rect(totalWidth += itemWidth, totalHeight, itemWidth, itemHeight), new GUIContent(voucherQuantity.ToString(), "The voucher quantity"), "SmallLabelCenterWhite");

        totalWidth = dataAreaRight.width * 0.6f;
        totalHeight = 0.0f;
        if (vouchers != null && vouchers.Count > 0)
        {
            foreach (SQLVoucher v in vouchers)
            {
                GUI.Label(new Rect(totalWidth, totalHeight, dataAreaRight.width * 0.4f, itemHeight), v.couponCode, "SmallLabelCenterWhite");
                totalHeight += itemHeight;
            }
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// Lists searched_users, which the Mentor Management tab filled with users whose sguid equals
    /// the logged-in user's guid, using the same right-aligned columns as the birthday list.
    /// Clicking a row opens that client's profile.
    /// </summary>
    private void DrawMentorManagementScreen()
    {
        float totalHeight = 0.0f;

        float height = textStyle.CalcHeight(new GUIContent("AWXHT"), dataAreaRight.width * 0.87f);

        scrollHeight = height * searched_users.Count;

        scrollPosition = GUI.BeginScrollView(dataAreaRight, scrollPosition, new Rect(0.0f, 0.0f, dataAreaRight.width * 0.93f, scrollHeight), false, false);
        if (searched_users != null)
        {

            int index = 0;

            foreach (ClientUserInfo info in searched_users)
            {
                index++;

                if (GUI.Button(new Rect(0.0f, totalHeight, dataAreaRight.width, textStyle.CalcHeight(new GUIContent(info.firstname), dataAreaRight.width)), new GUIContent(string.Empty, "Show information for '" + info.firstname + " " + info.lastname + "' ( Mentor: '" + info.mentorName + "' DOB: " + info.dob.ToString("d") + " )"), "AdminTableRowButton"))
                {
                    selectedUserInfo = info;
                    StartCoroutine(GetSelectedUserInfo(info.guid));
                    internalState = InternalState.UserProfileScreen;
                    userProfileState = UserProfileState.AccountInfo;
                    scrollPosition = Vector3.zero;
                }
                GUI.Label(new Rect(dataAreaRight.width * 0.05f - textStyle.CalcSize(new GUIContent(info.firstname + " " + info.lastname)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.35f)), info.firstname + " " + info.lastname, textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.325f - textStyle.CalcSize(new GUIContent(info.username)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.username, textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.55f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.courseName, textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.55f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.mentorName, textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.75f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.ageAtNextBirthday.ToString(), textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.85f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.dob.ToString("d"), textStyle);
                GUI.Label(new Rect(dataAreaRight.width * 0.95f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, dataAreaRight.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), dataAreaRight.width * 0.87f)), info.daysTillNextBirthday.ToString(), textStyle);

                totalHeight += height;
            }
        }

        GUI.EndScrollView();
    }

    [SerializeField]
    private FlagsAlertsState flagsAlertsState;

    /// <summary>
    /// Draws four quarter-width tabs; the pressed tab is stored in flagsAlertsState and gets the
    /// magenta style.
    /// </summary>
    private void DrawFlagsAlertsScreen()
    {
        GUI.BeginGroup(subScreenButtonsArea);

        if(GUI.Button(new Rect(subScreenButtonsArea.width * 0.25f*0.0f, 0.0f, subScreenButtonsArea.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Inactive Clients", "View clients who have not updated activities for 4 days or more"), flagsAlertsState == FlagsAlertsState.InactiveClients ? "TabLeftMagenta" : "TabLeftMain"))
        {
            flagsAlertsState = FlagsAlertsState.InactiveClients;
        }
        if (GUI.Button(new Rect(subScreenButtonsArea.width * 0.25f * 1.0f, 0.0f, subScreenButtonsArea.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Insights Completed", "A log of all Insights assessments that have been completed by a client"), flagsAlertsState == FlagsAlertsState.InsightCompleted ? "TabCenterMagenta" : "TabCenterMain"))
        {
            flagsAlertsState = FlagsAlertsState.InsightCompleted;
        }
        if (GUI.Button(new Rect(subScreenButtonsArea.width * 0.25f * 2.0f, 0.0f, subScreenButtonsArea.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Clients Birthdays", "Shows when a client has a birthday coming up"), flagsAlertsState == FlagsAlertsState.Birthdays ? "TabCenterMagenta" : "TabCenterMain"))
        {
            flagsAlertsState = FlagsAlertsState.Birthdays;

        }
        if (GUI.Button(new Rect(subScreenButtonsArea.width * 0.25f * 3.0f, 0.0f, subScreenButtonsArea.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Compliance Table", "Number of days a client has been on the course & percentage of activities completed"), flagsAlertsState == FlagsAlertsState.Compliance ? "TabRightMagenta" : "TabRightMain"))
        {
            flagsAlertsState = FlagsAlertsState.Compliance;

        }

        GUI.EndGroup();
    }





    /// <summary>
    /// Reads the Enter key, rebuilds the layout when needed, draws the backdrop, and either shows
    /// the loading label or draws the top tabs and the active screen, then the left and right panel
    /// blocks, the recalc overlay and the tooltip bar.
    /// </summary>
    public override void DoGUI()
    {
        // Reset on each call so an Enter press counts only for the GUI call that handles its
        // KeyDown event.
        enterKeyPressed = false;
        if (Event.current.type == EventType.KeyDown)
        {
            if (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter)
            {
                enterKeyPressed = true;
            }
        }

        // The layout is rebuilt on first use, when GUIInitialized is false, or when the screen
        // width changes; only the width is compared, so a height-only change keeps the old rects.
        if (screenSize.width == 0 || Screen.width != screenSize.width || !GUIInitialized)
        {
            screenSize = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
            leftPanelRect = new Rect(screenSize.width * 0.12f, screenSize.height * 0.225f, screenSize.width * 0.175f, screenSize.height * 0.75f);
            rightPanelRect = new Rect(screenSize.width * 0.30f, screenSize.height * 0.175f, screenSize.width * 0.6f, screenSize.height * 0.75f);

            // Layout fractions of the screen: tabs at 7.5% height and 5% tall, content from 12.5%,
            // sub-tabs 5% tall at 12.5%, and data columns from 17.5% down, 80% tall, split 20% and
            // 80% across.
            navButtonArea = new Rect(screenSize.width * 0.0f, screenSize.height * 0.075f, screenSize.width, screenSize.height * 0.05f);
            contentArea = new Rect(screenSize.width * 0.0f, screenSize.height * 0.125f, screenSize.width, screenSize.height * 0.9f);
            subScreenButtonsArea = new Rect(screenSize.width * 0.0f, contentArea.y, screenSize.width, screenSize.height * 0.05f);
            dataAreaLeft = new Rect(contentArea.x, screenSize.height * 0.175f, screenSize.width * 0.2f, screenSize.height * 0.8f);
            dataAreaRight = new Rect(screenSize.width * 0.2f, screenSize.height * 0.175f, screenSize.width * 0.8f, screenSize.height * 0.8f);



            teamButtonsWidth = leftPanelRect.width * 0.95f;
            bottomPanelSpacer = rightPanelRect.height * 0.09f;

            // GUI.skin can only be read inside a GUI call, which is why styles are fetched here
            // rather than in Start.
            textStyle_Head = GUI.skin.GetStyle("MainLabelLeft");
            textStyle = GUI.skin.GetStyle("SmallLabelLeftWhite");
            textStyle.alignment = TextAnchor.MiddleLeft;
            textStyle.clipping = TextClipping.Clip;

            GUIInitialized = true;

            // Every custom skin style whose name contains "Admin" gets font size 16; this changes
            // the shared skin, not a copy.
            for(int i = 0;i < GUI.skin.customStyles.Length;i++)
            {
                if(GUI.skin.customStyles[i].name.Contains("Admin"))
                {
                    GUI.skin.customStyles[i].fontSize = 16;
                }
            }

            Debug.Log("Admin GUI Initialized");
        }

        Color backColor = GUI.color;

        // A half-transparent white box behind the content area, from 10% of the screen height
        // down.
        GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        GUI.Box(new Rect(0.0f, Screen.height * 0.1f, Screen.width, Screen.height), string.Empty);

        GUI.color = backColor;
        // While data is loading only the label is drawn and DoGUI returns, so tabs and buttons
        // cannot be clicked until the fetch ends.
        if (isWaitingForData || !GUIInitialized)
        {
            GUI.color = Color.white;
            TextAnchor tmpAlignment = GUI.skin.label.alignment;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Fetching Data...", "MainLabelCenter");
            GUI.skin.label.alignment = tmpAlignment;
            return;
        }

        DoSideGizmo(true);

        GUI.BeginGroup(navButtonArea);

        // The Client List tab stays highlighted on both the list and the profile screen, since the
        // profile is reached from the list.
        if (GUI.Button(new Rect(navButtonArea.width * 0.25f*0.0f, navButtonArea.height * 0.1f, navButtonArea.width * 0.25f, navButtonArea.height), new GUIContent("Client List", "Select the client that you would like to manage"), internalState == InternalState.ClientDataScreen || internalState == InternalState.UserProfileScreen ? "TabLeftMagenta" : "TabLeftMain"))
        {
            internalState = InternalState.ClientDataScreen;
        }
        if (GUI.Button(new Rect(navButtonArea.width * 0.25f * 1.0f, navButtonArea.height * 0.1f, navButtonArea.width * 0.25f, navButtonArea.height),  new GUIContent("Voucher Codes", "Generate voucher codes"), internalState == InternalState.Vouchers ? "TabCenterMagenta" : "TabCenterMain"))
        {
            internalState = InternalState.Vouchers;

            // Opening the Vouchers tab resets quantity, discount, dates and the shown codes; the
            // name and email fields keep what was typed.
            voucherQuantity = 1;
            voucherBehavior = 0;
            voucherStartDate = System.DateTime.Now;
            voucherEndDate = voucherStartDate.AddDays(1);

            vouchers.Clear();
        }
        if (GUI.Button(new Rect(navButtonArea.width * 0.25f * 2.0f, navButtonArea.height * 0.1f, navButtonArea.width * 0.25f, navButtonArea.height), new GUIContent("Mentor Management", "Manage Mentors"), internalState == InternalState.MentorsManagement ? "TabCenterMagenta" : "TabcenterMain"))
        {
            internalState = InternalState.MentorsManagement;

            // Without a logged-in user a fixed guid is used as the sguid filter, the same one the
            // voucher and save requests fall back to.
            string sguid = "910541f0-30d1-47eb-f754-21789c1688dd";

            if (MCP.userInfo != null)
            {
                sguid = MCP.userInfo.guid;
            }

            searched_users.Clear();
            foreach (ClientUserInfo info in all_users)
            {
                if (info.sguid == sguid)
                {
                    Debug.Log("Adding user: " + info.guid);
                    searched_users.Add(info);

                    // Recomputed after each match, so the value left after the loop matches the
                    // final filtered list.
                    scrollHeight = GetScrollHeight(ref searched_users);
                }
            }
        }
        if (GUI.Button(new Rect(navButtonArea.width * 0.25f * 3.0f, navButtonArea.height * 0.1f, navButtonArea.width * 0.25f, navButtonArea.height), new GUIContent("Flags / Alerts", "View flags and alerts"), internalState == InternalState.FlagsAndAlerts ? "TabRightMagenta" : "TabRightMain"))
        {
            internalState = InternalState.FlagsAndAlerts;
        }
        GUI.EndGroup();

        // States not listed here draw nothing in this switch; the legacy states are drawn by the
        // right-panel and left-panel blocks that follow.
        switch (internalState)
        {
            case InternalState.ClientDataScreen:
                DrawClientList();
                break;
            case InternalState.Vouchers:
                DrawVoucherCodesScreen();
                break;
            case InternalState.MentorsManagement:
                DrawMentorManagementScreen();
                break;
            case InternalState.FlagsAndAlerts:
                DrawFlagsAlertsScreen();
                break;
            case InternalState.UserProfileScreen:
                GUI.BeginGroup(subScreenButtonsArea);
                if (GUI.Button(new Rect(subScreenButtonsArea.width * 0.25f * 0.0f, 0.0f, subScreenButtonsArea.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Account", "Contains all personal and account information for the client user"),userProfileState == UserProfileState.AccountInfo ? "TabLeftMagenta": "TabLeftMain"))
                {
                    userProfileState = UserProfileState.AccountInfo;
                    scrollPosition = Vector3.zero;
                }
                if (GUI.Button(new Rect(subScreenButtonsArea.width * 0.25f * 1.0f, 0.0f, subScreenButtonsArea.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Commitment", "Contains all info regarding the clients commitment to the course"), userProfileState == UserProfileState.CommitmentInfo ? "TabCenterMagenta" : "TabCenterMain"))
                {
                    userProfileState = UserProfileState.CommitmentInfo;
                    // Pressing the tab requests ten days of commitment data for the selected
                    // client; the card shows the loading label until it arrives.
                    StartCoroutine(GetCommitmentData(selectedUserInfo.guid, 10));
                }
                if (GUI.Button(new Rect(subScreenButtonsArea.width * 0.25f * 2.0f, 0.0f, subScreenButtonsArea.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Insight", "Contains all info and functionality to manage Insight reports"), userProfileState == UserProfileState.InsightInfo ? "TabCenterMagenta" : "TabCenterMain"))
                {
                    userProfileState = UserProfileState.InsightInfo;
                    // Resetting to 0 makes the insight sub-machine fetch the history again when
                    // the tab opens.
                    insightInfoState = 0;
                }
                if (GUI.Button(new Rect(subScreenButtonsArea.width * 0.25f * 3.0f, 0.0f, subScreenButtonsArea.width * 0.25f, subScreenButtonsArea.height), new GUIContent("Log", "A log of activity applied to an individual clients account"), userProfileState == UserProfileState.LogInfo ? "TabRightMagenta" : "TabRightMain"))
                {
                    userProfileState = UserProfileState.LogInfo;
                }
                GUI.EndGroup();
                switch (userProfileState)
                {
                    case UserProfileState.AccountInfo:
                        DrawSelectedUserAccountCard();
                        break;
                    case UserProfileState.CommitmentInfo:
                        DrawSelectedUserCommitmentCard();
                        break;
                    case UserProfileState.InsightInfo:
                        // Step 0 starts MCP.GetInsightHistory once the fetched record has a guid;
                        // step 1 waits for MCP.isTransmitting to be false and parses; step 2
                        // draws. Step 1 relies on MCP.isTransmitting being true while that fetch
                        // runs.
                        switch (insightInfoState)
                        {
                            case 0:
                                // This reads serverUserInfo.userInfo, so the profile's account
                                // fetch must have produced a record before this tab is opened.
                                if (serverUserInfo.userInfo.guid != null)
                                {
                                    Debug.Log("Calling GetInsightHistory( " + serverUserInfo.userInfo.guid + " )");

                                    StartCoroutine(MCP.GetInsightHistory(serverUserInfo.userInfo.guid));
                                    insightInfoState++;
                                }
                                break;
                            case 1:
                                if (!MCP.isTransmitting)
                                {
                                    ExtractInsightDataFromJSON();
                                    insightInfoState++;
                                }
                                break;
                            case 2:
                                DrawSelectedUserInsightCard();
                                break;
                        }
                        break;
                    case UserProfileState.LogInfo:
                        DrawSelectedUserLogCard();
                        break;
                }
                break;
        }

        // Right-panel block for the older Search, Errors, UserInsights, Notification and Password
        // states.
        GUI.BeginGroup(rightPanelRect);

        float totalHeight = 0.0f;

		if(internalState == InternalState.Search){
			GUI.Label(new Rect(0.0f, 0.0f, rightPanelRect.width * 0.075f, Screen.height*0.1f), "ID", "SmallLabelLeft");
			GUI.Label(new Rect(rightPanelRect.width * 0.075f, 0.0f, rightPanelRect.width * 0.25f, Screen.height * 0.1f), "Name", "SmallLabelLeft");
			GUI.Label(new Rect(rightPanelRect.width * 0.325f, 0.0f, rightPanelRect.width * 0.275f, Screen.height * 0.1f), "Username", "SmallLabelLeft");
			GUI.Label(new Rect(rightPanelRect.width * 0.6f, 0.0f, rightPanelRect.width * 0.3f, Screen.height * 0.1f), "Coursename", "SmallLabelLeft");

			scrollPosition = GUI.BeginScrollView(new Rect(0.0f,Screen.height*0.1f,rightPanelRect.width,rightPanelRect.height*0.9f),scrollPosition,new Rect(0.0f,0.0f,rightPanelRect.width*0.93f,scrollHeight),false, true);
		
		    // The Search state lists all_users directly rather than the filtered searched_users.
		    if (all_users.Count == 0)
            {
                GUI.Box(new Rect(0.0f, totalHeight, rightPanelRect.width * 0.9f, rightPanelRect.height * 0.1f), "No results found.", "SmallLabelLeftWhite");
            }
            else
            {
                int index = 0;
				foreach(ClientUserInfo info in all_users)
	 			{
                    index++;
                    if (GUI.Button(new Rect(0.0f, totalHeight, rightPanelRect.width, textStyle_Head.CalcHeight(new GUIContent(info.firstname), (rightPanelRect.width))), string.Empty, "SelectedButton"))
                    {
                        selectedUserInfo = info;
                    }
                    GUI.Label(new Rect(rightPanelRect.width * 0.05f - textStyle.CalcSize(new GUIContent(index + ")")).x, totalHeight, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), rightPanelRect.width * 0.87f)), index + ") ", textStyle);
                    GUI.Label(new Rect(rightPanelRect.width * 0.325f - textStyle.CalcSize(new GUIContent(info.firstname + " " + info.lastname)).x, totalHeight, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), rightPanelRect.width * 0.35f)), info.firstname + " " + info.lastname, textStyle);
                    GUI.Label(new Rect(rightPanelRect.width * 0.55f - textStyle.CalcSize(new GUIContent(info.username)).x, totalHeight, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), rightPanelRect.width * 0.87f)), info.username, textStyle);
                    GUI.Label(new Rect(rightPanelRect.width * 0.85f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), rightPanelRect.width * 0.87f)), info.courseName, textStyle);
					totalHeight += textStyle_Head.CalcHeight(new GUIContent(info.firstname), (rightPanelRect.width*0.87f));
				}
            }
			GUI.EndScrollView();
		}
		// Lists the users gathered in error_entries by recalculation; the Errors state is entered
		// automatically when a batch ends with errors.
		if(internalState == InternalState.Errors){
			GUI.Label(new Rect(0.0f, 0.0f, rightPanelRect.width * 0.075f, Screen.height*0.1f), "ID", "SmallLabelLeft");
			GUI.Label(new Rect(rightPanelRect.width * 0.075f, 0.0f, rightPanelRect.width * 0.25f, Screen.height * 0.1f), "Name", "SmallLabelLeft");
			GUI.Label(new Rect(rightPanelRect.width * 0.325f, 0.0f, rightPanelRect.width * 0.275f, Screen.height * 0.1f), "Username", "SmallLabelLeft");
			GUI.Label(new Rect(rightPanelRect.width * 0.6f, 0.0f, rightPanelRect.width * 0.3f, Screen.height * 0.1f), "Coursename", "SmallLabelLeft");

			scrollPosition = GUI.BeginScrollView(new Rect(0.0f,Screen.height*0.1f,rightPanelRect.width,rightPanelRect.height*0.9f),scrollPosition,new Rect(0.0f,0.0f,rightPanelRect.width*0.93f,scrollHeight),false, true);
			
			if(error_entries.Count == 0){
				GUI.Box(new Rect(0.0f,totalHeight,rightPanelRect.width*0.9f,rightPanelRect.height*0.1f),"No errors found.","AdminHeader");
			}else{
				int index = 0;
				foreach(ClientUserInfo info in error_entries)
	 			{
                    index++;
                    if (GUI.Button(new Rect(0.0f, totalHeight, rightPanelRect.width, textStyle_Head.CalcHeight(new GUIContent(info.firstname), (rightPanelRect.width))), string.Empty, "SelectedButton"))
                    {

                    }
                    GUI.Label(new Rect(rightPanelRect.width * 0.05f - textStyle.CalcSize(new GUIContent(index + ")")).x, totalHeight, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), rightPanelRect.width * 0.87f)), index + ") ", textStyle);
                    GUI.Label(new Rect(rightPanelRect.width * 0.325f - textStyle.CalcSize(new GUIContent(info.firstname + " " + info.lastname)).x, totalHeight, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), rightPanelRect.width * 0.35f)), info.firstname + " " + info.lastname, textStyle);
                    GUI.Label(new Rect(rightPanelRect.width * 0.55f - textStyle.CalcSize(new GUIContent(info.username)).x, totalHeight, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), rightPanelRect.width * 0.87f)), info.username, textStyle);
                    GUI.Label(new Rect(rightPanelRect.width * 0.85f - textStyle.CalcSize(new GUIContent(info.courseName)).x, totalHeight, rightPanelRect.width * 0.9f, textStyle.CalcHeight(new GUIContent(index.ToString()), rightPanelRect.width * 0.87f)), info.courseName, textStyle);
                    totalHeight += textStyle_Head.CalcHeight(new GUIContent(info.firstname), (rightPanelRect.width * 0.87f));
				}
			}
			GUI.EndScrollView();
		}
		// Once MCP is no longer transmitting, this block reparses MCP.insightHistory and rebuilds
		// both insight arrays on every DoGUI call while the state lasts.
		if(internalState == InternalState.UserInsights){
			
			if(MCP.userInfo != null){
				if(MCP.isTransmitting){
					isTransmitting = true;
				}else{
					if(MCP.insightHistory != null){
						insightData = JsonMapper.ToObject<InsightFeedback_Screen.InsightHistory>(MCP.insightHistory);
						
						Debug.Log("Insight_Data= "+MCP.insightHistory);
						Debug.Log("Insight_Data_Length= "+insightData.insightData.Length);
						
						insightHistory = new InsightFeedback_Screen.History_Entry[insightData.insightData.Length];
						
						currentInsightData.currentInsightData = new InsightFeedback_Screen.CurrentInsightData[insightData.insightData.Length];
						
						for(int i = 0; i < insightData.insightData.Length; i++){
							currentInsightData.currentInsightData[i] = new InsightFeedback_Screen.CurrentInsightData();
							
							currentInsightData.currentInsightData[i].DateStamp = insightData.insightData[i].DateStamp;
							currentInsightData.currentInsightData[i].Insight_Number = insightData.insightData[i].Insight_Number;
							currentInsightData.currentInsightData[i].CourseName = insightData.insightData[i].CourseName;
							currentInsightData.currentInsightData[i].OpeningStatement = insightData.insightData[i].OpeningStatement;
							currentInsightData.currentInsightData[i].ZingTips1 = insightData.insightData[i].ZingTips1;
							currentInsightData.currentInsightData[i].ZingTips2 = insightData.insightData[i].ZingTips2;
							currentInsightData.currentInsightData[i].ComponentList = new List<InsightFeedback_Screen.InsightComponent>();
							for(int a = 0; a < insightData.insightData[i].ComponentNames.Count; ++a){
								insightData.insightData[i].ComponentDescription[a].Replace("/u00ao",string.Empty);
								insightData.insightData[i].ComponentDescription[a].Replace("\n",string.Empty);
								insightData.insightData[i].ComponentDescription[a].Replace("\br",string.Empty);
								currentInsightData.currentInsightData[i].ComponentTotalScore += (float)insightData.insightData[i].ComponentScore[a] * (6.0f / 12.0f) * 20.0f;
								InsightFeedback_Screen.InsightComponent temp = new InsightFeedback_Screen.InsightComponent();
								temp.ComponentNames = insightData.insightData[i].ComponentNames[a];
								temp.ComponentScore = insightData.insightData[i].ComponentScore[a];
								temp.ComponentDescription = insightData.insightData[i].ComponentDescription[a];
								temp.InitialFeedback = insightData.insightData[i].InitialFeedback[a];
								currentInsightData.currentInsightData[i].ComponentList.Add(temp);
							}
							currentInsightData.currentInsightData[i].ComponentList.Sort(delegate(InsightFeedback_Screen.InsightComponent x, InsightFeedback_Screen.InsightComponent y) {return y.ComponentScore.CompareTo(x.ComponentScore);});
						}
						
						
						int index = 0;
						
						foreach(InsightFeedback_Screen.InsightData data in insightData.insightData){
							insightHistory[index] = new InsightFeedback_Screen.History_Entry();
							insightHistory[index].completed = true;
							insightHistory[index].date = data.DateStamp;
							if(int.Parse(data.Insight_Number) == 0){
								insightHistory[index].name = "First Insight";
							}else {
								insightHistory[index].name = "Insight";
							}
							index++;
						}
					}
					
					isDownloading = false;
				}
			}
			// Each history row is a button that opens the printable report in the system browser;
			// the first row asks for the "first" report type and later rows for "normal", chosen
			// by row position.
			if(!isDownloading && insightHistory != null){
				GUI.BeginGroup(new Rect(rightPanelRect.width*0.005f,0.0f,rightPanelRect.width*0.75f,rightPanelRect.height*0.75f));
				scrollPosition = GUI.BeginScrollView(new Rect(0.0f,rightPanelRect.height*0.05f,rightPanelRect.width,rightPanelRect.height*0.85f),scrollPosition,new Rect(0.0f,0.0f,rightPanelRect.width*0.87f,2000.0f),false, true);
				totalHeight = 0;
				
				int index = 0;
				if(insightHistory != null){
					foreach(InsightFeedback_Screen.History_Entry entry in insightHistory){
						if(entry == null){
							continue;
						}
						if(GUI.Button(new Rect(0.0f,totalHeight,rightPanelRect.width,rightPanelRect.height*0.1f),string.Empty)){
							if(index == 0)
								Application.OpenURL(MCP.serverURL + "InsightFeedback/newReportPrintable3.php?id=" + 
														selectedUserInfo.guid + "&type=first");
							else
								Application.OpenURL(MCP.serverURL + "InsightFeedback/newReportPrintable3.php?id=" + 
														selectedUserInfo.guid + "&type=normal");
						}
						GUI.skin.label.alignment = TextAnchor.UpperLeft;
						GUI.Label(new Rect(0.0f,totalHeight,rightPanelRect.width*0.5f,rightPanelRect.height*0.1f),entry.name,"InsightEntry");
						GUI.Label(new Rect(rightPanelRect.width*0.4f,totalHeight,rightPanelRect.width*0.5f,rightPanelRect.height*0.1f),entry.date,"InsightEntry");
						totalHeight += (rightPanelRect.height*0.125f);
						index++;
					}
				}
				
				GUI.EndScrollView();
				GUI.EndGroup();
				
			}
		}
		
		
		// The two checkboxes act as radio buttons: while one reports checked it sets itself true
		// and the other false.
		if(internalState == InternalState.Notification){
			GUI.Label(new Rect(0.0f,0.0f,rightPanelRect.width*0.075f,rightPanelRect.height*0.05f),"Notification",textStyle);
			
			if(DoCheckBox(new Rect(0.0f,rightPanelRect.height*0.05f,rightPanelRect.width*0.175f,rightPanelRect.height*0.1f),defaultNotificationCheck,"Default")){
				redoInsightCheck = false;
				defaultNotificationCheck = true;
			}
			if(DoCheckBox(new Rect(rightPanelRect.width*0.175f,rightPanelRect.height*0.05f,rightPanelRect.width*1.0f,rightPanelRect.height*0.1f),redoInsightCheck,"Redo Insight")){
				redoInsightCheck = true;
				defaultNotificationCheck = false;
			}
			
			scrollPosition = GUI.BeginScrollView(new Rect(0.0f,Screen.height*0.1f,rightPanelRect.width,rightPanelRect.height*0.9f),scrollPosition,new Rect(0.0f,0.0f,rightPanelRect.width*0.93f,scrollHeight),false, true);
			GUI.BeginGroup(new Rect(rightPanelRect.width*0.005f,0.0f,rightPanelRect.width*0.75f,rightPanelRect.height*0.75f));
			if(redoInsightCheck){
				GUI.Label(new Rect(0.0f,rightPanelRect.height*0.05f*2,rightPanelRect.width*0.075f,rightPanelRect.height*0.05f),"Redo Insight Notification",textStyle);
				GUI.Label(new Rect(0.0f,rightPanelRect.height*0.05f*3,rightPanelRect.width*0.075f,rightPanelRect.height*0.05f),"Redo Insight Number",textStyle);
				redoInsightNumber = GUI.TextField(new Rect(rightPanelRect.width*0.25f,rightPanelRect.height*0.05f*3,rightPanelRect.width*0.075f,rightPanelRect.height*0.05f),redoInsightNumber);
				
				if(GUI.Button(new Rect(0.0f,rightPanelRect.height*0.05f*4,rightPanelRect.width*0.275f,rightPanelRect.height*0.05f),"Send Notification","BlueButton"))
				{
					// Sends a "Redo Insight" notification to the fetched client, from the
					// logged-in admin, carrying the typed insight number, then returns to the
					// UserInfo state.
					StartCoroutine(MCP.SendSingleUserNotification(serverUserInfo.userInfo.username,MCP.userInfo.username,"Redo Insight",redoInsightNumber, "5"));
					internalState = InternalState.UserInfo;
				}
			}
			GUI.EndGroup();
			GUI.EndScrollView();
		}
		if(internalState == InternalState.Password){
			GUI.Label(new Rect(0.0f,0.0f,rightPanelRect.width*0.075f,rightPanelRect.height*0.05f),"Password reset",textStyle);
			
			
			scrollPosition = GUI.BeginScrollView(new Rect(0.0f,Screen.height*0.1f,rightPanelRect.width,rightPanelRect.height*0.9f),scrollPosition,new Rect(0.0f,0.0f,rightPanelRect.width*0.93f,scrollHeight),false, true);
			GUI.BeginGroup(new Rect(rightPanelRect.width*0.005f,0.0f,rightPanelRect.width*0.75f,rightPanelRect.height*0.75f));
			
			GUI.Label(new Rect(0.0f,rightPanelRect.height*0.05f*2,rightPanelRect.width*0.075f,rightPanelRect.height*0.05f),"Reset this users password",textStyle);
			
			GUI.Label(new Rect(0.0f,rightPanelRect.height*0.05f*3,rightPanelRect.width*0.075f,rightPanelRect.height*0.05f),"Type password",textStyle);
			resetPassword1 = GUI.TextField(new Rect(rightPanelRect.width*0.25f,rightPanelRect.height*0.05f*3,rightPanelRect.width*0.275f,rightPanelRect.height*0.05f),resetPassword1);
			
			GUI.Label(new Rect(0.0f,rightPanelRect.height*0.05f*4,rightPanelRect.width*0.075f,rightPanelRect.height*0.05f),"Retype password",textStyle);
			resetPassword2 = GUI.TextField(new Rect(rightPanelRect.width*0.25f,rightPanelRect.height*0.05f*4,rightPanelRect.width*0.275f,rightPanelRect.height*0.05f),resetPassword2);
			
			if(GUI.Button(new Rect(0.0f,rightPanelRect.height*0.05f*5,rightPanelRect.width*0.275f,rightPanelRect.height*0.05f),"Reset password","BlueButton"))
			{
				StartCoroutine(MCP.SendSingleUserNotification(serverUserInfo.userInfo.username,MCP.userInfo.username,"Redo Insight",redoInsightNumber, "5"));
				internalState = InternalState.UserInfo;
			}
			GUI.EndGroup();
			GUI.EndScrollView();
		}
		
    	GUI.EndGroup();
		
		// Left-panel buttons shown only in the UserInfo state; Insights starts a history fetch for
		// the selected client and switches to UserInsights.
		GUI.BeginGroup(leftPanelRect);
		
		if(internalState == InternalState.UserInfo)
		if(GUI.Button(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f,bottomPanelSpacer*1.5f,teamButtonsWidth,bottomPanelSpacer),"Notification","SelectedButton")){
			internalState = InternalState.Notification;
		}
		if(internalState == InternalState.UserInfo)
		if(GUI.Button(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f,bottomPanelSpacer*3.0f,teamButtonsWidth,bottomPanelSpacer),"Password","SelectedButton")){
			internalState = InternalState.Password;
		}
		if(internalState == InternalState.UserInfo)
		if(GUI.Button(new Rect(leftPanelRect.width*0.5f-teamButtonsWidth*0.5f,bottomPanelSpacer*4.5f,teamButtonsWidth,bottomPanelSpacer),"Insights","SelectedButton")){
			StartCoroutine(MCP.GetInsightHistory(selectedUserInfo.guid));
			internalState = InternalState.UserInsights;
		}
		
		GUI.EndGroup();
		
        // While a batch recalculation runs, a near full-screen box shows the accumulated progress
        // text.
        if (isRecalcRunning)
        {
            GUI.Box(new Rect(10,10,screenSize.width-10,screenSize.height-10), processingString);
        }

        Color tmpColor = GUI.color;
        GUI.color = Color.white;

        // GUI.tooltip holds the tooltip of the control under the mouse among those drawn earlier
        // in this call, so the bar is drawn last. The "searchField" key is replaced by a fixed
        // help line, and an empty tooltip shows the console title.
        if(GUI.tooltip != string.Empty)
        {
            if(GUI.tooltip == "searchField")
            {
                GUI.DrawTexture(new Rect(screenSize.width * 0.06f, screenSize.height * 0.0125f, screenSize.height * 0.05f, screenSize.height * 0.05f), infoIcon);
                GUI.Label(new Rect(screenSize.width * 0.075f, screenSize.height * 0.02f, screenSize.width * 0.9f, screenSize.height * 0.075f), "     Enter text to search the client list", "SmallLabelLeft");
            }
            else
            {
                GUI.DrawTexture(new Rect(screenSize.width * 0.06f, screenSize.height * 0.0125f, screenSize.height * 0.05f, screenSize.height * 0.05f), infoIcon);
                GUI.Label(new Rect(screenSize.width * 0.075f, screenSize.height * 0.02f, screenSize.width * 0.9f, screenSize.height * 0.075f), "    " + GUI.tooltip, "SmallLabelLeft");
            }
        }
        else
        {
            GUI.Label(new Rect(screenSize.width * 0.075f, screenSize.height * 0.02f, screenSize.width * 0.9f, screenSize.height * 0.075f), "Admin Console", "SmallLabelLeft");
        }
        GUI.color = tmpColor;
    }

    /// <summary>
    /// Height needed to show entries as rows, never less than the right data area, then enlarged by
    /// 1.1875. Example: 40 rows of 20 px give 800, stay 800 and become 950; 10 rows give 200, are
    /// raised to an area of 600 and become 712.5.
    /// </summary>
    private float GetScrollHeight(ref List<ClientUserInfo> entries)
    {
        if (entries == null)
        {
            Debug.Log("GetScrollHeight(): entries are null");
            return Screen.height;
        }

        if (entries.Count == 0)
        {
            Debug.Log("GetScrollHeight(): entries count is 0");
            return Screen.height;
        }

        // textStyle is only assigned during GUI initialization in DoGUI, so measuring before then
        // would use a null style.
        if (!GUIInitialized)
        {
            Debug.Log("GetScrollHeight(): GUI is not initialized");
            return Screen.height;
        }

        float height = 0.0f;

        float groupHeight = textStyle.CalcHeight(new GUIContent("AWXHT"), dataAreaRight.width * 0.87f);
        height = entries.Count * groupHeight;

        if (height < dataAreaRight.height)
        {
            height = dataAreaRight.height;
        }
        height *= 1.1875f;


        return height;
    }


    /// <summary>
    /// Commitment days for the selected client; GetCommitmentData replaces the whole list object.
    /// </summary>
    private List<CommitmentInfo> commitmentDays = new List<CommitmentInfo>();
    
    /// <summary>
    /// Yielding on each nested StartCoroutine waits for that step to finish, so raw data,
    /// components and report run strictly one after another; insight 0 uses the first-insight
    /// endpoints and any other number the normal ones.
    /// </summary>
    private IEnumerator RecalcSingleUserCoRoutine(string guid, int insightNumber, string courseName)
    {
        isWaitingForData = true;
        if (insightNumber == 0)
        {
            yield return StartCoroutine(ProcessFirstInsightRawData(guid));
        }
        else
        {
            yield return StartCoroutine(ProcessNormalInsightRawData(guid, insightNumber.ToString()));
        }
        if (insightNumber == 0)
        {
            yield return StartCoroutine(ProcessFirstComponentData(guid));
        }
        else
        {
            yield return StartCoroutine(ProcessComponentData(guid, insightNumber.ToString()));
        }
        if (insightNumber == 0)
        {
            yield return StartCoroutine(ProcessFirstInsightReport(guid, courseName));
        }
        else
        {
            yield return StartCoroutine(ProcessInsightReport(guid, insightNumber.ToString()));
        }

        isWaitingForData = false;
    }

    /// <summary>
    /// Frame-polled version of the single-user recalc: in each state the first call starts one
    /// request and sets hasSentData, and later calls advance once isTransmitting drops. The Process
    /// coroutines set isTransmitting before yielding, so the state cannot advance before its
    /// request completes; state 3 resets to 0.
    /// </summary>
    private void RecalcSingleUser(string guid, int insightNumber, string courseName)
    {
        switch (processState)
        {
            case 0:
                if (!hasSentData)
                {
                    if (insightNumber == 0)
                    {
                        Debug.Log("Calling ProcessFirstInsightRawData()");
                        StartCoroutine(ProcessFirstInsightRawData(guid));
                    }
                    else
                    {
                        Debug.Log("Calling ProcessNormalInsightRawData()");
                        StartCoroutine(ProcessComponentData(guid, insightNumber.ToString()));
                    }
                    hasSentData = true;
                }
                else if (hasSentData && !isTransmitting)
                {
                    hasSentData = false;
                    processState++;
                }
                break;
            case 1:
                if (!hasSentData)
                {
                    Debug.Log("Calling ProcessFirstComponenentData()");
                    StartCoroutine(ProcessFirstComponentData(guid));
                    hasSentData = true;
                }
                else if (hasSentData && !isTransmitting)
                {
                    hasSentData = false;
                    processState++;
                }
                break;
            case 2:
                if (!hasSentData)
                {
                    Debug.Log("Calling ProcessFirstInsightReport()");
                    StartCoroutine(ProcessFirstInsightReport(guid, courseName));
                    hasSentData = true;
                }
                else if (hasSentData && !isTransmitting)
                {
                    hasSentData = false;
                    processState++;
                }
                break;
            case 3:
                processState = 0;
                break;
        }
    }

    /// <summary>
    /// Only resets the batch position; it does not set isRecalcRunning.
    /// </summary>
    void StartRecalcAll()
    {
        recalcIndex = 0;
    }

    /// <summary>
    /// Batch recalc driven by Update. State 0 runs the raw-data step for every user in turn, then
    /// states 1 and 2 run the component and report steps per user, and state 3 moves to the next
    /// user or finishes. With three users the order is raw 0, 1, 2, then component and report for
    /// 0, then 1, then 2.
    /// </summary>
    void RecalcAll()
    {
        switch (processState)
        {
            case 0:
                if (!hasSentData)
                {
                    // With no logged-in user no request is sent, but hasSentData is still set and
                    // isTransmitting stays false, so the next frame moves on and the step is
                    // skipped.
                    if (MCP.userInfo != null)
                    {
                        Debug.Log("Calling ProcessFirstInsightRawData()");
                        StartCoroutine(ProcessFirstInsightRawData(all_users[recalcIndex].guid));
                    }

                    hasSentData = true;
                }
                else if (hasSentData && !isTransmitting)
                {
                    hasSentData = false;
                    processingString += "\nReprocessing results";
                    processingString += ("\nUsername = " + all_users[recalcIndex].username);
                    processingString += "\nCortex processing raw data...";
                    // Moving to the next user clears the progress text, so only the last user's
                    // raw-data lines carry over into the later states.
                    if (recalcIndex < all_users.Count - 1)
                    {
                        recalcIndex++;
                        processState = 0;
                        processingString = string.Empty;
                    }
                    else
                    {
                        recalcIndex = 0;
                        processState = 1;
                    }
                }
                break;
            case 1:
                if (!hasSentData)
                {
                    if (MCP.userInfo != null)
                    {
                        Debug.Log("Calling ProcessFirstComponenentData()");
                        StartCoroutine(ProcessFirstComponentData(all_users[recalcIndex].guid));
                    }
                    hasSentData = true;
                }
                else if (hasSentData && !isTransmitting)
                {
                    hasSentData = false;
                    processingString += "\nCortex calculating component data...";
                    processState++;
                }
                break;
            case 2:
                if (!hasSentData)
                {
                    if (MCP.userInfo != null)
                    {
                        Debug.Log("Calling ProcessFirstInsightReport()");
                        StartCoroutine(ProcessFirstInsightReport(all_users[recalcIndex].guid, all_users[recalcIndex].courseName));
                    }
                    
                    hasSentData = true;
                }
                else if (hasSentData && !isTransmitting)
                {
                    hasSentData = false;
                    processingString += "\nCortex generating Insight report...";
                    processState++;
                }
                break;
            case 3:
                if (recalcIndex < all_users.Count - 1)
                {
                    recalcIndex++;
                    processState = 1;
                    processingString = string.Empty;
                }
                else
                {
                    isRecalcRunning = false;
                    processState = 0;

                    // A batch that ends with failures switches the screen to the Errors list.
                    if (error_entries.Count > 0)
                    {
                        internalState = InternalState.Errors;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Requests the first-insight report for one client; the guid is escaped but the course name is
    /// appended as is. Failures are recorded as all_users[recalcIndex], the current batch position,
    /// not looked up from the guid.
    /// </summary>
    private IEnumerator ProcessFirstInsightReport(string guid, string courseName)
    {
        isTransmitting = true;
        string hash = MCP.Md5Sum(guid + MCP.secretKey);
        string post_url = processFirstInsightReportURL + WWW.EscapeURL(guid) + "&courseName=" + courseName + "&hash=" + hash;
        Debug.Log("Started processing insight report data: " + guid);

        // Post the URL to php
        WWW hs_post = new WWW(post_url);
        yield return hs_post; // Wait until the download is done

        isTransmitting = false;

        if (hs_post.error != null)
        {
            processingString += "\nError processing Insight Report data: " + hs_post.error;
            error_entries.Add(all_users[recalcIndex]);
            Debug.Log("Error processing Insight Report data: " + hs_post.error);
        }
        else
        {
            processingString += "\nProcessFirstInsightReport(): " + hs_post.text;
            Debug.Log("ProcessFirstInsightReport(): " + hs_post.text);
        }
        // A reply counts as success when its text contains the character '0' anywhere; otherwise
        // the user is added to error_entries, so a failed request can add the same user twice.
        if (hs_post.text.Contains("0"))
        {

        }
        else
        {
            error_entries.Add(all_users[recalcIndex]);
        }
    }

    /// <summary>
    /// Requests the first-insight component step for one client; success and failure are judged the
    /// same way as in ProcessFirstInsightReport.
    /// </summary>
    private IEnumerator ProcessFirstComponentData(string guid)
    {
        isTransmitting = true;
        string hash = MCP.Md5Sum(guid + MCP.secretKey);
        string post_url = processFirstComponentDataURL + WWW.EscapeURL(guid) + "&hash=" + hash;
        Debug.Log("Started processing component insight data: " + guid);

        // Post the URL to php
        WWW hs_post = new WWW(post_url);
        yield return hs_post; // Wait until the download is done

        isTransmitting = false;

        if (hs_post.error != null)
        {
            Debug.Log("Error processing component Insight raw data: " + hs_post.error);
            processingString += "\nError processing component Insight raw data: " + hs_post.error;
            error_entries.Add(all_users[recalcIndex]);
        }
        else
        {
            processingString += "\nProcessFirstComponentData(): " + hs_post.text;
            Debug.Log("ProcessFirstComponentData(): " + hs_post.text);
        }
        if (hs_post.text.Contains("0"))
        {

        }
        else
        {
            error_entries.Add(all_users[recalcIndex]);
        }
    }

    /// <summary>
    /// Requests the first-insight raw-data step. A request error is only logged here, but the error
    /// text holds no '0', so the reply check that follows still records the user.
    /// </summary>
    private IEnumerator ProcessFirstInsightRawData(string guid)
    {
        isTransmitting = true;

        string hash = MCP.Md5Sum(guid + MCP.secretKey);

        string post_url = processFirstRawURL + WWW.EscapeURL(guid) + "&hash=" + hash;
        Debug.Log("Started processing raw insight data: " + guid);

        // Post the URL to php
        WWW hs_post = new WWW(post_url);
        yield return hs_post; // Wait until the download is done

        isTransmitting = false;

        if (hs_post.error != null)
        {
            processingString += "\nError processing First Insight raw data: " + hs_post.error;
            Debug.Log("Error processing First Insight raw data: " + hs_post.error);
        }
        else
        {
            processingString += "\nProcessFirstInsightRawData(): " + hs_post.text;
            Debug.Log("ProcessFirstInsightRawData(): " + hs_post.text);
        }
        if (hs_post.text.Contains("0"))
        {

        }
        else
        {
            error_entries.Add(all_users[recalcIndex]);
        }
    }

    /// <summary>
    /// Requests a later-insight report; the course name comes from all_users by guid and is empty
    /// when the guid is not found. No entry is added to error_entries on failure.
    /// </summary>
    public IEnumerator ProcessInsightReport(string guid, string currentInsightNumber)
    {
        isTransmitting = true;
        string hash = MCP.Md5Sum(guid + MCP.secretKey);

        string post_url = processInsightReportURL + WWW.EscapeURL(guid) + "&courseName=" + GetCourseNameForUser(guid) + "&InsightNumber=" + currentInsightNumber + "&hash=" + hash;
        Debug.Log("Started processing insight report data: " + guid);

        // Post the URL to php
        WWW hs_post = new WWW(post_url);
        yield return hs_post; // Wait until the download is done

        isTransmitting = false;

        if (hs_post.error != null)
        {
            Debug.Log("Error processing Normal Insight Report data: " + hs_post.error);
        }
        else
        {
            Debug.Log("ProcessNormalInsightReport(): " + hs_post.text);
        }
    }
    /// <summary>
    /// Requests the later-insight component step with the insight number; results are only logged.
    /// </summary>
    public IEnumerator ProcessComponentData(string guid, string currentInsightNumber)
    {
        isTransmitting = true;

        string hash = MCP.Md5Sum(guid + MCP.secretKey);

        string post_url = processComponentDataURL + WWW.EscapeURL(guid) + "&InsightNumber=" + currentInsightNumber + "&hash=" + hash;
        Debug.Log("Started processing component insight data: " + guid);

        // Post the URL to php
        WWW hs_post = new WWW(post_url);
        yield return hs_post; // Wait until the download is done

        isTransmitting = false;

        if (hs_post.error != null)
        {
            Debug.Log("Error processing component Insight raw data: " + hs_post.error);
        }
        else
        {
            Debug.Log("ProcessComponentData(): " + hs_post.text);
        }
    }
    /// <summary>
    /// Requests the later-insight raw-data step; note the lowercase "insightNumber" parameter name,
    /// unlike the other two later-insight requests.
    /// </summary>
    public IEnumerator ProcessNormalInsightRawData(string guid, string insightNumber)
    {
        isTransmitting = true;

        string hash = MCP.Md5Sum(guid + MCP.secretKey);

        string post_url = processNormalRawURL + WWW.EscapeURL(guid) + "&insightNumber=" + insightNumber + "&hash=" + hash;
        Debug.Log("Started processing raw insight data: " + guid);

        // Post the URL to php
        WWW hs_post = new WWW(post_url);
        yield return hs_post; // Wait until the download is done

        isTransmitting = false;

        if (hs_post.error != null)
        {
            Debug.Log("Error processing Normal Insight raw data: " + hs_post.error);
        }
        else
        {
            Debug.Log("ProcessNormalInsightRawData(): " + hs_post.text);
        }
    }

    /// <summary>
    /// Linear search of all_users returning the first matching user's course name, or an empty
    /// string when the list is null or has no match.
    /// </summary>
    private string GetCourseNameForUser(string guid)
    {
        if (all_users != null)
        {
            foreach (ClientUserInfo user in all_users)
            {
                if (user.guid == guid)
                {
                    return user.courseName;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// For each user, scans the whole list for a user whose guid equals its sguid and sets
    /// mentorName to that user's "first last"; the last match wins. No match leaves the value from
    /// the JSON, and 1000 users take a million comparisons.
    /// </summary>
    private void GetMentorNames(ref List<ClientUserInfo> users)
    {
        for (int index_a = 0; index_a < users.Count; index_a++)
        {

            for (int index_b = 0; index_b < users.Count; index_b++)
            {
                if (users[index_a].sguid == users[index_b].guid)
                {
                    string name = users[index_b].firstname + " " + users[index_b].lastname;
                    users[index_a].mentorName = name;
                }
            }
        }
    }

    /// <summary>
    /// Places each birthday in the current year, moves it a year on if that date has passed, then
    /// stores whole days until it and the age reached on it. Example: born in year Y-30 with this
    /// year's birthday already past gives a next birthday in Y+1 and an age of 31.
    /// </summary>
    private void GetBirthdayData(ref List<ClientUserInfo> users)
    {
        foreach (ClientUserInfo info in users)
        {
            DateTime now = System.DateTime.Now;
            DateTime nextBirthday = now;
            // Dates the current year lacks, such as 29 February outside a leap year, make the
            // constructor throw; the catch logs it and leaves nextBirthday at now, giving 0 days.
            try
            {
                nextBirthday = new DateTime(now.Year, info.dob.Month, info.dob.Day);
            }
            catch(Exception e)
            {
                Debug.Log("Admin:GetBirthdayData(): " + e.ToString());
                Debug.Log(info.username + info.dob.Year.ToString() + " " + info.dob.Month.ToString() + " " + info.dob.Day.ToString());
            }
            if (nextBirthday < now)
            {
                nextBirthday = nextBirthday.AddYears(1);
            }
            // TimeSpan.Days truncates, so 2.9 days away counts as 2.
            info.daysTillNextBirthday = (nextBirthday - now).Days;
            info.ageAtNextBirthday = nextBirthday.Year - info.dob.Year;
            if (nextBirthday < now)
            {
                info.ageAtNextBirthday--;
            }
        }
    }


    /// <summary>
    /// Replaces searched_users with completion rows upcast to ClientUserInfo, leaving all_users
    /// untouched; code that needs the completion fields must cast back.
    /// </summary>
    public IEnumerator GetAllUsers_Completion()
    {
        Debug.Log("Getting ALL Users for COMPLETION table");
        isWaitingForData = true;

        WWW hs_get = new WWW(getAllUsersCompletionURL + "&hash=" + MCP.Md5Sum("Admin Only" + MCP.secretKey));
        yield return hs_get;

        if (hs_get.error != null)
        {
            Debug.Log("There was an error retrieving all users COMPLETION data " + hs_get.error);
            isWaitingForData = false;
        }
        else
        {
            List<ClientUserInfo_Completion> all_users_completion = new List<ClientUserInfo_Completion>();
            all_users_completion = JsonMapper.ToObject<List<ClientUserInfo_Completion>>(hs_get.text);
            searched_users.Clear();
            foreach(ClientUserInfo_Completion info in all_users_completion)
            {
                searched_users.Add((ClientUserInfo)info);
            }
            isWaitingForData = false;

            scrollHeight = GetScrollHeight(ref searched_users);

            Debug.Log("Scroll Height for " + searched_users.Count + " entries: " + scrollHeight);
        }
    }

    /// <summary>
    /// Same as the completion fetch, but fills searched_users with compliance rows.
    /// </summary>
    public IEnumerator GetAllUsers_Compliance()
    {
        Debug.Log("Getting ALL Users for COMPLIANCE table");
        isWaitingForData = true;

        WWW hs_get = new WWW(getAllUsersComplianceURL + "&hash=" + MCP.Md5Sum("Admin Only" + MCP.secretKey));
        yield return hs_get;

        if (hs_get.error != null)
        {
            Debug.Log("There was an error retrieving all users COMPLIANCE data " + hs_get.error);
            isWaitingForData = false;
        }
        else
        {
            List<ClientUserInfo_Compliance> all_users_compliance = new List<ClientUserInfo_Compliance>();
            all_users_compliance = JsonMapper.ToObject<List<ClientUserInfo_Compliance>>(hs_get.text);
            searched_users.Clear();
            foreach (ClientUserInfo_Compliance info in all_users_compliance)
            {
                searched_users.Add((ClientUserInfo)info);
            }
            isWaitingForData = false;

            scrollHeight = GetScrollHeight(ref searched_users);

            Debug.Log("Scroll Height for " + searched_users.Count + " entries: " + scrollHeight);
        }
    }

    /// <summary>
    /// Fills searched_users from the birthday endpoint, parsing each row as a compliance row.
    /// </summary>
    public IEnumerator GetAllUsers_Birthdays()
    {
        Debug.Log("Getting ALL Users for BIRTHDAYS table");
        isWaitingForData = true;

        WWW hs_get = new WWW(getAllUsersBirthdaysURL + "&hash=" + MCP.Md5Sum("Admin Only" + MCP.secretKey));
        yield return hs_get;

        if (hs_get.error != null)
        {
            Debug.Log("There was an error retrieving all users BIRTHDAY data " + hs_get.error);
            isWaitingForData = false;
        }
        else
        {
            List<ClientUserInfo_Compliance> all_users_birthdays = new List<ClientUserInfo_Compliance>();
            all_users_birthdays = JsonMapper.ToObject<List<ClientUserInfo_Compliance>>(hs_get.text);
            searched_users.Clear();
            foreach (ClientUserInfo_Compliance info in all_users_birthdays)
            {
                searched_users.Add((ClientUserInfo)info);
            }
            isWaitingForData = false;

            scrollHeight = GetScrollHeight(ref searched_users);

            Debug.Log("Scroll Height for " + searched_users.Count + " entries: " + scrollHeight);
        }
    }

    /// <summary>
    /// Posts guid, day count and hash, replaces commitmentDays with the reply and recomputes
    /// complianceTable. The overall figure uses the edit copy's start date, so an unsaved
    /// start-date edit changes it.
    /// </summary>
    public IEnumerator GetCommitmentData(string guid, int days)
    {
        Debug.Log("Getting Commitment data for " + guid);
        isWaitingForData = true;
        string url = getCommitmentDataURL;

        WWWForm form = new WWWForm();
        form.AddBinaryData("binary", new byte[1]);
        
        form.AddField("guid", guid);
        form.AddField("days", days.ToString());
        form.AddField("hash", MCP.Md5Sum(guid + MCP.secretKey));

        WWW hs_get = new WWW(url, form);
        yield return hs_get;

        if (hs_get.error != null)
        {
            Debug.Log("Admin:GetCommitmentData(): ERROR: " + hs_get.error);
        }
        else
        {
            Debug.Log("Admin:GetCommitmentData(): Success: " + hs_get.text);
            commitmentDays.Clear();
            commitmentDays = JsonMapper.ToObject<List<CommitmentInfo>>(hs_get.text);

            DateTime startDate = currentUserEdit.startdate;

            complianceTable.Set(commitmentDays, startDate);
        }
        isWaitingForData = false;
    }

    /// <summary>
    /// One voucher as returned by the voucher endpoint; only couponCode is shown by the voucher
    /// screen.
    /// </summary>
    public class SQLVoucher
    {
        public string couponCode;
        public DateTime startDate;
        public DateTime stopDate;
        public string enabled;
        public string behaviour;
        public string GUID;
        public string dateUsed;
    }

    /// <summary>
    /// Posts the voucher form and replaces vouchers with the returned list, which the voucher
    /// screen then lists. With a quantity of 0 no request is made and only the waiting flag is
    /// toggled.
    /// </summary>
    public IEnumerator GetVoucherCodes()
    {
        Debug.Log("Getting voucher codes");
        isWaitingForData = true;

        string url = MCP.serverURL + "Admin/AdminGetVoucherCodes.php?";

        if (voucherQuantity > 0)
        {
            Debug.Log(url);
            WWWForm form = new WWWForm();
            form.AddBinaryData("binary", new byte[1]);

            form.AddField("quantity", voucherQuantity.ToString());
            form.AddField("startdate", voucherStartDate.ToString("yyyy-MM-dd HH:mm:ss"));
            form.AddField("stopdate", voucherEndDate.ToString("yyyy-MM-dd HH:mm:ss"));
            form.AddField("behaviour", voucherDiscounts[voucherBehavior]);
            form.AddField("firstName", voucherFirstName);
            form.AddField("lastName", voucherLastName);
            form.AddField("email", voucherEmail);

            // The requesting admin is the logged-in user, or the same fixed guid used elsewhere
            // when nobody is logged in.
            form.AddField("sguid", MCP.userInfo == null ? "910541f0-30d1-47eb-f754-21789c1688dd" : MCP.userInfo.guid);

            WWW hs_get = new WWW(url, form);
            yield return hs_get;

            if (hs_get.error != null)
            {
                Debug.Log("Admin:GetVoucherCodes(): ERROR" + hs_get.error);
            }
            else
            {
                Debug.Log("Admin:GetVoucherCodes(): Success: " + hs_get.text);

                vouchers = JsonMapper.ToObject<List<SQLVoucher>>(hs_get.text);

            }
        }
        isWaitingForData = false;
    }


    public List<SQLVoucher> vouchers;

    /// <summary>
    /// Starts the coroutine batch for one insight number when there are users, otherwise only logs.
    /// </summary>
    private void StartRecalcAll(string cortexVersion, int insightNumber)
    {
        recalcIndex = 0;

        if (all_users.Count > 0)
        {
            StartCoroutine(RecalcAllCoroutine(insightNumber));
        }
        else
        {
            Debug.Log("RecalcAll(): all_users list is empty!");
        }
    }

    /// <summary>
    /// Clears earlier errors, then runs the three chained steps for each user in all_users.
    /// recalcIndex is advanced only after a user's report step, so the Process error handlers
    /// record the user being processed; any failures switch the screen to the Errors list at the
    /// end.
    /// </summary>
    private IEnumerator RecalcAllCoroutine(int insightNumber)
    {
        error_entries.Clear();

        while (recalcIndex < all_users.Count)
        {
            if (insightNumber == 0)
            {
                yield return StartCoroutine(ProcessFirstInsightRawData(all_users[recalcIndex].guid));
            }
            else
            {
                yield return StartCoroutine(ProcessNormalInsightRawData(all_users[recalcIndex].guid, insightNumber.ToString()));
            }
            if (insightNumber == 0)
            {
                yield return StartCoroutine(ProcessFirstComponentData(all_users[recalcIndex].guid));
            }
            else
            {
                yield return StartCoroutine(ProcessComponentData(all_users[recalcIndex].guid, insightNumber.ToString()));
            }
            if (insightNumber == 0)
            {
                yield return StartCoroutine(ProcessFirstInsightReport(all_users[recalcIndex].guid, all_users[recalcIndex].courseName));
            }
            else
            {
                yield return StartCoroutine(ProcessInsightReport(all_users[recalcIndex].guid, insightNumber.ToString()));
            }

            recalcIndex++;
        }

        if (error_entries.Count > 0)
        {
            internalState = InternalState.Errors;
        }
    }
}
