/*
 * Draws a refer-a-friend form inside a panel that a caller supplies, then checks the email and
 * starts a send coroutine. The form collects a name, an email, a copy-to-self flag and a message.
 * The owning screen calls DrawRefer on each GUI pass with a group already begun. DrawRefer ends
 * that group so its popups draw in screen space, and it opens a full-screen group again before
 * returning. The fields isInvalidEmail and sendingPopup hold the form's state: a rejected address
 * shows a warning popup and disables the form until the popup is dismissed, and a send locks the
 * inputs until the user acknowledges "Message Sent", which resets the form.
 */
using UnityEngine;
using System;

public class ReferAFriend_Screen : MenuScreen
{
	string friendName = string.Empty;
	string friendEmail = string.Empty;

	bool copyToSelf;
	string messageText = "Here's the link to the ZingUp programme I'm excited about.";

	bool sendingPopup;

	Color darkBlue;
	bool isInvalidEmail;

	/// <summary>
	/// The lowercased address is matched against this pattern before any send, and an empty address
	/// is rejected before the match runs.
	/// </summary>
	string emailVerificationString = "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";

	void Start()
	{
		Init();

		darkBlue = new Color( 0.0586f, 0.227f, 0.297f );
	}

	// Update is called once per frame
	void Update () 
	{
	}
	
	public override void DoGUI()
	{
	}

	public void DrawRefer(Rect bottomPanel)
	{
		// While the invalid-email warning is up, every form control drawn below is disabled, so
		// only the popup takes input.
		if( isInvalidEmail )
			GUI.enabled = false;
		else
			GUI.enabled = true;

		GUI.Label( new Rect( 0, 0, bottomPanel.width, bottomPanel.height ), string.Empty, "BackPanel" );

		// The shared Label style is tinted for this form only and set back to white after the
		// inputs, so other screens using the skin are not affected.
		skin.GetStyle( "Label" ).normal.textColor = darkBlue;

		GUI.Label( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.02f, bottomPanel.width * 0.96f, bottomPanel.height * 0.1f ), "Tell A Friend About ZingUp", "Heading2Left" );
		GUI.Label( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.2f, bottomPanel.width * 0.3f, bottomPanel.height * 0.1f ), "Friend's Name:", "MainLabelLeft" );

		// During the tutorial or a pending send, each input is drawn as an empty label, so the
		// typed value is neither shown nor changed.
		if( MCP.isTutorial || sendingPopup )
			GUI.Label( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.35f, bottomPanel.width * 0.45f, bottomPanel.height * 0.1f ), string.Empty, "MainInput" );
		else
			friendName = GUI.TextField( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.35f, bottomPanel.width * 0.45f, bottomPanel.height * 0.11f ), friendName, "MainInput" );

		GUI.Label( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.525f, bottomPanel.width * 0.3f, bottomPanel.height * 0.1f ), "Friend's Email:", "MainLabelLeft" );

		if( MCP.isTutorial || sendingPopup )
			GUI.Label( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.65f, bottomPanel.width * 0.45f, bottomPanel.height * 0.1f ), string.Empty, "MainInput" );
		else
			friendEmail = GUI.TextField( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.65f, bottomPanel.width * 0.45f, bottomPanel.height * 0.11f ), friendEmail, "MainInput" );

		// The checkbox still shows its value here, but its result is discarded, so the flag cannot
		// change.
		if( MCP.isTutorial || sendingPopup )
			DoCheckBox( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.825f, bottomPanel.width * 0.45f, bottomPanel.height * 0.1f ), copyToSelf, "Send a copy of this email to myself" );
		else
			copyToSelf = DoCheckBox( new Rect( bottomPanel.width * 0.02f, bottomPanel.height * 0.825f, bottomPanel.width * 0.45f, bottomPanel.height * 0.1f ), copyToSelf, "Send a copy of this email to myself" );

		GUI.Label( new Rect( bottomPanel.width * 0.52f, bottomPanel.height * 0.2f, bottomPanel.width * 0.3f, bottomPanel.height * 0.1f ), "Message:", "MainLabelLeft" );

		if( ( MCP.isTutorial || sendingPopup ) )
			GUI.Label( new Rect( bottomPanel.width * 0.52f, bottomPanel.height * 0.35f, bottomPanel.width * 0.45f, bottomPanel.height * 0.4f ), string.Empty, "MainInputUpperLeft" );
		else
			messageText = GUI.TextArea( new Rect( bottomPanel.width * 0.52f, bottomPanel.height * 0.35f, bottomPanel.width * 0.45f, bottomPanel.height * 0.4f ), messageText, "MainInputUpperLeft" );

		skin.GetStyle( "Label" ).normal.textColor = Color.white;

		// The half-transparent tint marks the button as inert in the tutorial; a click is still
		// caught but is ignored below.
		if( MCP.isTutorial ) GUI.color = new Color( 1f, 1f, 1f, 0.5f );
		if( DoButton( new Rect( bottomPanel.width * 0.75f, bottomPanel.height * 0.85f, bottomPanel.width * 0.2f, bottomPanel.height * 0.1f ), "Send Message", "MainButton", true ) )
		{
			if( !MCP.isTutorial && !sendingPopup )
			{
				if( friendEmail != string.Empty && System.Text.RegularExpressions.Regex.IsMatch( friendEmail.ToLower(), emailVerificationString ) )
				{
					StartCoroutine( MCP.SendClientReferralEmail( friendEmail.ToLower(), friendName, copyToSelf, messageText ) );
					// The flag is set after the coroutine starts; it locks the inputs and sends
					// later passes into the sending popups.
					sendingPopup = true;
				}
				else
				{
					isInvalidEmail = true;
				}
			}
		}
		GUI.color = Color.white;



		// This closes the caller's group so the popups below are placed against the whole screen;
		// the BeginGroup at the end gives the caller's EndGroup a group to close.
		GUI.EndGroup();

		if( isInvalidEmail )
		{
			GUI.enabled = true;

			// Dismissing clears the flag, but GUI.enabled is forced false for the rest of this
			// pass either way.
			if( DoPopUpBox( "Invalid Email", "The E-Mail entered was invalid.\n Please try again.", PopUpType.warning ) )
			{
				isInvalidEmail = false;
				GUI.enabled = true;
			}

			GUI.enabled = false;
		}


		if( sendingPopup )
		{
			// While the transfer flag is set, the popup's return value is ignored, so the popup
			// cannot be dismissed until sending finishes.
			if( MCP.isTransmitting )
			{
				DoPopUpBox( string.Empty, "Sending...", PopUpType.notification );
			}
			else
			{
				if( DoPopUpBox( string.Empty, "Message Sent", PopUpType.notification ) )
				{
					// Acknowledging the sent message clears the name and email and restores the
					// default message; the copy-to-self flag keeps its value.
					sendingPopup = false;
					friendName = string.Empty;
					friendEmail = string.Empty;
					messageText = "Here's the link to the ZingUp programme I'm excited about.";
				}
			}
		}

		GUI.BeginGroup( new Rect( 0, 0, Screen.width, Screen.height ) );
	}

}
