/*
 * Draws the high score table for the current game. Start reads the game name and sets the display
 * state, Update drags the scroll area by touch, and DoGUI draws the table each GUI pass. DoGUI
 * draws difficulty tabs and sort buttons, then the rows of the shared MCP.highScores.highScores
 * list whose difficulty matches the selected tab. The sort buttons reorder that shared list in
 * place, so the new order lasts for later frames. A second state shows one entry of
 * MCP.zingMessages.messages, chosen by selectedMessageIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighScores_Screen : MenuScreen
{
	public string gameName;

	// rects
	private Rect screenSize;
	/// <summary>
	/// These sizes are computed in DoGUI only on the first pass or after Screen.width changes. A
	/// change in height alone does not recompute them.
	/// </summary>
	private Rect backPanelRect;
	private float buttonWidth;
	private float buttonHeight;
	private float borderPanel;
	private Rect topPanelRect;
	private float elementHeight;

	/// <summary>
	/// Selects both the sort applied to the list and the field compared when detecting tied places.
	/// </summary>
	private enum OrderBy
	{
		time,
		score
	}
	/// <summary>
	/// Starts as score, but no sort runs until a sort button is pressed. Until then rows appear in
	/// the list's existing order.
	/// </summary>
	private OrderBy order = OrderBy.score;

	/// <summary>
	/// DoGUI switches on this value. displayContacts draws the score table, readPM draws a message,
	/// and contactContact draws nothing in the main panel.
	/// </summary>
	enum InternalState
	{
		displayContacts,
		contactContact,
		sendPM,
		readPM
	}
	/// <summary>
	/// Index into MCP.zingMessages.messages that the readPM state displays. It must be in range
	/// whenever that state is active.
	/// </summary>
	private int selectedMessageIndex;	

	/// <summary>
	/// Content height of the score rows, measured during the previous GUI pass. It sizes the scroll
	/// view in the next pass, so a change in row count shows up one frame late.
	/// </summary>
	private float offset;

	void Start ()
	{
		Init ();
		// assign name of scene for high scores page header
		gameName = MCP.gameName;

		internalState = InternalState.displayContacts;	
	}
	
	void Update ()
	{
		UpdateScreen ();	

		// These are fresh locals on every frame, so anything HandleTouchRects writes to them is
		// dropped after the call. Only scrollPosition, which is not declared in this class,
		// carries over between frames.
		float touchTime = 0; Vector2 scrollVelocity = Vector2.zero; 
		HandleTouchRects (backPanelRect, ref touchTime, ref scrollVelocity, ref scrollPosition);
	}

	//reference to GUI variables
	private GameBaseMenu.Difficulty selectedDifficulty = GameBaseMenu.Difficulty.Easy;
	/// <summary>
	/// Set to displayContacts in Start, so the score table is the first view.
	/// </summary>
	private InternalState internalState;

	public override void DoGUI ()
	{		
		DoTitleBar (gameName + " " + MCP.Text (1743));
		DoSideGizmo (true);

		// calc rects
		if (screenSize.width == 0 || Screen.width != screenSize.width)
		{
			screenSize = new Rect (0, 0, Screen.width, Screen.height);		
			// For this game the panels start at 10% of the height instead of 17.5%, because the
			// difficulty tabs at 10% are not drawn. The selected difficulty then stays Easy.
			if (gameName.ToLower () == "honeycomb hex")
			{
				backPanelRect = new Rect (screenSize.width * 0.02f, Screen.height * 0.1f + Screen.width * 0.02f, Screen.width * 0.96f, Screen.height - Screen.height * 0.1f - Screen.width * 0.04f);
				topPanelRect = new Rect (screenSize.width * 0.11f, screenSize.height * 0.1f, screenSize.width * 0.78f, screenSize.height * 0.875f);
			}
			else
			{
				backPanelRect = new Rect (screenSize.width * 0.02f, Screen.height * 0.175f + Screen.width * 0.02f, Screen.width * 0.96f, Screen.height - Screen.height * 0.175f - Screen.width * 0.04f);
				topPanelRect = new Rect (screenSize.width * 0.11f, screenSize.height * 0.175f, screenSize.width * 0.78f, screenSize.height * 0.8f);
			}

			// The three tabs share 96% of the width equally. On a 1000 px wide screen each tab is
			// 320 px, starting 20 px from the left edge.
			buttonWidth = screenSize.width * 0.96f / 3;
			buttonHeight = screenSize.height * 0.075f;
			borderPanel = screenSize.width * 0.02f;
			elementHeight = screenSize.height * 0.085f;
			
		}	

		// background panel
		GUI.Box (backPanelRect, "", "BackPanel");

		// draw main high scores panel
		switch (internalState)
		{
			// display all high score labels in the array pulled from server
			case InternalState.displayContacts:	
				// With no user info the else branch still opens a group. That keeps the single
				// GUI.EndGroup below balanced in both branches.
				if (MCP.userInfo != null)
				{
					//set buttons style
					GUIStyle buttonStyle;
					
					// display difficulty buttons	
					if ((int)selectedDifficulty == (int)GameBaseMenu.Difficulty.Easy)
					{
						buttonStyle = (GUIStyle)GUI.skin.GetStyle ("TabLeftMagenta");		
					}
					else
					{
						buttonStyle = (GUIStyle)GUI.skin.GetStyle ("TabLeftMain");
					}
					if (gameName.ToLower () != "honeycomb hex")
					{
						if (DoButton (new Rect (borderPanel, (float)screenSize.height * 0.1f, buttonWidth, buttonHeight), GameBaseMenu.Difficulty.Easy.ToString (), buttonStyle, true))
						{
							selectedDifficulty = GameBaseMenu.Difficulty.Easy;
						}
						if (selectedDifficulty == GameBaseMenu.Difficulty.Medium)
						{
							buttonStyle = (GUIStyle)GUI.skin.GetStyle ("TabCenterMagenta");		
						}
						else
						{
							buttonStyle = (GUIStyle)GUI.skin.GetStyle ("TabCenterMain");		
						}
						if (DoButton (new Rect (borderPanel + buttonWidth, screenSize.height * 0.1f, buttonWidth, buttonHeight), GameBaseMenu.Difficulty.Medium.ToString (), buttonStyle, true))
						{
							selectedDifficulty = GameBaseMenu.Difficulty.Medium;
						}
						if (selectedDifficulty == GameBaseMenu.Difficulty.Hard)
						{
							buttonStyle = (GUIStyle)GUI.skin.GetStyle ("TabRightMagenta");		
						}
						else
						{
							buttonStyle = (GUIStyle)GUI.skin.GetStyle ("TabRightMain");		
						}
						if (DoButton (new Rect (borderPanel + buttonWidth * 2, screenSize.height * 0.1f, buttonWidth, buttonHeight), GameBaseMenu.Difficulty.Hard.ToString (), buttonStyle, true))
						{
							selectedDifficulty = GameBaseMenu.Difficulty.Hard;
						}	
					}
					
					GUI.BeginGroup (topPanelRect);
					// The label alignment and MainLabelLeft text colour belong to the shared skin.
					// They are saved here and restored after the header so the changes do not leak
					// into other GUI drawing.
					TextAnchor prevAnchor = GUI.skin.label.alignment;
					GUI.skin.label.alignment = TextAnchor.MiddleLeft;
					Color prevText = GUI.skin.GetStyle ("MainLabelLeft").normal.textColor;
					GUI.skin.GetStyle ("MainLabelLeft").normal.textColor = Color.white;
					GUI.Box (new Rect (topPanelRect.width * 0.01f, topPanelRect.width * 0.04f, topPanelRect.width * 0.9f, topPanelRect.width * 0.05f), MCP.Text (1744), GUI.skin.GetStyle ("MainLabelLeft"));
					GUI.Box (new Rect (topPanelRect.width * 0.11f, topPanelRect.width * 0.04f, topPanelRect.width * 0.29f, topPanelRect.width * 0.05f), MCP.Text (1745), GUI.skin.GetStyle ("MainLabelLeft"));
					GUI.Box (new Rect (topPanelRect.width * 0.41f, topPanelRect.width * 0.04f, topPanelRect.width * 0.24f, topPanelRect.width * 0.05f), MCP.Text (1746), GUI.skin.GetStyle ("MainLabelLeft"));
					// The active sort is shown as a plain label and the inactive one as a button.
					// Only the inactive one can be clicked.
					if (order == OrderBy.score)
					{
						GUI.Label (new Rect (topPanelRect.width * 0.34f, topPanelRect.width * 0.04f, topPanelRect.width * 0.2f, topPanelRect.width * 0.05f), "Sort by score", "MainButtonMagenta");
					}
					else if (DoButton (new Rect (topPanelRect.width * 0.34f, topPanelRect.width * 0.04f, topPanelRect.width * 0.2f, topPanelRect.width * 0.05f), "Sort by score", "MainButton", true))
					{
						if (order != OrderBy.score)
						{
							MCP.highScores.highScores.Sort (delegate(MCP.Score a, MCP.Score b)
							{
								// Sorts descending by score. Both scores are parsed with
								// int.Parse, so each score string must be integer text.
								return int.Parse (b.score).CompareTo (int.Parse (a.score));
							});
							order = OrderBy.score;
						}
					}
					GUI.Box (new Rect (topPanelRect.width * 0.66f, topPanelRect.width * 0.04f, topPanelRect.width * 0.29f, topPanelRect.width * 0.05f), MCP.Text (1747), GUI.skin.GetStyle ("MainLabelLeft")); 
					if (order == OrderBy.time)
					{
						GUI.Label (new Rect (topPanelRect.width * 0.6f, topPanelRect.width * 0.04f, topPanelRect.width * 0.2f, topPanelRect.width * 0.05f), "Sort by time", "MainButtonMagenta");
					}
					else if (DoButton (new Rect (topPanelRect.width * 0.6f, topPanelRect.width * 0.04f, topPanelRect.width * 0.2f, topPanelRect.width * 0.05f), "Sort by time", "MainButton", true))
					{
						if (order != OrderBy.time)
						{
							MCP.highScores.highScores.Sort (delegate(MCP.Score a, MCP.Score b)
							  {
								// Sorts ascending by time, so the shortest time comes first.
								return float.Parse (a.time).CompareTo (float.Parse (b.time));
							});
							order = OrderBy.time;
						}
					}

					GUI.skin.GetStyle ("MainLabelLeft").normal.textColor = prevText;
					GUI.skin.label.alignment = prevAnchor;					
							
					// Keeps the scroll content at least 85% of the panel height. With a 600 px
					// panel and a measured offset of 300, the content height is 510.
					float yOffset = offset < topPanelRect.height * 0.85f ? topPanelRect.height * 0.85f : offset;


					// Only rows for the selected difficulty are listed, compared against the
					// enum's name text.
					List<MCP.Score> highScoresList = MCP.highScores.highScores.FindAll (delegate(MCP.Score x) {
						return x.difficulty == selectedDifficulty.ToString ();
					});

					// begin scroll view
					GUI.color = new Color (0.2f, 0.66f, 1f, 1);
					scrollPosition = GUI.BeginScrollView (new Rect (topPanelRect.width * 0.01f, topPanelRect.width * 0.1f, topPanelRect.width * 0.98f, topPanelRect.height * 0.75f), scrollPosition, new Rect (0, 0, topPanelRect.width * 0.75f, yOffset), (GUIStyle)GUI.skin.GetStyle ("VerticalScrollbarWhite"), (GUIStyle)GUI.skin.GetStyle ("VerticalScrollbarWhite"));
					GUI.color = Color.white;
					// Resets the running row position to a top margin before the rows are laid
					// out.
					offset = Screen.height * 0.02f;
	
					if (MCP.highScoresRecieved)
					{
						// place is the zero-based rank of the previous row, and tiedScore and
						// tiedTime hold that row's values. A row equal to the previous one reuses
						// its rank. Scores 500, 500, 400 show places 1, 1, 2.
						int place = 0;
						int tiedScore = 0;
		
						float tiedTime = 0;
		
						foreach (MCP.Score item in highScoresList)
						{
							//If two scores are the same, they tie so put the next score in the same spot
							if (place > 0)
							{
								// Only the field of the active order is compared. In time order,
								// equal scores with different times get different places.
								if (order == OrderBy.score)
								{
									if (int.Parse (item.score) == tiedScore)
									{
										place--;
									}
								}
								else
								{
									if (float.Parse (item.time) == tiedTime)
									{
										place--;
									}
								}
							}

							//highlight the player's own score
							if (item.name == MCP.userInfo.username)
							{
								// The user's own row gets a half-transparent tinted box behind it.
								// The tint is reset so the following boxes draw normally.
								GUI.color = new Color (0.2f, 0.66f, 1f, 0.5f);
								GUI.Box (new Rect (0, offset, topPanelRect.width, topPanelRect.width * 0.0325f), "", GUI.skin.GetStyle ("BoxCenterWhite"));
								GUI.color = Color.white;
							}
							GUI.Box (new Rect (topPanelRect.width * 0.01f, offset, topPanelRect.width * 0.09f, topPanelRect.width * 0.0325f), (place + 1).ToString (), GUI.skin.GetStyle ("SmallLabelLeft"));
			                GUI.Box (new Rect (topPanelRect.width * 0.1f, offset, topPanelRect.width * 0.29f, topPanelRect.width * 0.0325f), item.name, GUI.skin.GetStyle ("SmallLabelLeft"));
							GUI.Box (new Rect (topPanelRect.width * 0.4f, offset, topPanelRect.width * 0.24f, topPanelRect.width * 0.0325f), item.score, GUI.skin.GetStyle ("SmallLabelLeft"));
							// Shows the time rounded to three decimals. 12.34567 becomes
							// Round(12345.67) / 1000, which is 12.346.
							GUI.Box (new Rect (topPanelRect.width * 0.65f, offset, topPanelRect.width * 0.29f, topPanelRect.width * 0.0325f), (Mathf.Round (float.Parse (item.time) * 1000) / 1000).ToString (), GUI.skin.GetStyle ("SmallLabelLeft"));
							offset += topPanelRect.width * 0.0325f;
			
							//keep track of what place we're in
							place++;
							tiedScore = int.Parse (item.score);
							tiedTime = float.Parse (item.time);
						}
						// Adds a bottom margin. The total becomes next frame's content height
						// through yOffset.
						offset += Screen.height * 0.02f;
					}
						
					GUI.EndScrollView ();
					
					// Searches the full list, not only the filtered rows. If the user has no entry
					// at this difficulty, a centred notice is drawn at the bottom of the panel.
					if (MCP.highScores.highScores.Find (x => x.name == MCP.userInfo.username && x.difficulty == selectedDifficulty.ToString ()) == null)
					{
						TextAnchor prevAnchor2 = GUI.skin.GetStyle ("MainLabelLeftMagenta").alignment;
						// The alignment is changed for this box only and restored right after it.
						GUI.skin.GetStyle ("MainLabelLeftMagenta").alignment = TextAnchor.MiddleCenter;
		
						GUI.Box (new Rect (topPanelRect.width * 0.02f, topPanelRect.height - topPanelRect.width * 0.05f, topPanelRect.width * 0.98f, topPanelRect.width * 0.035f), MCP.Text (1748) + " " + selectedDifficulty.ToString () + " " + MCP.Text (1749), (GUIStyle)GUI.skin.GetStyle ("MainLabelLeftMagenta"));
		
						GUI.skin.GetStyle ("MainLabelLeftMagenta").alignment = prevAnchor2;
					}						
				}
				else
				{		
					Debug.Log ("Checking for high scores...");
					GUI.BeginGroup (topPanelRect);
				}

				GUI.EndGroup ();				
				break;
				
			// send a pm to a selected contact
			case InternalState.contactContact:
				break;
				
			// read the selected pm 
			case InternalState.readPM:
				GUI.BeginGroup (topPanelRect);
				
				// from
				GUI.Label (new Rect (0, 0, topPanelRect.width * 0.45f, elementHeight), MCP.Text (1750));
				// The sender's name is placed just to the right of the measured width of a label
				// text.
				GUI.Label (new Rect (GUI.skin.GetStyle ("MainLabelLeft").CalcSize (new GUIContent (MCP.Text (1751) + "  ")).x, 0, topPanelRect.width - GUI.skin.GetStyle ("MainLabelLeft").CalcSize (new GUIContent (MCP.Text (1750) + " ")).x, elementHeight), MCP.zingMessages.messages [selectedMessageIndex].from);
				
				// subject
				GUI.Label (new Rect (0, elementHeight * 1, topPanelRect.width * 0.45f, elementHeight), MCP.Text (1752));
				GUI.Label (new Rect (GUI.skin.GetStyle ("MainLabelLeft").CalcSize (new GUIContent (MCP.Text (1752))).x + topPanelRect.width * 0.015f, elementHeight * 1, topPanelRect.width - GUI.skin.GetStyle ("MainLabelLeft").CalcSize (new GUIContent ("Subject:")).x - topPanelRect.width * 0.015f, elementHeight), MCP.zingMessages.messages [selectedMessageIndex].subject);
				
				// message
				GUI.Label (new Rect (0, elementHeight * 2, topPanelRect.width, elementHeight), MCP.Text (1753));
				// The message body gets 4.5 element heights, and the buttons sit on row 8 below
				// it.
				GUI.Label (new Rect (0, elementHeight * 3, topPanelRect.width, elementHeight * 4.5f), MCP.zingMessages.messages [selectedMessageIndex].message);
				
				// buttons
				if (DoButton (new Rect (0, elementHeight * 8, topPanelRect.width * 0.3f, elementHeight), MCP.Text (1754), "MainButton", true))
				{
					internalState = InternalState.sendPM;
				}
				if (DoButton (new Rect (topPanelRect.width * 0.35f, elementHeight * 8, topPanelRect.width * 0.3f, elementHeight), MCP.Text (1755), "MainButton", true))
				{					
				}
				if (DoButton (new Rect (topPanelRect.width - topPanelRect.width * 0.145f, elementHeight * 8, topPanelRect.width * 0.135f, elementHeight), MCP.Text (1756), "MainButton", true))
				{
					internalState = InternalState.contactContact;
				}
				GUI.EndGroup ();
				break;
		}
	}
}
