using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System;

/// <summary>
/// Description: Reminders Screen Code
/// </summary>
public class Reminders_Screen : MenuScreen {
	Rect screenSize;
	Rect panelRect;

	Rect weekDayRect;
	Rect timer1Rect;

	Texture plus;
	Texture minus;

	bool showSuccessLabel;							//bool value for showing a successful save
	float successLabelTimer;						//label timer

	bool populateReminders = true;					//populate the timers based on the current player prefs

	string[] reminderMessage;						//array of messages to use for the reminder notifications

	bool[] weekDayReminderToggle;					//bool value for determining which days of the week the user wants to notify
	bool[] reminderTimeToggle;						//alternatively, a bool value for determine which daily reminder the user wants to notify

	//-----Reminder Variables-------

	int[] reminderHours;							//Hour values for both reminder timers
	int[] reminderMins;								//Minute value for both reminder timers
	int[] reminderInSecs;							//Time value for both timers in seconds

	TimeSpan reminderInterval;						//TimeSpan for reminder interval
	int dayInterval;

	DateTime?[] timer1Dates;						//individual timers for the reminders that will be set
	DateTime?[] timer2Dates;

	//Initialize a notification instance attached to each of the DateTimes for each day
	public ELANNotification[] reminderNotification1;				//Notifications for reminder timer 1
	public ELANNotification[] reminderNotification2;				//Notifications for reminder timer 2

	public List<ELANNotification> reminderNotList;					//Notification list
	public List<DateTime> reminderDateList;					//Datetime list


	void Start () {
		Init();
		weekDayReminderToggle = new bool[7];
		reminderTimeToggle = new bool[2];

		reminderHours = new int[2];
		reminderMins = new int[2];
		reminderInSecs = new int[2];

		timer1Dates = new DateTime?[7];
		timer2Dates = new DateTime?[7];
		reminderMessage = new string[18];
		for(int i = 0; i < reminderMessage.Length; i++) {
			reminderMessage[i] = MCP.Text(1832);
		}
		reminderNotification1 = new ELANNotification[7];
		reminderNotification2 = new ELANNotification[7];

		minus = Resources.Load("button_minus_white") as Texture;
		plus = Resources.Load("button_plus_white") as Texture;
	}

	void Update() {
		UpdateScreen();
	}

	public override void DoGUI () {
		// Layout rects are rebuilt only on the first call or when the screen size changes, not
		// every frame.
		if (screenSize.width == 0 || Screen.width != screenSize.width || Screen.height != screenSize.height) {
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			panelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.1f, screenSize.width * 0.96f, screenSize.height * 0.9f - screenSize.width * 0.02f);

			weekDayRect = new Rect(0,panelRect.height * 0.15f,panelRect.width * 0.25f,panelRect.height * 0.85f);
			timer1Rect = new Rect(panelRect.width * 0.3f,panelRect.height * 0.15f,panelRect.width * 0.7f,panelRect.height * 0.85f);

		}

		DoTitleBar("Reminders ");
		if(!MCP.isTutorial) {
			DoSideGizmo(true);
		}
		GUI.Box(new Rect(panelRect), "" , "BackPanel");

		GUI.BeginGroup(panelRect);

		// Recreated on every GUI pass, so the debug date list only holds entries added by a save
		// during this same pass.
		reminderDateList = new List<DateTime>();

		// Copies the saved "Reminder Notification" flag into "Pop Notif", which gates the one-time
		// reload below.
		if(MCP.GetPlayerPrefBool("Reminder Notification")) {
			MCP.SetPlayerPrefBool("Pop Notif", true);
		}

		if(!MCP.GetPlayerPrefBool("Reminder Notification")) {
			MCP.SetPlayerPrefBool("Pop Notif", false);
		}

		//loads reminders if PlayerPrefs has reminders saved already
		if(populateReminders) {
			if(MCP.GetPlayerPrefBool("Pop Notif")) {
				timer1Dates = MCP.GetPlayerPrefDateTime("Reminder Timer1");
				timer2Dates = MCP.GetPlayerPrefDateTime("Reminder Timer2");

				// Only the time of day is kept; with several days saved, the last day that has a
				// value wins, for example Saturday's 07:30 over Monday's.
				for(int i = 0; i < timer1Dates.Length; i++) {
					if(timer1Dates[i].HasValue) {  
						reminderMins[0] = timer1Dates[i].Value.Minute;
						reminderHours[0] = timer1Dates[i].Value.Hour;
					}

					if(timer2Dates[i].HasValue) {  
						reminderMins[1] = timer2Dates[i].Value.Minute;
						reminderHours[1] = timer2Dates[i].Value.Hour;
					}
				}

				if(MCP.GetPlayerPrefBoolArray("Reminder WeekDay") != null) {
					weekDayReminderToggle = MCP.GetPlayerPrefBoolArray("Reminder WeekDay");
				}

				bool[] test = new bool[2];
				// The existence check and the read use different keys ("Reminder Timer Toggle"
				// versus "Reminder Timer Toggles").
				if(MCP.GetPlayerPrefBoolArray("Reminder Timer Toggle") != null) {
					test = MCP.GetPlayerPrefBoolArray("Reminder Timer Toggles");
				}

				reminderTimeToggle = test;
				// Cleared so a later GUI pass does not reload over the user's edits.
				MCP.SetPlayerPrefBool("Pop Notif",false);
			}
			populateReminders = false;
		}

		GUI.Label(new Rect (panelRect.width * 0.05f, panelRect.height * 0.05f, panelRect.width * 0.4f, panelRect.height * 0.1f), "Remind me to ZingUp on the following:", "MainLabelLeft");

		GUI.BeginGroup(weekDayRect);
		float posY = 0;
		//Checkboxes for Week Days
		for(int i = 0; i < 7; i++) {
			// In the tutorial the checkboxes are drawn but their results are discarded, so the
			// saved choices stay as they were.
			if(!MCP.isTutorial) {
				weekDayReminderToggle[i] = DoCheckBox(new Rect(panelRect.width * 0.05f, posY, weekDayRect.width * 0.25f, weekDayRect.width * 0.25f), weekDayReminderToggle[i], "");
				posY += panelRect.height * 0.11f;
			} else {
				DoCheckBox(new Rect(panelRect.width * 0.05f, posY, weekDayRect.width * 0.25f, weekDayRect.width * 0.25f), weekDayReminderToggle[i],"");
				posY += panelRect.height * 0.11f;
			}
		}

		//Labels for week days
		posY = 0;
		// Label order must match the checkbox index, which is also cast to DayOfWeek on save,
		// where Sunday is 0.
		GUI.Label(new Rect(panelRect.width * 0.05f + weekDayRect.width * 0.2f, posY + weekDayRect.height * 0.01f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Sunday")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Sunday")).y), "Sunday", "MainLabelLeft");
		posY += panelRect.height * 0.11f;
		GUI.Label(new Rect(panelRect.width * 0.05f + weekDayRect.width * 0.2f, posY + weekDayRect.height * 0.01f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Monday")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Monday")).y), "Monday", "MainLabelLeft");
		posY += panelRect.height * 0.11f;
		GUI.Label(new Rect(panelRect.width * 0.05f + weekDayRect.width * 0.2f, posY + weekDayRect.height * 0.01f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Tuesday")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Tuesday")).y), "Tuesday", "MainLabelLeft");
		posY += panelRect.height * 0.11f;
		GUI.Label(new Rect(panelRect.width * 0.05f + weekDayRect.width * 0.2f, posY + weekDayRect.height * 0.01f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Wednesday")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Wednesday")).y), "Wednesday", "MainLabelLeft");
		posY += panelRect.height * 0.11f;
		GUI.Label(new Rect(panelRect.width * 0.05f + weekDayRect.width * 0.2f, posY + weekDayRect.height * 0.01f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Thursday")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Thursday")).y), "Thursday", "MainLabelLeft");
		posY += panelRect.height * 0.11f;
		GUI.Label(new Rect(panelRect.width * 0.05f + weekDayRect.width * 0.2f, posY + weekDayRect.height * 0.01f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Friday")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Friday")).y), "Friday", "MainLabelLeft");
		posY += panelRect.height * 0.11f;
		GUI.Label(new Rect(panelRect.width * 0.05f + weekDayRect.width * 0.2f, posY + weekDayRect.height * 0.01f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Saturday")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Saturday")).y), "Saturday", "MainLabelLeft");
		posY += panelRect.height * 0.11f;
		GUI.EndGroup();
		GUI.BeginGroup(timer1Rect);

		//Set the clock for Reminder 1
		//Buttons for SetReminder1
		float posY_timer = 0;
		float posX = 0;
		float toggle_Width = panelRect.width * 0.25f;
		
		//two checkboxes for timer one or two (reminder 1 or 2)
		for(int i = 0; i < reminderTimeToggle.Length; i++) {
			if(!MCP.isTutorial) {
				reminderTimeToggle[i] = DoCheckBox(new Rect(posX + toggle_Width * 0.14f, posY_timer, toggle_Width * 0.25f, toggle_Width * 0.25f), reminderTimeToggle[i], "");
				GUI.Label(new Rect(posX + toggle_Width * 0.4f,posY_timer, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(1832) + " " + (i+1) + ":")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(1832) + " " + (i+1) + ":")).y), MCP.Text(1832) + " " + (i+1) + ":", "MainLabelLeft");
				posX += timer1Rect.width * 0.9f / reminderTimeToggle.Length;
			} else {
				DoCheckBox(new Rect(posX + toggle_Width * 0.25f, posY_timer, toggle_Width * 0.25f, toggle_Width * 0.25f), reminderTimeToggle[i],"");
				GUI.Label(new Rect(posX + toggle_Width * 0.4f,posY_timer, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(1832) + " " + (i+1) + ":")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(MCP.Text(1832) + " " + (i+1) + ":")).y), MCP.Text(1832) + " " + (i+1) + ":", "MainLabelLeft");
				posX += timer1Rect.width * 0.9f / reminderTimeToggle.Length;
			}
		}//end of reminder checkbox buttons

		//labels for Reminder 1: or the rest

		posX = timer1Rect.width * 0.05f;
		posY_timer += timer1Rect.height * 0.15f;
		float buttonPosX = timer1Rect.width * 0.1f;
		float buttonMPosX = timer1Rect.width * 0.1f;
		float labelPosX = timer1Rect.width * 0.05f;
		float tempPosY = posY_timer;
		for(int  i = 0; i < reminderTimeToggle.Length; i++) {
			if(!reminderTimeToggle[i]) {
				GUI.color = new Color(1,1,1,0.3f);
			} else {
				GUI.color = Color.white;
			}

			//Button controls
			GUI.color = new Color(241f/255f,0f/255f,99f/255f);
			if(DoRepeatButton(new Rect(buttonPosX, posY_timer,timer1Rect.width * 0.065f,timer1Rect.width * 0.065f), plus, "TransparentButton") && !MCP.isTutorial) {
				// Adding 10 hours wraps within 0..23: 15 becomes 5 (minus 10) and 21 becomes 1
				// (minus 20).
				if(reminderHours[i] + 10 > 23) {		//Check if hour + 10 is greater than 23
					//if so, and 10 is less than 23 and greater than 0, minus 20. If it's not, just minus 10.
					if(reminderHours[i] - 20 >= 0) {
						reminderHours[i] -= 20;
					} else {
						reminderHours[i] -= 10;
					}
				} else if(reminderHours[i] < 23) {			//if nevermind, just check if hour is less than 23
					reminderHours[i] += 10;					//if less, add 10
				}
			}

			buttonPosX += timer1Rect.width * 0.075f;
			if(DoRepeatButton(new Rect(buttonPosX, posY_timer,timer1Rect.width * 0.065f,timer1Rect.width * 0.065f), plus, "TransparentButton") && !MCP.isTutorial) {
				if(reminderHours[i] + 1 > 23) {			//If hour + 1 is greater than 23,
					reminderHours[i] = 0;				//then reset hour to 0
				} else if(reminderHours[i] < 23) {			//If above doesn't work,
					reminderHours[i]++;					//then, add 1 to hour.
				}
			}

			buttonPosX += timer1Rect.width * 0.1f;
			if(DoRepeatButton(new Rect(buttonPosX, posY_timer,timer1Rect.width * 0.065f,timer1Rect.width * 0.065f), plus, "TransparentButton") && !MCP.isTutorial) {
				// Adding 10 minutes wraps by subtracting 50: 55 becomes 5.
				if(reminderMins[i] + 10 > 59) {			//if minutes + 10 is greater than 59, 
					reminderMins[i] -= 50;				//then, minus 50 minutes
				} else if(reminderMins[i] < 59) {			//if above doesn't work, 
					reminderMins[i] += 10;				//then, add 10 minutes
				}
			}

			buttonPosX += timer1Rect.width * 0.075f;
			if(DoRepeatButton(new Rect(buttonPosX, posY_timer,timer1Rect.width * 0.065f,timer1Rect.width * 0.065f), plus, "TransparentButton") && !MCP.isTutorial) {
				if(reminderMins[i] + 1 > 59) {				//if minutes + 1 is greater than 59,
					reminderMins[i] = 0;					//then, minute = 0
				} else if(reminderMins[i] < 59) {				//if above doesn't work,
					reminderMins[i] += 1;
				}
			}

			GUI.color = Color.white;

			posY_timer += timer1Rect.height * 0.125f;
			GUI.Box(new Rect(labelPosX + timer1Rect.width * 0.005f, posY_timer, timer1Rect.width * 0.40f, timer1Rect.height * 0.175f), "", "MainInput");
			posY_timer += timer1Rect.height * 0.005f;
			labelPosX += timer1Rect.width * 0.06f;

			// The shared skin style is enlarged for the big clock digits and restored afterwards,
			// so other labels keep their size.
			int tempFontSize = GUI.skin.GetStyle("MainLabelLeft").fontSize;
			GUI.skin.GetStyle("MainLabelLeft").fontSize = (int)(screenSize.height * 0.095f);
			GUI.Label(new Rect(labelPosX, posY_timer, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(reminderHours[i].ToString("00"))).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(reminderHours[i].ToString("00"))).y), reminderHours[i].ToString("00"), "MainLabelLeft");
			labelPosX += timer1Rect.width * 0.14f;
			
			GUI.Label(new Rect(labelPosX, posY_timer - timer1Rect.height * 0.01f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(":")).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(":")).y), ":", "MainLabelLeft");
			labelPosX += timer1Rect.width * 0.035f;
			GUI.Label(new Rect(labelPosX, posY_timer, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(reminderMins[i].ToString("00"))).x, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent(reminderMins[i].ToString("00"))).y), reminderMins[i].ToString("00"), "MainLabelLeft");
			GUI.skin.GetStyle("MainLabelLeft").fontSize = tempFontSize;

			//Button controls
			posY_timer += timer1Rect.height * 0.2f;

			GUI.color = new Color(241f/255f,0f/255f,99f/255f);
			if(DoRepeatButton(new Rect(buttonMPosX, posY_timer,timer1Rect.width * 0.065f,timer1Rect.width * 0.065f), minus, "TransparentButton") && !MCP.isTutorial) {
				// Minus buttons stop at 0 instead of wrapping: minus 10 needs at least 10, minus 1
				// needs more than 0.
				if(reminderHours[i] >= 10) {
					reminderHours[i] -= 10;
				}
			}

			buttonMPosX += timer1Rect.width * 0.075f;
			if(DoRepeatButton(new Rect(buttonMPosX, posY_timer,timer1Rect.width * 0.065f,timer1Rect.width * 0.065f), minus, "TransparentButton") && !MCP.isTutorial) {
				if(reminderHours[i] > 0) {
					reminderHours[i]--;
				}
			}

			buttonMPosX += timer1Rect.width * 0.1f;
			if(DoRepeatButton(new Rect(buttonMPosX, posY_timer,timer1Rect.width * 0.065f,timer1Rect.width * 0.065f), minus, "TransparentButton") && !MCP.isTutorial) {
				if(reminderMins[i] >= 10) {
					reminderMins[i] -= 10;
				}
			}

			buttonMPosX += timer1Rect.width * 0.075f;
			if(DoRepeatButton(new Rect(buttonMPosX, posY_timer,timer1Rect.width * 0.065f,timer1Rect.width * 0.065f), minus, "TransparentButton") && !MCP.isTutorial) {
				if(reminderMins[i] > 0) {
					reminderMins[i]--;
				}
			}

			GUI.color = Color.white;

			//convert timer to seconds
			reminderInSecs[i] = reminderHours[i] * 60 * 60 + reminderMins[i] * 60;

			//move back up for the next reminder, except after the last one
			if(i < reminderTimeToggle.Length - 1) {
				posY_timer = tempPosY;
			}
			// After the first pass, every control starts in the right-hand half of the group for
			// the second reminder.
			buttonPosX = timer1Rect.width * 0.55f;
			buttonMPosX = timer1Rect.width * 0.55f;
			labelPosX = timer1Rect.width * 0.5f;
		}
		GUI.color = Color.white;

		if(MCP.isTutorial) {
			GUI.color = new Color(1,1,1,0.5f);
		}


		if(DoButton(new Rect(timer1Rect.width * 0.975f - timer1Rect.width * 0.3f, timer1Rect.height * 0.975f - timer1Rect.height * 0.1f ,timer1Rect.width * 0.3f, timer1Rect.height * 0.1f), "Save Reminders", "MainButton", true) && !MCP.isTutorial) {
			//Potentially set a notification for each individual pair reminder and weekday timers
			for(int i = 0; i < 7; i++) {
				if(reminderNotification1[i] != null) {
					reminderNotification1[i].cancel();
				}
				if(reminderNotification2[i] != null) {
					reminderNotification2[i].cancel();
				}
			}
			Debug.Log("Setting Reminder Notification to false in Player Prefs");
			// Flag stays false until every notification is sent and saved, so a failure midway
			// leaves reminders marked off.
			MCP.SetPlayerPrefBool("Reminder Notification",false);			//Cancel reminders

			reminderNotList.Clear();
			reminderDateList.Clear();

			bool[] reminderToggles = new bool[2];
			bool[] setWeekDays = new bool[7];
			DateTime?[] clearDateTime = new DateTime?[7];

			// The weekday array is cleared under "Reminder Weekday" but saved and read under
			// "Reminder WeekDay".
			MCP.SetPlayerPrefBoolArray("Reminder Weekday", setWeekDays);
			MCP.SetPlayerPrefBoolArray("Reminder Timer Toggle", reminderToggles);
			MCP.SetPlayerPrefDateTime("Reminder Timer1",clearDateTime);
			MCP.SetPlayerPrefDateTime("Reminder Timer2",clearDateTime);

			//Clear dates
			timer1Dates = new DateTime?[7];
			timer2Dates = new DateTime?[7];


			//Set the timer dates for the selected week days
			for(int i = 0; i < 7; i++) {
				if(!weekDayReminderToggle[i]) {
					timer1Dates[i] = null;
					timer2Dates[i] = null;
				} else {
					//Set New Timers
					//If Checkbox for reminder 1 is active, and Reminder Time Toggle for
					//reminder 1 is active, save reminder 1.
					if(reminderTimeToggle[0]) {
						// Index i is parsed as a DayOfWeek number, so slot 0 is Sunday through 6
						// for Saturday.
						timer1Dates[i] = ExtensionMethods.SetTimer(DateTime.Now, (DayOfWeek)Enum.Parse(typeof(DayOfWeek), i.ToString()), reminderMins[0], reminderHours[0]);
					}  else {
						timer1Dates[i] = null;
					}
									
					
					//If Reminder Time Toggle for reminder 2 is active, save reminder 2
					if(reminderTimeToggle[1]) {
						timer2Dates[i] = ExtensionMethods.SetTimer(DateTime.Now, (DayOfWeek)Enum.Parse(typeof(DayOfWeek), i.ToString()), reminderMins[1], reminderHours[1]);
					}  else {
						timer2Dates[i] = null;
					}
					
				}
			}

			//Add the reminders to the reminder notifications
			reminderNotList = new List<ELANNotification>();
			for(int i = 0; i < 7; i++) {
				//Send notification for timer 1 based on date time
				if(timer1Dates[i].HasValue) {
					// Picks one of the 18 entries of reminderMessage; Random.Range with ints
					// excludes the upper bound.
					int randomMessage = UnityEngine.Random.Range(0,18);
					reminderNotification1[i] = new ELANNotification();
					reminderNotification1[i].title = reminderMessage[randomMessage];
					reminderNotification1[i].useSound = true;
					reminderNotification1[i].useVibration = true;
					reminderNotification1[i].setFireDate((DateTime)timer1Dates[i]); //the date the notification will be delivered to the user when the app's closed
					reminderNotification1[i].message = "Go to the App!"; //the message told in the message
					reminderNotList.Add(reminderNotification1[i]);
					reminderDateList.Add((DateTime)timer1Dates[i]);
				}
				
				//Send notification for timer 2 based on date time
				if(timer2Dates[i].HasValue) {
					int randomMessage = UnityEngine.Random.Range(0,18);
					reminderNotification2[i] = new ELANNotification();
					reminderNotification2[i].title = reminderMessage[randomMessage];
					reminderNotification2[i].useSound = true;
					reminderNotification2[i].useVibration = true;
					reminderNotification2[i].setFireDate((DateTime)timer2Dates[i]); //the date the notification will be delivered to the user when the app's closed
					reminderNotification2[i].message = "Go to the App!"; //the message told in the message
					reminderNotList.Add(reminderNotification2[i]);
					reminderDateList.Add((DateTime)timer2Dates[i]);
				}
				
			}
			//sends all notifications in reminderNot List
			for(int i = 0; i < reminderNotList.Count; i++) {
				reminderNotList[i].send();
			}

			// Saved dates are reloaded on the next visit to restore the hour and minute shown.
			MCP.SetPlayerPrefDateTime("Reminder Timer1", timer1Dates);
			MCP.SetPlayerPrefDateTime("Reminder Timer2", timer2Dates);
			MCP.SetPlayerPrefBoolArray("Reminder WeekDay", weekDayReminderToggle);
			MCP.SetPlayerPrefBoolArray("Reminder Timer Toggles", reminderTimeToggle);
			MCP.SetPlayerPrefBool("Reminder Notification",true);					//Initiate reminders
			Debug.Log("Setting Reminder Notification to true in Player Prefs");
			showSuccessLabel = true;
			successLabelTimer = 0.0f;
		}//end of save reminders button

		GUI.color = Color.white;
		//Reminder has been set successfully label
		if(showSuccessLabel) {
			GUI.Label(new Rect(timer1Rect.width * 0.975f - timer1Rect.width * 0.325f - GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Reminders have been set successfully.")).x, timer1Rect.height * 0.95f - timer1Rect.height * 0.055f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Reminders have been set successfully.")).x, timer1Rect.height * 0.1f), "Reminders have been set successfully.", "MainLabelLeft");
			// The success label stays for about 10 seconds of accumulated frame time, then hides.
			if(successLabelTimer < 10.0f) {
				successLabelTimer += Time.deltaTime;
			} else {
				showSuccessLabel = false;
			}
		}

		//Debug Show Dates
		posY_timer += timer1Rect.height * 0.2f;
		float posY2 = posY_timer;
		float posX2 = timer1Rect.width * 0.05f;
		if(Debug.isDebugBuild) {
			GUI.Label(new Rect(0,posY2 ,timer1Rect.width * 0.90f, GUI.skin.GetStyle("MainLabelLeft").CalcSize(new GUIContent("Reminder Debug")).y), "Reminder Debug - " + DateTime.Now + " - " + MCP.GetPlayerPrefBool("Reminder Notification").ToString(),"MainLabelLeft");
			posY2 += timer1Rect.height * 0.1f;
			for(int j = 0; j < reminderDateList.Count; j++) {
				GUI.Label(new Rect(posX2, posY2, timer1Rect.width * 0.45f, GUI.skin.label.CalcSize(new GUIContent("Reminder Debug")).y), reminderDateList[j].ToString());
				posY2 += timer1Rect.height * 0.1f;
				// After the eighth date the debug list moves to a second column and restarts at
				// the top row.
				if(j == 7) {
					posX2 += timer1Rect.width * 0.45f;
					posY2 = posY_timer;
				}
				
			}
		}
		posY_timer +=  timer1Rect.height * 0.5f + posY2;					//Bump the positioning
		GUI.EndGroup();
		GUI.EndGroup();

		if(MCP.isTutorial) {
			// Confirming the tutorial popup advances the tutorial step, saves the profile and
			// loads the main screen.
			if(DoCoachPopup(new Rect(screenSize.width * 0.375f, screenSize.height * 0.725f, screenSize.width * 0.3f, screenSize.height * 0.3f),screenSize.height * 0.7f,MCP.Text(5718), true, false)) {
				MCP.userInfo.memberProfile.tutorialStep = "11";
				StartCoroutine(MCP.UpdateMemberProfile(false));
				Application.LoadLevel("Main_Screen_Blank");
			}
		}
	}
}
