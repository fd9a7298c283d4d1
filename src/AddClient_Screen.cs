/*
 * Shows a form for introducing a client by name and email with a message and a send-to-self
 * option, and posts it to the server. DoGUI is a state machine over InternalState: main draws the
 * form, sending shows a wait popup, and sent shows the outcome. The send coroutines and DoGUI
 * share the isSending and sendFailed flags, and the coroutine writes them while DoGUI polls them
 * each frame. During the tutorial the inputs are drawn as empty inert boxes, the send button does
 * nothing, and a coach popup is shown instead.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class AddClient_Screen : MyZingTeam_Screen {

	// Private vars
	//
	Rect screenSize;
	Rect topPanelRect;
	/// <summary>
	/// Row unit for the whole layout, 8.5% of screen height; every y offset in the form is a
	/// multiple of it.
	/// </summary>
	float elementHeight;
	/// <summary>
	/// Restored to messageBodyDefault in Start and after a successful send is dismissed.
	/// </summary>
	string messageBody;
	string messageBodyDefault = "Here's the link to the ZingUp programme I'm excited about.";
	string contactEmail = string.Empty;
	string contactName = string.Empty;
	/// <summary>
	/// Posted as bool.ToString(), so the server receives "True" or "False".
	/// </summary>
	bool sendToSelf;

	/// <summary>
	/// Flow is main (form), then sending (wait popup) while the request runs, then sent
	/// (confirmation or failure), then back to main with the fields reset after a success.
	/// </summary>
	enum InternalState {
		main,
		sending,
		sent,
	}

	InternalState internalState;
	/// <summary>
	/// Raised by a send coroutine before its first yield and lowered once the response arrives,
	/// whether or not it failed; the sending state polls it to know when to move on.
	/// </summary>
	bool isSending;
	/// <summary>
	/// Set only by the send coroutines on a network error, and read and then cleared when the sent
	/// popup is dismissed.
	/// </summary>
	bool sendFailed;
	/// <summary>
	/// Matched case-insensitively against contactEmail before any request starts; an empty address
	/// is rejected without running the match.
	/// </summary>
	string emailVerificationString = "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";
	/// <summary>
	/// While true the form is drawn disabled underneath the invalid-email popup, and dismissing
	/// that popup clears it.
	/// </summary>
	bool isInvalidEmail;

	// Unity runtime methods
	//
	void Start() {
		Init();
		SetState(AmbCentralState.addClient);
		// The avatar is repositioned only when a profile exists and records a tutorial step above
		// zero.
		if(MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.memberProfile.tutorialStep != null && int.Parse(MCP.userInfo.memberProfile.tutorialStep) > 0) {
			this.HideAllAvatars();
			this.ShowAndMoveAvatar(maleAvatar, new Vector3(-0.7f, -1.95f, 1.3f));
		}
		messageBody = messageBodyDefault;
	}
	
	public override void DoGUI() {

		// Disabling the GUI before base.DoGUI and the form leaves them visible but inert while the
		// invalid-email popup is up.
		if(isInvalidEmail) {
			GUI.enabled = false;
		} else {
			GUI.enabled = true;
		}
		base.DoGUI();

		// Layout is rebuilt on the first frame, when the width is still 0, and whenever the width
		// changes. For example, a 1000x600 screen with a bottomPanelSpacer of 0 gives a panel at
		// (20, 80) sized 960x500, with elementHeight 51.
		if( screenSize.width == 0 || Screen.width != screenSize.width) {
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			topPanelRect = new Rect(Screen.width * 0.02f, Screen.height * 0.1f + bottomPanelSpacer + Screen.width * 0.02f, Screen.width * 0.96f, Screen.height - (Screen.height * 0.1f + bottomPanelSpacer + Screen.width * 0.02f) - (Screen.width * 0.02f));
			elementHeight = screenSize.height * 0.085f;
		}

		switch(internalState) {
			case InternalState.main:

				GUI.Box(topPanelRect, string.Empty, "BackPanel");
				GUI.BeginGroup(topPanelRect);

				GUI.Label(new Rect(topPanelRect.width * 0.01f, elementHeight * 0.5f, topPanelRect.width * 0.2f + GUI.skin.label.CalcSize(new GUIContent("INTRODUCE A CLIENT")).x, elementHeight), "INTRODUCE A CLIENT", "Heading2Left");

				GUI.Label(new Rect(topPanelRect.width * 0.01f, elementHeight * 2f, topPanelRect.width * 0.05f + GUI.skin.label.CalcSize(new GUIContent("Client's Name:")).x, elementHeight), "Client's Name:", "MainLabelLeft");
				// In the tutorial each input is replaced by an empty label in the field style, so
				// nothing can be typed.
				if(MCP.isTutorial) {
					GUI.Label(new Rect(topPanelRect.width * 0.01f, elementHeight * 2.9f, topPanelRect.width * 0.48f, elementHeight * 0.6f), string.Empty, "TextField");
				} else {
					contactName = GUI.TextField(new Rect(topPanelRect.width * 0.01f, elementHeight * 2.9f, topPanelRect.width * 0.48f, elementHeight * 0.6f), contactName, "MainInput");
				}

				GUI.Label(new Rect(topPanelRect.width * 0.01f, elementHeight * 4f, topPanelRect.width * 0.05f + GUI.skin.label.CalcSize(new GUIContent("Client's Email:")).x, elementHeight), "Client's Email:", "MainLabelLeft");
				if(MCP.isTutorial) {
					GUI.Label(new Rect(topPanelRect.width * 0.01f, elementHeight * 4.9f, topPanelRect.width * 0.48f, elementHeight * 0.6f), string.Empty, "TextField");
				} else {
					contactEmail = GUI.TextField(new Rect(topPanelRect.width * 0.01f, elementHeight * 4.9f, topPanelRect.width * 0.48f, elementHeight * 0.6f), contactEmail, "MainInput");
				}

				GUI.Label(new Rect(topPanelRect.width * 0.51f, elementHeight * 2f, topPanelRect.width * 0.05f + GUI.skin.label.CalcSize(new GUIContent(MCP.Text(1106))).x, elementHeight), MCP.Text(1106), "MainLabelLeft");
				if(MCP.isTutorial) {
					GUI.Label(new Rect(topPanelRect.width * 0.51f, elementHeight * 2.9f, topPanelRect.width * 0.48f, elementHeight * 4.3f), string.Empty, "TextField");
				} else {
					messageBody = GUI.TextArea(new Rect(topPanelRect.width * 0.51f, elementHeight * 2.9f, topPanelRect.width * 0.47f, elementHeight * 2.55f), messageBody, "MainInputUpperLeft");
				}

				TextAnchor alignmentCache;
				alignmentCache = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.MiddleLeft;
				if(MCP.isTutorial) {
					// The checkbox is still drawn in the tutorial, but its result is discarded, so
					// sendToSelf stays unchanged.
					DoCheckBox(new Rect(topPanelRect.width * 0.01f, elementHeight * 6f, topPanelRect.width * 0.82f, elementHeight * 0.8f), sendToSelf, "   Send a copy of this email to yourself");
				} else {
					sendToSelf = DoCheckBox(new Rect(topPanelRect.width * 0.01f, elementHeight * 6f, topPanelRect.width * 0.82f, elementHeight * 0.8f), sendToSelf, "   Send a copy of this email to yourself");
				}
				GUI.skin.label.alignment = alignmentCache;

				if(MCP.isTutorial) {
					// Half alpha dims the button in the tutorial; the && !MCP.isTutorial test
					// below ignores its clicks.
					GUI.color = new Color(1f, 1f, 1f, 0.5f);
				}
				if(DoButton(new Rect(topPanelRect.width * 0.65f, elementHeight * 7.6f, topPanelRect.width * 0.33f, elementHeight), "  " + MCP.Text(1107), "MainButton", true) && !MCP.isTutorial) {
					if(contactEmail != string.Empty && Regex.IsMatch(contactEmail, emailVerificationString, RegexOptions.IgnoreCase)) {
						// StartCoroutine runs the coroutine up to its first yield at once, so
						// isSending is already true before the state becomes sending; otherwise
						// the sending state would jump straight to sent.
						StartCoroutine(SendClientAmbassadorReferralEmail());
						internalState = InternalState.sending;
					} else {
						isInvalidEmail = true;
					}
				}
				GUI.color = Color.white;

				GUI.EndGroup();
				break;

			case InternalState.sending:
				// alignmentCache was declared in the main case; C# case sections share one scope,
				// so it is reused here.
				alignmentCache = GUI.skin.label.alignment;
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				DoPopUpBox(string.Empty, "Sending Referral Email.", PopUpType.notification);
				GUI.skin.label.alignment = alignmentCache;
			
				// The sent popup tells whether the request succeeded or failed.
				if(!isSending) {
					internalState = InternalState.sent;
				}
				break;

			case InternalState.sent:
				// The same popup serves both outcomes: title, text and popup type are all chosen
				// from sendFailed.
				if(DoPopUpBox(sendFailed ? "Message Not Sent" : "Message Sent", sendFailed ? "Your referral could not be sent.\n Please try again." : "Your referral has been sent.", sendFailed ? PopUpType.warning : PopUpType.notification)) {
					internalState = InternalState.main;
					// Clearing happens only when the confirmation is dismissed, so the request
					// already sent the values it read; a failed send keeps them for another try.
					if(!sendFailed) {
						messageBody = messageBodyDefault;
						contactName = contactEmail = string.Empty;
						sendToSelf = false;
					}
					sendFailed = false;
				}
				break;

		}

		// The coach popup and guide arrow are drawn after the state switch so they appear over the
		// form.
		if(MCP.isTutorial) {
			DoCoachPopup(new Rect(Screen.width * 0.375f, Screen.height * 0.635f, Screen.width * 0.3f, Screen.height * 0.325f), Screen.height * 0.7f, MCP.Text(5728), true, false);
			GUI.DrawTexture(new Rect(Screen.width * 0.025f, Screen.height * 0.075f, Screen.width * 0.1f, Screen.height * 0.15f), guidedArrowTex);
		}

		// GUI is re-enabled only while the popup is drawn so that its button responds, then
		// disabled again for whatever is drawn after DoGUI.
		if(isInvalidEmail) {
			GUI.enabled = true;
			if(DoPopUpBox("Invalid Email", "The E-Mail entered was invalid.\n Please try again.", PopUpType.warning)) {
				isInvalidEmail = false;
				GUI.enabled = true;
			}
			GUI.enabled = false;
		}
	}

	/// <summary>
	/// Posts the same five fields as SendClientAmbassadorReferralEmail to a different endpoint and
	/// drives the same isSending and sendFailed flags.
	/// </summary>
	IEnumerator SendClientReferralEmail() {
		isSending = true;
		WWWForm form = new WWWForm();
		form.AddField("guid", MCP.userInfo.guid);
		form.AddField("recipientEmail", contactEmail);
		form.AddField("recipientName", contactName);
		form.AddField("sendToSelf", sendToSelf.ToString());
		form.AddField("message", messageBody);
		string SendClientReferralEmailURL = MCP.serverURL + "Messages/SendClientReferralEmail.php?";
		WWW hs_get = new WWW(SendClientReferralEmailURL, form);
		yield return hs_get;
		if (hs_get.error != null) {
			Debug.Log("SendClientReferralEmail(): ERROR: " + hs_get.error);
			sendFailed = true;
		} else {
			Debug.Log("SendClientReferralEmail(): Success: " + hs_get.text);
		}	
		isSending = false;
	}

	/// <summary>
	/// The send button starts this coroutine. It reads the field values when called, so edits made
	/// while the request is in flight are not included.
	/// </summary>
	IEnumerator SendClientAmbassadorReferralEmail() {
		isSending = true;
		WWWForm form = new WWWForm();
		form.AddField("guid", MCP.userInfo.guid);
		form.AddField("recipientEmail", contactEmail);
		form.AddField("recipientName", contactName);
		form.AddField("sendToSelf", sendToSelf.ToString());
		form.AddField("message", messageBody);
		string SendClientReferralEmailURL = MCP.serverURL + "Messages/SendClientAmbassadorEmail.php?";
		WWW hs_get = new WWW(SendClientReferralEmailURL, form);
		yield return hs_get;
		if (hs_get.error != null) {
			Debug.Log("SendAmbassadorClientReferralEmail(): ERROR: " + hs_get.error);
			sendFailed = true;
		} else {
			Debug.Log("SendAmbassadorClientReferralEmail(): Success: " + hs_get.text);
		}	
		isSending = false;
	}

	public override void Back () {
		if(MCP.isTutorial) {
			// Leaving from the tutorial records step "16", starts the profile update, and then
			// loads the blank main screen.
			MCP.userInfo.memberProfile.tutorialStep = "16";
			StartCoroutine(MCP.UpdateMemberProfile(false));
			Application.LoadLevel("Main_Screen_Blank");
		} else {
			Application.LoadLevel("ZingSocial_Screen");
		}
	}

	public override void EndGUI() {
		// The base EndGUI is skipped during the tutorial.
		if(!MCP.isTutorial) {
			base.EndGUI();
		}
	}

}
