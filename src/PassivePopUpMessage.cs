/*
 * Shows, on a new zing day, large notification popups for an upcoming insight, a new stage and
 * streak milestones, then hands control back to Main_Screen. Start checks MCP.isNewZingDay. On a
 * new day it reads the streak; on any other day it disables the component. Each DoGUI pass checks
 * every popup's day condition. It draws the popup if the condition holds and otherwise marks it
 * Closed. A dismissal in CreatePopup closes the matching state by title. When all four states are
 * Closed, Main_Screen is re-enabled, this component disables itself and notifications are fetched.
 */
using UnityEngine;


public class PassivePopUpMessage : MenuScreen
{
	/// <summary>
	/// Unchecked means a popup may still have to show, and it stays so while it is drawn. Closed
	/// means it was dismissed or does not apply. OtherPopupOpen treats Popped as showing.
	/// </summary>
	private enum PopupState
	{
		Unchecked,
		Popped,
		Closed
	}
	
	/// <summary>
	/// Starts Closed, so the birthday popup never holds up AllPopupsClosed.
	/// </summary>
	private PopupState birthdayPopped = PopupState.Closed;
	private PopupState upcomingPopped = PopupState.Unchecked;
	private PopupState newStagePopped = PopupState.Unchecked;
	private PopupState consecutiveDaysPopped = PopupState.Unchecked;
	/// <summary>
	/// Read in Start. It is -1 on days that are not new, which sends NumberOfConsecutiveDays to its
	/// default branch.
	/// </summary>
	private int currentStreak;
	/// <summary>
	/// True only during the first DoGUI pass, so each notification is sent once while the popup
	/// itself is redrawn every pass.
	/// </summary>
	private bool firstFrame = true;
	
	void Start()
	{
		if(MCP.isNewZingDay)
		{
			Init();
			// int.Parse throws if the streak string is null or not a whole number.
			currentStreak = int.Parse(MCP.userInfo.memberProfile.currentZingStreak);
		}
		else 
		{
			enabled = false;
			currentStreak = -1;
		}
	}
	
    public override void DoGUI()
	{
		// Each block works the same way. It skips while any state is Popped. Otherwise it draws
		// the popup if it is still open and its day condition holds, or marks it Closed so
		// AllPopupsClosed can succeed.
		if(!OtherPopupOpen(ref upcomingPopped))
		{
			if(upcomingPopped != PopupState.Closed && CheckForUpcomingInsight())
			{
				DisplayForUpcomingInsight();
			}
			else
			{
				upcomingPopped = PopupState.Closed;
			}
		}
		
		if(!OtherPopupOpen(ref newStagePopped))
		{
			if(newStagePopped != PopupState.Closed && CheckForNewStage())
			{
				DisplayForNewStage();
			}
			else
			{
				newStagePopped = PopupState.Closed;
			}
		}
		
		if(!OtherPopupOpen(ref consecutiveDaysPopped))
		{
			// No day check here: NumberOfConsecutiveDays closes the state itself when the streak
			// matches no milestone.
			if(consecutiveDaysPopped != PopupState.Closed)
			{			
				NumberOfConsecutiveDays();
			}
		}
		
		// The hand-off happens in the same pass in which the last state becomes Closed.
		if(AllPopupsClosed())
		{
			GetComponent<Main_Screen>().enabled = true;
			enabled = false;
			StartCoroutine(MCP.GetNotifications());
		}
		
		firstFrame = false;
	}
	
	private bool AllPopupsClosed()
	{
		if(birthdayPopped == PopupState.Closed &&
			upcomingPopped == PopupState.Closed &&
			newStagePopped == PopupState.Closed &&
			consecutiveDaysPopped == PopupState.Closed)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns true when any of the four states is Popped, whichever popup that is. thisPopup keeps
	/// the value it had on entry.
	/// </summary>
	private bool OtherPopupOpen(ref PopupState thisPopup)
	{
		PopupState originalPopupState = PopupState.Unchecked;
		originalPopupState = thisPopup;
		
		if(birthdayPopped == PopupState.Popped ||
			upcomingPopped == PopupState.Popped ||
			newStagePopped == PopupState.Popped ||
			consecutiveDaysPopped == PopupState.Popped)
		{
			thisPopup = originalPopupState;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// DoPopUpBox returning true means the box was dismissed. The state to close is chosen by
	/// title, so any title other than the two literals, such as the streak titles, closes
	/// consecutiveDaysPopped.
	/// </summary>
	private void CreatePopup(string title, string text)
	{
		// Depth 0 draws this box in front of GUI drawn at higher depths.
		GUI.depth = 0;
		if(DoPopUpBox(title, text, MenuScreen.PopUpType.largeNotification))
		{
			switch(title)
			{
			case "Upcoming Insight!":
				UnityEngine.Debug.Log("CLOSED!");
				upcomingPopped = PopupState.Closed;
				break;
				
			case "New Stage!":
				newStagePopped = PopupState.Closed;
				break;
				
			default:
				consecutiveDaysPopped = PopupState.Closed;
				break;	
			}
			
			firstFrame = false;
		}
	}
	
	private bool CheckForClientBirthday()
	{
		return false;
	}
	
	/// <summary>
	/// Only streaks of exactly 2, 5 and 10 show a popup. A streak of 3, or the -1 set in Start,
	/// hits default and closes the state.
	/// </summary>
	private void NumberOfConsecutiveDays()
	{
		switch(currentStreak)
		{
		case 2:
			CreatePopup("Welcome Back!", 
						MCP.Text(PopupStrings.ConsecutiveTwo));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"Welcome Back!",
					MCP.Text(PopupStrings.ConsecutiveTwo), "0"));
			}
			break;
			
		case 5:
			CreatePopup("5 Days!", 
						MCP.Text(PopupStrings.ConsecutiveFive));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"5 Days!",
					MCP.Text(PopupStrings.ConsecutiveFive), "0"));
			}
			break;
			
		case 10:
			CreatePopup("10 Days!", 
						MCP.Text(PopupStrings.ConsecutiveTen));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"10 Days!",
					MCP.Text(PopupStrings.ConsecutiveTen), "0"));
			}
			break;
			
		default:
			consecutiveDaysPopped = PopupState.Closed;
			break;
		}
	}
	
	/// <summary>
	/// True on day 28 of each 30-day block: days 28, 58, 88 and so on.
	/// </summary>
	private bool CheckForUpcomingInsight()
	{
		if(MCP.userInfo.currentZingDay%30 == 28)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True on days 1, 31, 61 and so on. Day 1 gives stage 0 in DisplayForNewStage, which has no
	/// case there and closes the state.
	/// </summary>
	private bool CheckForNewStage()
	{
		if(MCP.userInfo.currentZingDay%30 == 1)
		{
			return true;
		}
		
		return false;
	}
	
	// Displaying different popups
	private void DisplayBirthdayPopup()
	{
	}
	
	private void DisplayForUpcomingInsight()
	{
		// Integer division. For example, day 58 is stage 1 and shows UpcomingTwo. Day 208 is stage
		// 6, which has no popup and counts as closed.
		int stage = MCP.userInfo.currentZingDay/30;
		
		switch(stage)
		{
		case 0:
			CreatePopup("Upcoming Insight!", 
						MCP.Text(PopupStrings.UpcomingOne));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"Upcoming Insight!",
					MCP.Text(PopupStrings.UpcomingOne), "0"));
			}
			break;
			
		case 1:
			CreatePopup("Upcoming Insight!", MCP.Text(PopupStrings.UpcomingTwo));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"Upcoming Insight!",
					MCP.Text(PopupStrings.UpcomingTwo), "0"));
			}
			break;
			
		case 2:
			CreatePopup("Upcoming Insight!", MCP.Text(PopupStrings.UpcomingThree));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"Upcoming Insight!",
					MCP.Text(PopupStrings.UpcomingThree), "0"));
			}
			break;
			
		case 3:
			CreatePopup("Upcoming Insight!", MCP.Text(PopupStrings.UpcomingFour));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"Upcoming Insight!",
					MCP.Text(PopupStrings.UpcomingFour), "0"));
			}
			break;
			
		case 4:
			CreatePopup("Upcoming Insight!", MCP.Text(PopupStrings.UpcomingFive));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"Upcoming Insight!",
					MCP.Text(PopupStrings.UpcomingFive), "0"));
			}
			break;
			
		case 5:
			CreatePopup("Upcoming Insight!", MCP.Text(PopupStrings.UpcomingSix));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"Upcoming Insight!",
					MCP.Text(PopupStrings.UpcomingSix), "0"));
			}
			break;
			
		default:
			upcomingPopped = PopupState.Closed;
			break;
		}
	}
	
	/// <summary>
	/// For example, day 31 is stage 1 and shows StartTwo, day 151 is stage 5 and shows StartSix,
	/// and day 181 is stage 6 and falls to default.
	/// </summary>
	private void DisplayForNewStage()
	{
		int stage = MCP.userInfo.currentZingDay/30;
		
		switch(stage)
		{
		case 1:
			CreatePopup("New Stage!", MCP.Text(PopupStrings.StartTwo));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"New Stage!",
					MCP.Text(PopupStrings.StartTwo), "0"));
			}
			break;
			
		case 2:
			CreatePopup("New Stage!", MCP.Text(PopupStrings.StartThree));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"New Stage!",
					MCP.Text(PopupStrings.StartThree), "0"));
			}
			break;
			
		case 3:
			CreatePopup("New Stage!", MCP.Text(PopupStrings.StartFour));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"New Stage!",
					MCP.Text(PopupStrings.StartFour), "0"));
			}
			break;
			
		case 4:
			CreatePopup("New Stage!", MCP.Text(PopupStrings.StartFive));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"New Stage!",
					MCP.Text(PopupStrings.StartFive), "0"));
			}
			break;
			
		case 5:
			CreatePopup("New Stage!", MCP.Text(PopupStrings.StartSix));
			if(firstFrame)
			{ 
				StartCoroutine(MCP.SendSingleUserNotification(MCP.userInfo.username,
					MCP.userInfo.username,
					"New Stage!",
					MCP.Text(PopupStrings.StartSix), "0"));
			}
			break;
			
		default:
			newStagePopped = PopupState.Closed;
			break;
		}
	}
}
