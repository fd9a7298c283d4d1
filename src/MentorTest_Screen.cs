/*
 * Shows the mentor training test as a scroll list: each question's multiple-choice text and its
 * answers are drawn as labels one under another, and word-cloud items are not drawn. Close loads
 * the TeamResources_Screen scene.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MentorTest_Screen : MenuScreen
{
	Rect screenSize;
	Rect topPanel;
	public List<Mentor_Question> exam;
	Texture closeIconImage;
	float logoutButtonScale;
	float scrollContentHeight = 2000;

	void Start()
	{
		Init();
		// Junior users get a different close icon from the same Resources folder.
		if(MCP.isJunior)
		{
			closeIconImage = Resources.Load("JrAssets/GUI/icon_close") as Texture;
		}
		else
		{
			closeIconImage = Resources.Load("menuicon_logout") as Texture;
		}
	}

	void Update()
	{
		UpdateScreen();
	}

	public override void DoGUI ()
	{
		DoTitleBar("Mentor Training");
		DoSideGizmo(true);

		// Layout is rebuilt on the first frame and whenever the screen width changes.
		if(screenSize.width == 0 || Screen.width != screenSize.width)  
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			topPanel = new Rect(screenSize.width*0.11f, screenSize.height*0.1f, screenSize.width*0.78f, screenSize.height*0.875f);
		}

		GUI.Box(topPanel, string.Empty, "GlassBox");
		GUI.BeginGroup(topPanel);
		GUI.Label(new Rect((topPanel.width*0.1f), 0, screenSize.width*0.25f, screenSize.width*0.04f), "Test");


		// The content height follows the height of the questions and answers drawn on the
		// previous frame.
		scrollPosition = GUI.BeginScrollView(new Rect(topPanel.width*0.05f, topPanel.height*0.1f, topPanel.width*0.9f, topPanel.height*0.75f),
		                                     scrollPosition, new Rect (0, 0, topPanel.width*0.87f, scrollContentHeight), false, true);
		// Each label moves posHold down by a tenth of the panel height; with a 945-pixel panel a
		// question with four answers takes 5 * 94.5 = 472.5 pixels.
		float posHold = 0.0f;
		foreach(Mentor_Question question in exam)
		{
			// Each question's multipleChoice list and each item's answers list must be non-null,
			// or the foreach throws.
			foreach(ExamFramework.MultipleChoice multipleChoiceItem in question.multipleChoice)
			{
				GUI.Label(new Rect((topPanel.width*0.03f), posHold, topPanel.width*0.9f, topPanel.height*0.1f), multipleChoiceItem.question);
				posHold = posHold + (topPanel.height*0.1f);
				foreach(ExamFramework.Answer awns in multipleChoiceItem.answers)
				{
				GUI.Label(new Rect((topPanel.width*0.03f), posHold, topPanel.width*0.9f, topPanel.height*0.1f), awns.answer);
					posHold = posHold + (topPanel.height*0.1f);
				}
			}
		}
		scrollContentHeight = posHold;
		GUI.EndScrollView();

		if(DoButton(new Rect((topPanel.width - topPanel.width*0.145f), topPanel.height*0.925f, topPanel.width*0.135f, topPanel.width*0.0325f), "Close", "BlueButton", true))
		{
			Application.LoadLevel("TeamResources_Screen");
		}
		// The icon is drawn after the button, in a rect starting further left that overlaps the
		// button's left part.
		GUI.DrawTexture(new Rect((topPanel.width - topPanel.width*0.185f), topPanel.height*0.925f, topPanel.width*0.135f, topPanel.width*0.0325f), closeIconImage, ScaleMode.ScaleToFit);
		
		GUI.EndGroup();
	}

	[System.Serializable]
	public class Mentor_Question
	{
		public string title;
		public List<ExamFramework.MultipleChoice> multipleChoice;
		public List<ExamFramework.WordCloud> wordCloud;
	}
}
