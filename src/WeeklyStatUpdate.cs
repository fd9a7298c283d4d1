/*
 * Recomputes the user's health, charisma, loyalty and fellowship scores, plus drive for mentors,
 * by parsing the stored profile strings and adding points from activity counts held in MCP. It
 * reads from mentorProfile when the user is a mentor and from memberProfile otherwise, then writes
 * the new totals back to that same profile as strings. The static fields carry values between the
 * steps of one call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public static class WeeklyStatUpdate{

	/// <summary>
	/// Working totals for one UpdateStats call; the four shared scores are reloaded from the
	/// profile at the start of each call.
	/// </summary>
	private static int charismaPoints = 0;
	private static int loyaltyPoints = 0;
	private static int fellowshipPoints = 0;
	private static int drivePoints = 0;
	private static int healthPoints = 0;
		
	public static void UpdateStats(){

		// Returns before touching any state when no user is loaded.
		if (MCP.userInfo == null) {
			return;
		}
		if (MCP.userInfo.isMentor) {
			healthPoints = int.Parse (MCP.userInfo.mentorProfile.health);
			charismaPoints = int.Parse (MCP.userInfo.mentorProfile.charisma); 
			loyaltyPoints = int.Parse (MCP.userInfo.mentorProfile.loyalty);
			fellowshipPoints = int.Parse (MCP.userInfo.mentorProfile.fellowship);
			drivePoints = int.Parse (MCP.userInfo.mentorProfile.drive);
		} else {
			healthPoints = int.Parse (MCP.userInfo.memberProfile.health);
			charismaPoints = int.Parse (MCP.userInfo.memberProfile.charisma); 
			loyaltyPoints = int.Parse (MCP.userInfo.memberProfile.loyalty);
			fellowshipPoints = int.Parse (MCP.userInfo.memberProfile.fellowship);
		}

		healthPoints += MCP.userInfo.friend_list.friends.Count;
		// Integer division gives one health point per whole 1000 zing bits, so "2500" adds 2.
		healthPoints += int.Parse (MCP.userInfo.totalZingBits) / 1000;
		healthPoints += MCP.userInfo.memberProfile.myInventory.games.Count;
		foreach (MCP.Achievement a in MCP.achievements) {
			if(a.achieved){
				healthPoints ++;
			}
		}
		// The charisma point needs both a purchase and a message sent within the last 7 whole
		// days.
		if ((DateTime.Now - MCP.userInfo.lastPurchaseSent).Days < 7) {
			if((DateTime.Now - MCP.userInfo.lastMessageSent).Days < 7){
				charismaPoints ++;
			}
		}
		charismaPoints += int.Parse (MCP.userInfo.suggestionsSent);
		charismaPoints += MCP.userInfo.friend_list.friends.Count;
		int daysSinceCreated = (DateTime.Now - MCP.userInfo.created).Days;
		// Login days as a percentage of account age; currentZingDay 28 over 30 days gives 93.3,
		// which is above 90 and earns the loyalty point.
		float daysLoggedIn =  (float)((float)(MCP.userInfo.currentZingDay)/(float)daysSinceCreated)*100;
		if (daysLoggedIn > 90f) {
			loyaltyPoints++;
		}
		loyaltyPoints += int.Parse (MCP.userInfo.suggestionsSent);
		foreach (MCP.Achievement a in MCP.achievements) {
			if(a.achieved){
				loyaltyPoints ++;
			}
		}
		int totalMessages = 0 ;
		int viewedMessages = 0;
		foreach (MCP.ZingMessage z in MCP.zingMessages.messages) {
			totalMessages++;
			if (z.viewed == "true") {
				viewedMessages++;
			}
		}
		// The fellowship point is given only when more than 95% of messages are viewed; viewed is
		// compared against the string "true".
		float percentageMessagesViewed = ((float)viewedMessages/(float)totalMessages)*100;
		if (percentageMessagesViewed > 95f) {
			fellowshipPoints++;
		}
		fellowshipPoints += int.Parse (MCP.userInfo.suggestionsSent);

		if (MCP.userInfo.isMentor) {
			drivePoints += (int)(MCP.userInfo.totalZingGold / 1000);
			foreach (MCP.Achievement a in MCP.achievements) {
				if(a.achieved){
					drivePoints ++;
				}
			}
		}
		// Finds the smallest of the four shared scores; drive is not included.
		int lowest = int.MaxValue;
		if (healthPoints < lowest) {
			lowest = healthPoints;
		}
		if (charismaPoints < lowest) {
			lowest = charismaPoints;
		}
		if (loyaltyPoints < lowest) {
			lowest = loyaltyPoints;
		}
		if (fellowshipPoints < lowest) {
			lowest = fellowshipPoints;
		}
		// When both app and web logins fall within 30 days, one score gains a point: the first
		// lowest in the order health, charisma, loyalty, fellowship. With health 5, charisma 3 and
		// loyalty 3, charisma becomes 4.
		if ((DateTime.Now - MCP.userInfo.lastLoginApp).Days < 30) {
			if((DateTime.Now - MCP.userInfo.lastLoginWeb).Days < 30){
				if (healthPoints == lowest) {
					healthPoints ++;
				} else if (charismaPoints == lowest) {
					charismaPoints ++;
				} else if (loyaltyPoints == lowest) {
					loyaltyPoints ++;
				} else {
					fellowshipPoints ++;
				}
			}
		}

		if (MCP.userInfo.isMentor) {
			MCP.userInfo.mentorProfile.health = healthPoints.ToString ();
			MCP.userInfo.mentorProfile.charisma = charismaPoints.ToString ();
			MCP.userInfo.mentorProfile.loyalty = loyaltyPoints.ToString ();
			MCP.userInfo.mentorProfile.fellowship = fellowshipPoints.ToString ();
			MCP.userInfo.mentorProfile.drive = drivePoints.ToString ();
		} else {
			MCP.userInfo.memberProfile.health = healthPoints.ToString ();
			MCP.userInfo.memberProfile.charisma = charismaPoints.ToString ();
			MCP.userInfo.memberProfile.loyalty = loyaltyPoints.ToString ();
			MCP.userInfo.memberProfile.fellowship = fellowshipPoints.ToString ();
		}
		
	}
}
