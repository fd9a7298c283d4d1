/*
 * Builds a per-skill score table for the signed-in user from five booster games and draws it as a
 * seven-tab menu screen. Update calls GetBoosterHighscores every frame, and it fetches one game at
 * a time through the shared MCP flags and userScores buffer. The game order is Dance Fever, Cheeky
 * Totems, Water Fight, Paint Splat, Correct Catch, chained by the received* flags. Each game with
 * any scores becomes a ScoreEntry in one or two category lists. DoGUI draws the tabs, the headers
 * and a scroll view, and DrawScores fills that view with the list for the selected tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ZingBoostersFeedback : MenuScreen {

	/// <summary>
	/// Thin strip texture from Start, tinted cyan in DoGUI and stretched into the table's divider
	/// lines; null if the resource is missing or isn't a Texture.
	/// </summary>
	private Texture lineTex;
	
	/// <summary>
	/// Gates the fetch in Update, but this class never sets it to true, so GetBoosterHighscores
	/// keeps running each frame and does nothing once all five game flags are true.
	/// </summary>
	private bool allScoresReceived = false;
	/// <summary>
	/// These five flags form a one-at-a-time chain: only Dance Fever starts false, and finishing
	/// each game sets its own flag true and the next one false. Setting any of the true ones to
	/// false here would make that game start first.
	/// </summary>
	private bool receivedDF = false;
	private bool receivedCT = true;
	private bool receivedWN = true;
	private bool receivedSF = true;
	private bool receivedCC = true;
	
	/// <summary>
	/// Content height of the scroll view, written by DrawScores as 0.12 of its rect height per row
	/// and raised to a minimum in DoGUI.
	/// </summary>
	private float scrollHeight;
	
	/// <summary>
	/// One row of the table. This class fills only gameName, highscore.score, highscore.time and
	/// recentScore.score; both date strings and recentScore.time stay unset.
	/// </summary>
	public struct ScoreEntry
	{
		public string gameName; 
		public MCP.Score highscore;
		public string highscoreDate;
		public MCP.Score recentScore;
		public string recentScoreDate;
	}
	
	/// <summary>
	/// Selected tab; the seven values match the seven buttons in DoGUI and the seven lists below
	/// one to one.
	/// </summary>
	private enum InternalState
	{
		Reaction,
		Audio,
		Visual,
		Attention,
		WorkingMemory,
		ShortTermMemory,
		MentalProcessing
	}
	
	private InternalState internalState = InternalState.Reaction;
	
	/// <summary>
	/// Per-category rows, created in Start. Only mProcScores, workingMemoryScores, reactionScores
	/// and visualScores are filled here, so the Audio, Attention and Short Term Memory tabs show no
	/// rows. One Water Fight entry is added to both reactionScores and visualScores.
	/// </summary>
	List<ScoreEntry> reactionScores;
	List<ScoreEntry> audioScores;
	List<ScoreEntry> visualScores;
	List<ScoreEntry> attentionScores;
	List<ScoreEntry> workingMemoryScores;
	List<ScoreEntry> STMemoryScores;
	List<ScoreEntry> mProcScores;

	// Find the index of the highest score
	private int GetHighestScoreIndex(List<int> scores)
	{
		int highestIndex = 0;
		for(int i = 0; i < scores.Count; i++)
		{
			if(scores[i] > scores[highestIndex])
				highestIndex = i;
		}
		
		return highestIndex;
	}
	
	/// <summary>
	/// Finds the position of the id equal to MCP.recentScore and returns the score at the same
	/// position. This relies on userScores.id and userScores.score being parallel lists. For ids
	/// [12, 40, 7] and recentScore "40" it returns score[1]. If no id matches it returns score[0].
	/// int.Parse throws if recentScore isn't integer text.
	/// </summary>
	private string GetMostRecentScore(List<int> ids)
	{
		for(int i = 0; i < ids.Count; i++)
		{
			if(ids[i] == int.Parse(MCP.recentScore))
			{
				return MCP.userScores.score[i].ToString();
			}	
		}
		
		return MCP.userScores.score[0].ToString();
	}
	
	/// <summary>
	/// Each call does at most one step for the first game whose flag is false. If both MCP results
	/// are in, it builds the entry and advances the chain. Otherwise it starts the user-scores
	/// request, or failing that the recent-score request, and returns. The next game's first
	/// request then begins on a later frame.
	/// </summary>
	private void GetBoosterHighscores()
	{
		// Nothing is requested or read while MCP reports a transfer, which keeps a second
		// coroutine from starting each frame while one is pending.
		if(MCP.isTransmitting)
			return;
		
		// Dance Fever
		if(!receivedDF)
		{
			// The entry is built only after both flags read true, because it needs the score list
			// for the highscore and MCP.recentScore for the recent value.
			if(MCP.userScoreRecieved && MCP.recentScoresRecieved)
			{
				// A game with no recorded scores adds no row but still advances the chain below.
				if(MCP.userScores.score.Count > 0)
				{
					ScoreEntry newScore = new ScoreEntry();
					newScore.gameName = "Dance Fever";
					newScore.highscore = new MCP.Score();
					int highestScoreIndex = GetHighestScoreIndex(MCP.userScores.score);
					newScore.highscore.score = MCP.userScores.score[highestScoreIndex].ToString();
					newScore.highscore.time = MCP.userScores.date[highestScoreIndex];
					
					newScore.recentScore = new MCP.Score();
					newScore.recentScore.score = GetMostRecentScore(MCP.userScores.id);
					
					mProcScores.Add(newScore);
				}
				
				// The buffer and both flags are shared by all five games, so they must be reset
				// here. Otherwise the next game would see them as already received and take this
				// game's scores.
				MCP.userScores = new MCP.UserScore();
				MCP.userScoreRecieved = false;
				MCP.recentScoresRecieved = false;
				receivedDF = true;
				// Hands over to Cheeky Totems on a later frame, because the else-if chain ends
				// this call.
				receivedCT = false;
			}
			else
			{
				// User scores are always requested before the recent score, and each branch
				// returns after starting one coroutine, so at most one request starts per frame.
				if(!MCP.userScoreRecieved)
				{
					StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Dance Fever"));
					return;
				}
				
				if(!MCP.recentScoresRecieved)
				{
					StartCoroutine(MCP.GetRecentScore(MCP.userInfo.username, "Dance Fever"));
					return;
				}
			}
		}
		// Cheeky Totems
		else if(!receivedCT)
		{
			if(MCP.userScoreRecieved && MCP.recentScoresRecieved)
			{
				if(MCP.userScores.score.Count > 0)
				{
					ScoreEntry newScore = new ScoreEntry();
					newScore.gameName = "Cheeky Totems";
					newScore.highscore = new MCP.Score();
					int highestScoreIndex = GetHighestScoreIndex(MCP.userScores.score);
					newScore.highscore.score = MCP.userScores.score[highestScoreIndex].ToString();
					newScore.highscore.time = MCP.userScores.date[highestScoreIndex];
					
					newScore.recentScore = new MCP.Score();
					newScore.recentScore.score = GetMostRecentScore(MCP.userScores.id);

					// Cheeky Totems results go to the Working Memory tab.
					workingMemoryScores.Add(newScore);
				}
				
				MCP.userScores = new MCP.UserScore();
				MCP.userScoreRecieved = false;
				MCP.recentScoresRecieved = false;
				receivedCT = true;
				receivedWN = false;
			}
			else
			{
				if(!MCP.userScoreRecieved)
				{
					StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Cheeky Totems"));
					return;
				}
				
				if(!MCP.recentScoresRecieved)
				{
					StartCoroutine(MCP.GetRecentScore(MCP.userInfo.username, "Cheeky Totems"));
					return;
				}
			}
		}
		// Water Fight
		else if(!receivedWN)
		{
			if(MCP.userScoreRecieved && MCP.recentScoresRecieved)
			{
				if(MCP.userScores.score.Count > 0)
				{
					ScoreEntry newScore = new ScoreEntry();
					newScore.gameName = "Water Fight";
					newScore.highscore = new MCP.Score();
					int highestScoreIndex = GetHighestScoreIndex(MCP.userScores.score);
					newScore.highscore.score = MCP.userScores.score[highestScoreIndex].ToString();
					newScore.highscore.time = MCP.userScores.date[highestScoreIndex];
					
					newScore.recentScore = new MCP.Score();
					newScore.recentScore.score = GetMostRecentScore(MCP.userScores.id);
					
					
					// Water Fight appears under both Reaction and Visual. The struct is copied, so
					// both lists hold the same values.
					reactionScores.Add(newScore);
					visualScores.Add(newScore);
				}

				MCP.userScores = new MCP.UserScore();
				MCP.userScoreRecieved = false;
				MCP.recentScoresRecieved = false;
				receivedWN = true;
				// Paint Splat is next.
				receivedSF = false;
			}
			else
			{
				if(!MCP.userScoreRecieved)
				{
					StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Water Fight"));
					return;
				}
				
				if(!MCP.recentScoresRecieved)
				{
					StartCoroutine(MCP.GetRecentScore(MCP.userInfo.username, "Water Fight"));
					return;
				}
			}
		}
		// Paint Splat
		else if(!receivedSF)
		{
			if(MCP.userScoreRecieved && MCP.recentScoresRecieved)
			{
				if(MCP.userScores.score.Count > 0)
				{
					ScoreEntry newScore = new ScoreEntry();
					newScore.gameName = "Paint Splat";
					newScore.highscore = new MCP.Score();
					int highestScoreIndex = GetHighestScoreIndex(MCP.userScores.score);
					newScore.highscore.score = MCP.userScores.score[highestScoreIndex].ToString();
					newScore.highscore.time = MCP.userScores.date[highestScoreIndex];
					
					newScore.recentScore = new MCP.Score();
					newScore.recentScore.score = GetMostRecentScore(MCP.userScores.id);

					// Paint Splat results go to the Visual tab only.
					visualScores.Add(newScore);
				}
				
				MCP.userScores = new MCP.UserScore();
				MCP.userScoreRecieved = false;
				MCP.recentScoresRecieved = false;
				receivedSF = true;
				// Correct Catch is next.
				receivedCC = false;
			}
			else
			{
				if(!MCP.userScoreRecieved)
				{
					StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Paint Splat"));
					return;
				}
				
				if(!MCP.recentScoresRecieved)
				{
					StartCoroutine(MCP.GetRecentScore(MCP.userInfo.username, "Paint Splat"));
					return;
				}
			}
		}
		// Correct Catch
		else if(!receivedCC)
		{
			if(MCP.userScoreRecieved && MCP.recentScoresRecieved)
			{
				if(MCP.userScores.score.Count > 0)
				{
					ScoreEntry newScore = new ScoreEntry();
					newScore.gameName = "Correct Catch";
					newScore.highscore = new MCP.Score();
					int highestScoreIndex = GetHighestScoreIndex(MCP.userScores.score);
					newScore.highscore.score = MCP.userScores.score[highestScoreIndex].ToString();
					newScore.highscore.time = MCP.userScores.date[highestScoreIndex];
					
					newScore.recentScore = new MCP.Score();
					newScore.recentScore.score = GetMostRecentScore(MCP.userScores.id);

					// Correct Catch results go to the Reaction tab.
					reactionScores.Add(newScore);
				}
				
				MCP.userScores = new MCP.UserScore();
				MCP.userScoreRecieved = false;
				MCP.recentScoresRecieved = false;
				// The last link: no flag is cleared after this, so later calls match no branch.
				receivedCC = true;
			}
			else
			{
				if(!MCP.userScoreRecieved)
				{
					StartCoroutine(MCP.GetUserScores(MCP.userInfo.username, "Correct Catch"));
					return;
				}
				
				if(!MCP.recentScoresRecieved)
				{
					StartCoroutine(MCP.GetRecentScore(MCP.userInfo.username, "Correct Catch"));
					return;
				}
			}
		}
	}
	
	// Use this for initialization
	void Start() {
		// Init runs before the lists exist. In Unity, Start runs before the first Update, so the
		// lists are ready when GetBoosterHighscores first adds to them.
		Init();
		reactionScores = new List<ScoreEntry>();
		audioScores = new List<ScoreEntry>();
		visualScores = new List<ScoreEntry>();
		attentionScores = new List<ScoreEntry>();
		workingMemoryScores = new List<ScoreEntry>();
		STMemoryScores = new List<ScoreEntry>();
		mProcScores = new List<ScoreEntry>();
		
		lineTex = Resources.Load("GUI/WhiteBox") as Texture;
		
		// Clears these MCP flags so results left over from an earlier screen don't satisfy the
		// checks in GetBoosterHighscores.
		MCP.highScoresRecieved = false;
		MCP.userScoreRecieved = false;
	}

	// Update is called once per frame
	void Update() {
		if(!allScoresReceived)
			GetBoosterHighscores();
	}
	
	// Draw the scores
	private void DrawScores(Rect rect)
	{
		// Copies the skin style, so changing the alignment to right-aligned doesn't alter the
		// shared MainLabelLeft style.
		GUIStyle scoreStyle = new GUIStyle(skin.GetStyle("MainLabelLeft"));
		scoreStyle.alignment = TextAnchor.MiddleRight;
		
		// All seven cases draw the same layout from a different list. Row i sits at y = 0.05h +
		// 0.12h·i with height 0.08h. For rect.height 300, row 2 starts at 15 + 72 = 87. Only
		// rect.width and rect.height are used, because the labels are laid out inside the scroll
		// view's coordinates.
		switch(internalState)
		{
		
		case InternalState.Reaction:
			for(int i = 0; i < reactionScores.Count; i++)
			{
				GUI.Label(new Rect(rect.width * 0.125f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), reactionScores[i].gameName, "MainLabelCenter");
				// Scores are stored as text, so they are parsed to float and rounded for display.
				// This parse is outside the try, so text that isn't numeric throws here.
				GUI.Label(new Rect(rect.width * 0.375f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), Mathf.Round(float.Parse(reactionScores[i].recentScore.score)).ToString(), scoreStyle);
								
				// The first space-separated token of the highscore time is split on '-' and read
				// as year, month and day.
				string[] splitTime = reactionScores[i].highscore.time.Split(' ');
				string[] splitDate = splitTime[0].Split(' ')[0].Split('-');
				string date = "";
				
				try
				{
					// Missing parts, text that isn't numeric, or an out-of-range day all throw
					// inside this try and show as dashes instead of a date.
					DateTime dt = new DateTime(int.Parse(splitDate[0]), int.Parse(splitDate[1]), int.Parse(splitDate[2]));
					date = GetDateString(dt);
				}
				catch(Exception e)
				{
					Debug.Log("Reaction: Error passing date: " + e);
					date = "---------";
				}
				
				GUI.Label(new Rect(rect.width * 0.6f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.325f, rect.height * 0.08f), Mathf.Round(float.Parse(reactionScores[i].highscore.score)).ToString() + " - " + date, scoreStyle);
			}
			// Stores this list's content height for the scroll view that DoGUI sets up on its next
			// call.
			scrollHeight = rect.height * 0.12f * reactionScores.Count;
			break;
			
		case InternalState.Audio:
			for(int i = 0; i < audioScores.Count; i++)
			{
				GUI.Label(new Rect(rect.width * 0.125f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), audioScores[i].gameName, "MainLabelCenter");
				GUI.Label(new Rect(rect.width * 0.375f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), Mathf.Round(float.Parse(audioScores[i].recentScore.score)).ToString(), scoreStyle);
				
				string[] splitTime = audioScores[i].highscore.time.Split(' ');
				string[] splitDate = splitTime[0].Split(' ')[0].Split('-');
				string date = "";
				
				try
				{
					DateTime dt = new DateTime(int.Parse(splitDate[0]), int.Parse(splitDate[1]), int.Parse(splitDate[2]));
					date = GetDateString(dt);
				}
				catch(Exception e)
				{
					Debug.Log("Audio: Error passing date: " + e);
					date = "---------";
				}
				
				GUI.Label(new Rect(rect.width * 0.6f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.325f, rect.height * 0.08f), Mathf.Round(float.Parse(audioScores[i].highscore.score)).ToString() + " - " + date, scoreStyle);
			}
			scrollHeight = rect.height * 0.12f * audioScores.Count;
			break;
			
		case InternalState.Visual:
			for(int i = 0; i < visualScores.Count; i++)
			{
				GUI.Label(new Rect(rect.width * 0.125f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), visualScores[i].gameName, "MainLabelCenter");
				GUI.Label(new Rect(rect.width * 0.375f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), Mathf.Round(float.Parse(visualScores[i].recentScore.score)).ToString(), scoreStyle);
				
				string[] splitTime = visualScores[i].highscore.time.Split(' ');
				string[] splitDate = splitTime[0].Split(' ')[0].Split('-');
				string date = "";
				
				try
				{
					DateTime dt = new DateTime(int.Parse(splitDate[0]), int.Parse(splitDate[1]), int.Parse(splitDate[2]));
					date = GetDateString(dt);
				}
				catch(Exception e)
				{
					Debug.Log("Visual: Error passing date: " + e);
					date = "---------";
				}
				
				GUI.Label(new Rect(rect.width * 0.6f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.325f, rect.height * 0.08f), Mathf.Round(float.Parse(visualScores[i].highscore.score)).ToString() + " - " + date, scoreStyle);
			}
			scrollHeight = rect.height * 0.12f * visualScores.Count;
			break;
			
		case InternalState.Attention:
			for(int i = 0; i < attentionScores.Count; i++)
			{
				GUI.Label(new Rect(rect.width * 0.125f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), attentionScores[i].gameName, "MainLabelCenter");
				GUI.Label(new Rect(rect.width * 0.375f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), Mathf.Round(float.Parse(attentionScores[i].recentScore.score)).ToString(), scoreStyle);
				
				string[] splitTime = attentionScores[i].highscore.time.Split(' ');
				string[] splitDate = splitTime[0].Split(' ')[0].Split('-');
				string date = "";
				
				try
				{
					DateTime dt = new DateTime(int.Parse(splitDate[0]), int.Parse(splitDate[1]), int.Parse(splitDate[2]));
					date = GetDateString(dt);
				}
				catch(Exception e)
				{
					Debug.Log("Attention: Error passing date: " + e);
					date = "---------";
				}
				
				GUI.Label(new Rect(rect.width * 0.6f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.325f, rect.height * 0.08f), Mathf.Round(float.Parse(attentionScores[i].highscore.score)).ToString() + " - " + date, scoreStyle);
			}
			scrollHeight = rect.height * 0.12f * attentionScores.Count;
			break;

		case InternalState.WorkingMemory:
			for(int i = 0; i < workingMemoryScores.Count; i++)
			{
				GUI.Label(new Rect(rect.width * 0.125f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), workingMemoryScores[i].gameName, "MainLabelCenter");
				GUI.Label(new Rect(rect.width * 0.375f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), Mathf.Round(float.Parse(workingMemoryScores[i].recentScore.score)).ToString(), scoreStyle);
				
				string[] splitTime = workingMemoryScores[i].highscore.time.Split(' ');
				string[] splitDate = splitTime[0].Split(' ')[0].Split('-');
				string date = "";
				
				try
				{
					DateTime dt = new DateTime(int.Parse(splitDate[0]), int.Parse(splitDate[1]), int.Parse(splitDate[2]));
					date = GetDateString(dt);
				}
				catch(Exception e)
				{
					Debug.Log("WorkingMemory: Error passing date: " + e);
					date = "---------";
				}
				
				GUI.Label(new Rect(rect.width * 0.6f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.325f, rect.height * 0.08f), Mathf.Round(float.Parse(workingMemoryScores[i].highscore.score)).ToString() + " - " + date, scoreStyle);
			}
			scrollHeight = rect.height * 0.12f * workingMemoryScores.Count;
			break;
		
		case InternalState.ShortTermMemory:
			for(int i = 0; i < STMemoryScores.Count; i++)
			{
				GUI.Label(new Rect(rect.width * 0.125f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), STMemoryScores[i].gameName, "MainLabelCenter");
				GUI.Label(new Rect(rect.width * 0.375f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), Mathf.Round(float.Parse(STMemoryScores[i].recentScore.score)).ToString(), scoreStyle);

				string[] splitTime = STMemoryScores[i].highscore.time.Split(' ');
				string[] splitDate = splitTime[0].Split(' ')[0].Split('-');
				string date = "";
				
				try
				{
					DateTime dt = new DateTime(int.Parse(splitDate[0]), int.Parse(splitDate[1]), int.Parse(splitDate[2]));
					date = GetDateString(dt);
				}
				catch(Exception e)
				{
					Debug.Log("STM: Error passing date: " + e);
					date = "---------";
				}

				GUI.Label(new Rect(rect.width * 0.6f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.325f, rect.height * 0.08f), Mathf.Round(float.Parse(STMemoryScores[i].highscore.score)).ToString() + " - " + date, scoreStyle);
			}
			scrollHeight = rect.height * 0.12f * STMemoryScores.Count;
			break;
			
		case InternalState.MentalProcessing:
			for(int i = 0; i < mProcScores.Count; i++)
			{
				GUI.Label(new Rect(rect.width * 0.125f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), mProcScores[i].gameName, "MainLabelCenter");
				GUI.Label(new Rect(rect.width * 0.375f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.2f, rect.height * 0.08f), Mathf.Round(float.Parse(mProcScores[i].recentScore.score)).ToString(), scoreStyle);
				
				string[] splitTime = mProcScores[i].highscore.time.Split(' ');
				string[] splitDate = splitTime[0].Split(' ')[0].Split('-');
				string date = "";
				
				try
				{
					DateTime dt = new DateTime(int.Parse(splitDate[0]), int.Parse(splitDate[1]), int.Parse(splitDate[2]));
					date = GetDateString(dt);
				}
				catch(Exception e)
				{
					Debug.Log("MentalProcessing: Error passing date: " + e);
					date = "---------";
				}
				
				GUI.Label(new Rect(rect.width * 0.6f, rect.height * 0.05f + (rect.height * 0.12f) * i, rect.width * 0.325f, rect.height * 0.08f), Mathf.Round(float.Parse(mProcScores[i].highscore.score)).ToString() + " - " + date, scoreStyle);
			}
			scrollHeight = rect.height * 0.12f * mProcScores.Count;
			break;
		}
	}
	
	/// <summary>
	/// Draws the background panel, then the tab bar, then the column headers and dividers, and
	/// finally the scroll view with the rows from DrawScores.
	/// </summary>
	public override void DoGUI()
	{
		Rect panelRect = new Rect(Screen.width * 0.02f, Screen.height * 0.1f, Screen.width * 0.96f, Screen.height * 0.975f);
		float buttonTop = Screen.height * 0.18f + Screen.width * 0.019f;
		float buttonLeft = panelRect.x + panelRect.width * 0.003f;
		// The tab width is one seventh of the blue bar's width. Each tab shifts x by that width,
		// so the seven buttons exactly fill the bar.
		Rect gamesButtonRect = new Rect(buttonLeft, buttonTop, panelRect.width * 0.9935f / 7, Screen.height * 0.0985f);
		GUI.Label(new Rect(Screen.width * 0.02f, Screen.height * 0.175f + Screen.width * 0.02f, Screen.width * 0.96f, Screen.height - (Screen.height * 0.175f + Screen.width * 0.02f) - Screen.width * 0.02f), "", "BackPanel");
		GUI.Box(new Rect(buttonLeft, buttonTop, panelRect.width * 0.9935f, Screen.height * 0.0985f), "", "BoxCenterBlue");

		// Reaction Button
		if(internalState == InternalState.Reaction)
		{
			// The active tab uses the solid style, and clicking it does nothing. Every other tab
			// uses the transparent style and switches internalState when clicked.
			if(DoButton(gamesButtonRect, "Reaction", "MainButtonWhite", true))
			{
				;
			}
		}
		else
		{
			if(DoButton(gamesButtonRect, "Reaction", "TransparentButtonWhite", true))
			{
				internalState = InternalState.Reaction;
			}
		}
		
		// Audio Button
		gamesButtonRect.x += gamesButtonRect.width;
		if(internalState == InternalState.Audio)
		{
			if(DoButton(gamesButtonRect, "Audio", "MainButtonWhite", true))
			{
				;
			}
		}
		else
		{
			if(DoButton(gamesButtonRect, "Audio", "TransparentButtonWhite", true))
			{
				internalState = InternalState.Audio;
			}
		}
		
		// Visual Button
		gamesButtonRect.x += gamesButtonRect.width;
		if(internalState == InternalState.Visual)
		{
			if(DoButton(gamesButtonRect, "Visual", "MainButtonWhite", true))
			{
				;
			}
		}
		else
		{
			if(DoButton(gamesButtonRect, "Visual", "TransparentButtonWhite", true))
			{
				internalState = InternalState.Visual;
			}
		}
		
		// Attention Button
		gamesButtonRect.x += gamesButtonRect.width;
		if(internalState == InternalState.Attention)
		{
			if(DoButton(gamesButtonRect, "Attention", "MainButtonWhite", true))
			{
				;
			}
		}
		else
		{
			if(DoButton(gamesButtonRect, "Attention", "TransparentButtonWhite", true))
			{
				internalState = InternalState.Attention;
			}
		}
	
		// Working Memory Button
		gamesButtonRect.x += gamesButtonRect.width;
		if(internalState == InternalState.WorkingMemory)
		{
			if(DoButton(gamesButtonRect, "Working\nMemory", "MainButtonWhite", true))
			{
				;
			}
		}
		else
		{
			if(DoButton(gamesButtonRect, "Working\nMemory", "TransparentButtonWhite", true))
			{
				internalState = InternalState.WorkingMemory;
			}
		}
		
		// Short-Term Memory Button
		gamesButtonRect.x += gamesButtonRect.width;
		if(internalState == InternalState.ShortTermMemory)
		{
			if(DoButton(gamesButtonRect, "Short Term\nMemory", "MainButtonWhite", true))
			{
				;
			}
		}
		else
		{
			if(DoButton(gamesButtonRect, "Short Term\nMemory", "TransparentButtonWhite", true))
			{
				internalState = InternalState.ShortTermMemory;
			}
		}
		
		// Mental Processing Button
		gamesButtonRect.x += gamesButtonRect.width;
		if(internalState == InternalState.MentalProcessing)
		{
			if(DoButton(gamesButtonRect, "Mental\nProcessing", "MainButtonWhite", true))
			{
				;
			}
		}
		else
		{
			if(DoButton(gamesButtonRect, "Mental\nProcessing", "TransparentButtonWhite", true))
			{
				internalState = InternalState.MentalProcessing;
			}
		}
		
		
		Rect scoreSection = new Rect(Screen.width * 0.02f, Screen.height * 0.31f, Screen.width * 0.96f, Screen.height * 0.655f);
		// Inside the group, positions are relative to scoreSection, so the header labels and
		// divider lines below are fractions of its size.
		GUI.BeginGroup(scoreSection);
		
		GUI.color = colorZingCyan;
		
		// One horizontal rule under the headers at 10% height, and vertical rules at 45% and 65%
		// width between the three columns.
		GUI.DrawTexture(new Rect(scoreSection.width * 0, scoreSection.height * 0.1f, scoreSection.width * 1, scoreSection.height * 0.005f), lineTex);
		GUI.DrawTexture(new Rect(scoreSection.width * 0.45f, scoreSection.height * 0, scoreSection.width * 0.0025f, scoreSection.height * 1), lineTex);
		GUI.DrawTexture(new Rect(scoreSection.width * 0.65f, scoreSection.height * 0, scoreSection.width * 0.0025f, scoreSection.height * 1), lineTex);

		
		GUI.color = Color.white;			
			
		GUIStyle scoreStyle = new GUIStyle(skin.GetStyle("MainLabelLeft"));
		scoreStyle.alignment = TextAnchor.MiddleCenter;

		GUI.Label(new Rect(scoreSection.width * 0.125f, scoreSection.height * 0.01f, scoreSection.width * 0.2f, Screen.height * 0.06f), "Booster", scoreStyle);
		GUI.Label(new Rect(scoreSection.width * 0.45f, scoreSection.height * 0.01f, scoreSection.width * 0.2f, Screen.height * 0.06f), "Recent Score", scoreStyle);
		GUI.Label(new Rect(scoreSection.width * 0.715f, scoreSection.height * 0.01f, scoreSection.width * 0.2f, Screen.height * 0.06f), "Highscore", scoreStyle);
		
		GUI.EndGroup();
		
		
		// The minimum equals the scroll view's visible height, so short or empty lists still get a
		// full-size content area. The value tested here is the one DrawScores stored on the
		// previous call, because DrawScores runs later in this method.
		if(scrollHeight < scoreSection.height * 0.875f)
			scrollHeight = scoreSection.height * 0.875f;
		
		GUI.color = new Color(0.2f, 0.66f, 1f, 1f);
		// The scroll view starts just below the header rule at 11% of the section height and is
		// 87.5% tall. Its content height comes from scrollHeight.
		scrollPosition = GUI.BeginScrollView(new Rect(scoreSection.x + scoreSection.width * 0, scoreSection.y + scoreSection.height * 0.11f, scoreSection.width * 0.99f, scoreSection.height * 0.875f), scrollPosition, new Rect(0, 0, Screen.width * 0.58f, scrollHeight), "VerticalScrollbarWhite","VerticalScrollbarWhite");
		GUI.color = Color.white;		
		// Only this rect's width and height matter to DrawScores; its x and y offsets are not used
		// there.
		DrawScores(new Rect(scoreSection.x, scoreSection.y + scoreSection.height * 0.3f, scoreSection.width * 0.99f, (scoreSection.height * 0.6f)));
		
		
		GUI.EndScrollView();
	}
	
	public override void EndGUI()
	{
		// The base EndGUI is skipped while MCP.isTutorial is set.
		if(!MCP.isTutorial)
			base.EndGUI();
	}
	
	public override void DoSideGizmo(bool enableHamburger = true)
	{
		if(MCP.isTutorial)
			return;
			
	}
}
