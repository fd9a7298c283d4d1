/*
 * Draws a registration form of name, email, phone and note fields in a framed box, and sends those
 * values as a referral email request when Register is pressed. Layout rectangles are cached and
 * recalculated only when the screen width changes. The request result is only written to the log,
 * and the form and its fields stay unchanged afterward.
 */
using UnityEngine;
using System.Collections;

public class Register_Screen : MenuScreen {

	// Private vars
	//
	Rect screenSize;
	Rect loginGroupRect;
	Texture backgroundImage;
	Texture loginButtonImage;
	float elementHeight;
	/// <summary>
	/// rememberMe is not read anywhere in this class.
	/// </summary>
	bool rememberMe = false;

	/// <summary>
	/// Each field starts with its own prompt text; unedited fields are posted with that text as
	/// their value.
	/// </summary>
	public string emailToEdit = "Email address";
	public string firstNameToEdit = "First name";
	public string lastNameToEdit = "Last name";
	public string numberToEdit = "Telephone number";
	public string personalNoteToEdit = "Here's the link to the ZingUp programme I'm excited about.";
	
	// Unity runtime methods
	//
	void Start () {
		Init();
		loginButtonImage = Resources.Load("right_arrow") as Texture;

	}
	
	void Update () {
		// UpdateScreen is called every frame.
		UpdateScreen();
	}
	
	public override void DoGUI() {
		DoTitleBar("Register");
		DoSideGizmo(true);
		
		// Rebuilt on the first frame, when the width is 0, or on a width change; on a 1000x600
		// screen the group sits at (10, 60) sized 980x531 with rows 51 px high.
		if( screenSize.width == 0 || Screen.width != screenSize.width) {
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			elementHeight = screenSize.height * 0.085f;
			loginGroupRect = new Rect(screenSize.x + screenSize.width * 0.01f,
			                                screenSize.height * 0.1f,
			                                Screen.width - screenSize.width*0.02f, Screen.height * 0.885f);
		}
		

		GUI.Box(loginGroupRect, string.Empty, "GlassBox");
		GUI.BeginGroup(loginGroupRect);

		GUI.Label(new Rect(loginGroupRect.width * 0.015f, 0, loginGroupRect.width * 0.4f, elementHeight), "First Name");
		firstNameToEdit = GUI.TextField(new Rect(loginGroupRect.width * 0.015f, elementHeight, loginGroupRect.width * 0.4f, elementHeight), firstNameToEdit);

		GUI.Label(new Rect(loginGroupRect.width * 0.58f, 0, loginGroupRect.width * 0.4f, elementHeight), "Last Name");
		lastNameToEdit = GUI.TextField(new Rect(loginGroupRect.width * 0.58f, elementHeight, loginGroupRect.width * 0.4f, elementHeight), lastNameToEdit);

		GUI.Label(new Rect(loginGroupRect.width * 0.015f, elementHeight*2.0f, loginGroupRect.width - loginGroupRect.width * 0.03f, elementHeight), "Email");
		emailToEdit = GUI.TextField(new Rect(loginGroupRect.width * 0.015f, elementHeight * 3.0f, loginGroupRect.width - loginGroupRect.width * 0.03f, elementHeight), emailToEdit);

		GUI.Label(new Rect(loginGroupRect.width * 0.015f, elementHeight*4.0f, loginGroupRect.width - loginGroupRect.width * 0.03f, elementHeight), "Telephone number");
		numberToEdit = GUI.TextField(new Rect(loginGroupRect.width * 0.015f, elementHeight * 5.0f, loginGroupRect.width - loginGroupRect.width * 0.03f, elementHeight), numberToEdit);

		GUI.Label(new Rect(loginGroupRect.width * 0.015f, elementHeight*6.0f, loginGroupRect.width - loginGroupRect.width * 0.03f, elementHeight), "Personal Note");
		// The note uses a single-line TextField two rows tall.
		personalNoteToEdit = GUI.TextField(new Rect(loginGroupRect.width * 0.015f, elementHeight * 7.0f, loginGroupRect.width - loginGroupRect.width * 0.03f, elementHeight * 2.0f), personalNoteToEdit);

		if(DoButton(new Rect(loginGroupRect.width * 0.015f, elementHeight * 9.3f, loginGroupRect.width - loginGroupRect.width * 0.03f, elementHeight), "Register", "RedButton", true)) {
			// Each press starts another independent request, and no state blocks repeats while one
			// is in flight.
			StartCoroutine(SendClientReferralEmail());
		}
		// The arrow is drawn inside the group at a width-based x offset over the left end of the
		// Register button.
		GUI.DrawTexture(new Rect(screenSize.width * 0.02f, elementHeight * 9.4f, elementHeight * 0.75f, elementHeight * 0.75f), loginButtonImage, ScaleMode.ScaleToFit);
		GUI.EndGroup();
	}

	IEnumerator SendClientReferralEmail() {
		WWWForm form = new WWWForm();
		// Adding binary data makes WWWForm post as multipart/form-data.
		form.AddBinaryData ("binary", new byte[1]);
		form.AddField("guid", MCP.userInfo.guid);
		form.AddField("recipientEmail", emailToEdit);
		// First and last name are joined with one space into a single recipientName field.
		form.AddField("recipientName", firstNameToEdit+" "+lastNameToEdit);
		form.AddField("recipientNumber", numberToEdit);
		form.AddField("message", personalNoteToEdit);
		string SendClientReferralEmailURL = MCP.serverURL + "Messages/SendClientReferralEmail.php?";
		WWW hs_get = new WWW(SendClientReferralEmailURL, form);
		yield return hs_get;
		// Success and failure are only logged, and nothing on screen reflects the outcome.
		if (hs_get.error != null) {
			Debug.Log("SendClientReferralEmail(): ERROR: " + hs_get.error);
		} else {
			Debug.Log("SendClientReferralEmail(): Success: " + hs_get.text);
		}	
	}

}
