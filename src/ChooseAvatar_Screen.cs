/*
 * Lets the user pick a coach avatar by gender and by one of three variants, and previews the
 * matching child model under an avatar camera. Start finds or loads the camera and shows one
 * preset model. DoGUI's arrow buttons change maleAvatar and coachNumber. Each Update then
 * activates the child whose name GetCoachName builds from those values and hides the other
 * Character-layer children. Pressing Select moves to Finish and starts UpdateSettings, which saves
 * the choices and waits for the profile update. Once isUpdating clears, Update hides the model and
 * loads the main screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChooseAvatar_Screen : MenuScreen {

	private GameObject currentCoachObject;
	private InternalState internalState;
	private int coachNumber;
	private Rect screenSize;
	private Rect leftPanelRect;
	private Texture leftArrowTex;
	private Texture rightArrowTex;
	private GameObject avatarCamera;
	/// <summary>
	/// Starts true so the Finish state waits until UpdateSettings has finished the profile update.
	/// </summary>
	private bool isUpdating = true;

	private enum InternalState {
		Select,
		Finish,
		Done
	}

	// Use this for initialization
	void Start () {
		Init();


		// An already present tagged camera is reused; the prefab is only instantiated when none is
		// found.
		avatarCamera = GameObject.FindWithTag("AvatarCamera");

		if (avatarCamera == null)
		{
			avatarCamera = Instantiate(Resources.Load("NewAvatarCamera")) as GameObject;

		}

		avatarCamera.transform.position = new Vector3(-0.75f, 1.81f, -1.38f);
		avatarCamera.GetComponent<Camera>().enabled = false;

		foreach(Transform child in avatarCamera.transform)
		{
			if (child.name == "cauc_f2_D")
			{
				Debug.Log("Found F");
				currentCoachObject = child.gameObject;
				currentCoachObject.transform.localPosition = new Vector3(-0.71f, -1.66f, 1.14f);
				currentCoachObject.transform.localEulerAngles = new Vector3(0, 120, 0);
				currentCoachObject.GetComponent<Animator>().CrossFade("Idle 02", 1);
				currentCoachObject.SetActive(true);
			}
		}

		leftArrowTex = Resources.Load("GUI/NewGUI/arrow2_left") as Texture;
		rightArrowTex = Resources.Load("GUI/NewGUI/arrow2_right") as Texture;

		internalState = InternalState.Select;
	}

	/// <summary>
	/// Maps coachNumber to a prefix, then appends the gender letter and suffix. For example,
	/// coachNumber 1 with maleAvatar true gives "afric_m2_D". A value outside 0–2 gets no prefix,
	/// giving only "m2_D" or "f2_D".
	/// </summary>
	string GetCoachName()
	{
		string coachName = string.Empty;

		switch(coachNumber)
		{
		case 0:
			coachName = "cauc_";
			break;
		case 1:
			coachName = "afric_";
			break;
		case 2:
			coachName = "asian_";
			break;
		}
		coachName += (maleAvatar) ? "m" : "f";
		coachName += "2_D";

		return coachName;
	}

	// Update is called once per frame
	void Update () {
		switch(internalState)
		{
		case InternalState.Select:
			foreach(Transform child in avatarCamera.transform)
			{
				if (child.name == GetCoachName())
				{
					// True only when a different child was chosen or it was inactive, so the
					// crossfade restarts on a switch rather than every frame.
					bool coachChanged = currentCoachObject != child.gameObject || !child.gameObject.activeSelf;
					currentCoachObject = child.gameObject;
					currentCoachObject.SetActive(true);
					currentCoachObject.transform.localPosition = new Vector3(-0.72f, -1.6f, 1.19f);
					currentCoachObject.transform.localEulerAngles = new Vector3(0, 120, 0);
					if (coachChanged)
						currentCoachObject.GetComponent<Animator>().CrossFade("Idle 02", 1);
				}

				else if(child.gameObject.layer == LayerMask.NameToLayer("Character")) // set all other characters to fals
				{
					// Only children on the Character layer are hidden, so other children of the
					// camera are left as they are.
					child.gameObject.SetActive(false);
				}
			}
			break;


		case InternalState.Finish:
			// Leaves the screen only after UpdateSettings has cleared isUpdating.
			if(!isUpdating)
			{
				currentCoachObject.SetActive(false);
				Application.LoadLevel ("Main_Screen_Blank");
			}
			break;
		}

	}



	public override void DoGUI () 
	{
		DoTitleBar("Select Coach");

		float buttonSpacer = 0;

		// Rects are rebuilt on the first draw or when the screen width changes; a change in height
		// alone does not trigger this.
		if(screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			// For a 1000x800 screen this gives x 20, y 160, width 960 and height 640 − 20 = 620.
			leftPanelRect = new Rect(screenSize.width * 0.02f, screenSize.height * 0.2f, screenSize.width * 0.96f, screenSize.height * 0.8f - screenSize.width * 0.02f);
			Debug.Log("Hit resize");
		}

		switch(internalState)
		{
		case InternalState.Select:
			GUI.BeginGroup(leftPanelRect);
			GUI.Label(new Rect(leftPanelRect.width * 0.075f, leftPanelRect.height * 0.275f, GUI.skin.GetStyle("BoxCenterCyan").CalcSize(new GUIContent("Gender:")).x * 1.2f, leftPanelRect.height * 0.1f), "Gender:", "BoxCenterCyan");
			GUI.Label(new Rect(leftPanelRect.width * 0.075f, leftPanelRect.height * 0.575f, GUI.skin.GetStyle("BoxCenterCyan").CalcSize(new GUIContent("Coach:")).x * 1.2f, leftPanelRect.height * 0.1f), "Coach:", "BoxCenterCyan");

			buttonSpacer += leftPanelRect.height * 0.1f;
			GUI.color = colorZingMagenta;
			if(DoButton(new Rect(leftPanelRect.width * 0.2f, leftPanelRect.height * 0.25f, leftPanelRect.width * 0.075f, leftPanelRect.height * 0.175f), leftArrowTex, "TransparentButton"))
			{
				// With only two genders, either arrow simply toggles, and the choice is written to
				// PlayerPrefs at once.
				maleAvatar = !maleAvatar;
				if (maleAvatar)
					PlayerPrefs.SetInt("TodaysActivityVideoGender", (int)MaleFemaleSetting.Male);
				else
					PlayerPrefs.SetInt("TodaysActivityVideoGender", (int)MaleFemaleSetting.Female);
			}
			if(DoButton(new Rect(leftPanelRect.width * 0.725f, leftPanelRect.height * 0.25f, leftPanelRect.width * 0.075f, leftPanelRect.height * 0.175f), rightArrowTex, "TransparentButton"))
			{
				maleAvatar = !maleAvatar;
				if (maleAvatar)
					PlayerPrefs.SetInt("TodaysActivityVideoGender", (int)MaleFemaleSetting.Male);
				else
					PlayerPrefs.SetInt("TodaysActivityVideoGender", (int)MaleFemaleSetting.Female);
			}

			if(DoButton(new Rect(leftPanelRect.width * 0.2f, leftPanelRect.height * 0.55f, leftPanelRect.width * 0.075f, leftPanelRect.height * 0.175f), leftArrowTex, "TransparentButton"))
			{
				// coachNumber wraps within 0–2: left from 0 gives 2, and right from 2 gives 0.
				coachNumber--;
				if(coachNumber < 0)
				{
					coachNumber = 2;
				}
			}
			if(DoButton(new Rect(leftPanelRect.width * 0.725f, leftPanelRect.height * 0.55f, leftPanelRect.width * 0.075f, leftPanelRect.height * 0.175f), rightArrowTex, "TransparentButton"))
			{
				coachNumber++;
				if(coachNumber > 2)
				{
					coachNumber = 0;
				}
			}

			GUI.color = Color.white;

			if(DoButton(new Rect(leftPanelRect.width * 0.4f, leftPanelRect.height * 0.85f, leftPanelRect.width * 0.2f, leftPanelRect.height * 0.1f), "Select", "MainButton"))
			{
				// Changing state first stops the Select buttons from drawing, so Select cannot
				// start a second update.
				internalState = InternalState.Finish;
				StartCoroutine(UpdateSettings());
			}
			GUI.EndGroup();
			break;

		case InternalState.Finish:
			break;
		}
	}

	IEnumerator UpdateSettings()
	{
		if(maleAvatar)
			PlayerPrefs.SetInt("TodaysActivityVideoGender", (int)MaleFemaleSetting.Male);
		else
			PlayerPrefs.SetInt("TodaysActivityVideoGender", (int)MaleFemaleSetting.Female);

		PlayerPrefs.SetInt("CoachNumber", coachNumber);
		// Saves the name of the active model, which Update keeps in step with GetCoachName.
		PlayerPrefs.SetString("CoachName", currentCoachObject.name);

		MCP.userInfo.memberProfile.tutorialStep = "2";
		// Yielding on the nested coroutine waits for the profile update to finish before
		// isUpdating is cleared.
		yield return StartCoroutine(MCP.UpdateMemberProfile(false));
		isUpdating = false;
	}
}
