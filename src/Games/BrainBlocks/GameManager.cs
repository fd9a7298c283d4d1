using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Games.Shared;

namespace Games.BrainBlocks {
/// <summary>
/// Drives levels across one or more GameGrid instances, tracks score and loss streaks, and handles
/// pause.
/// </summary>
public class GameManager : MonoBehaviour, Games.Shared.IGameOperations {

	//Reference to grid objects
	ArrayList boards;

	public GameObject CubeCorrect;
	//Correct block

	public GameObject CubeIncorrect;
	//Incorrect block

	AudioClip positive;

	AudioClip negative;

	AudioClip rotate;

	ArrayList grids;
	//Array to store grid gameobject and logic


	public int difficulty;
	//Current difficulty

	Levels levels;
	//Levels logic holder

	int grid_completes;
	//Number of completed grids

	int grids_currently;
	//How many grids are curently on scene

	int attempts_now;
	//Number of attempts to complete level correctly

	int last_game_status;
	//Holds random positive/negatime key to take random lost/won channel

	public int lost_in_row;
	//Number of lost levels in a row

	int current_level;

	public GS gameState; //Game state tracker

	int scores;

	//Scores given for current level
	int level_score;

	//Multiplier for scores depending on number of grids and rotations
	int level_multiplier;

	//Scores awarded for number of blocks
	int bonus_from_size;

	TopPanel panel;
	//Reference to Top panel holder

	GameObject panel_holder;
	//Holder for panle

	SoundManager sndManager;

	public GameManager() {}

	private void Start () {
		levels = new Levels();
		grids = new ArrayList();
		difficulty = 0;
		name = "CurrentGame";
	
		positive = Resources.Load("Audio/GamesShared/Win1") as AudioClip;
		negative = Resources.Load("Audio/GamesShared/Negative") as AudioClip;
		rotate = Resources.Load ("Audio/GamesShared/StoneDrag1") as AudioClip;
	}

	//Load level by digit
	public void LoadLevel (int number){
		current_level = number;
	
		Debug.Log("Getting level " + number + " from difficulty list " + difficulty);
	
		// One level is a list of BrainBlocksLevel entries, one per grid shown at once.
		boards = levels.GetLevelByDifficulty(difficulty, number);
		// Stops pending coroutines and hides every pooled grid before reuse, so a pending
		// NextLevel cannot reload over the new level.
		HideAndDisableAll();
		// Grids are pooled too and only added, never removed.
		UpdateGridCount(boards.Count);

		//Multiple grids can be on the screen. This variable holds that number
		grids_currently = boards.Count;
	
	
	
		grid_completes = 0;
		level_multiplier = 0;
		level_score = 0;
		BrainBlocksLevel level = null;
		Debug.Log ("Grids currently :" + grids_currently);
		for(int i =0; i < grids_currently; i++){
			GameGrid grid = grids[i] as GameGrid;
			
			level = boards[i] as BrainBlocksLevel;
			grid.UpdateGrid(level, CubeCorrect,CubeIncorrect, i, grids_currently);
			// Each grid adds 1 to the multiplier.
			level_multiplier ++;
		}

		if (level != null && level.rotation_steps != null && level.rotation_steps.Length > 0)
		{
			for (int k = 0; k < level.rotation_steps.Length; k ++)
			{
				// Each rotation step of the last board adds 3, e.g. 2 grids with 2 steps give 2 +
				// 6 = 8.
				level_multiplier += 3;
			}
		}

		// level is null if the list is empty. Size bonus is blocks/10 rounded up, e.g. 4x4 gives
		// 2.
		float blocks_size = level.width * level.height;
		bonus_from_size = (int)Mathf.Ceil(blocks_size/10);
		Debug.Log ("bonus from size :" + bonus_from_size);
		Debug.Log ("total multiplier :" + level_multiplier);


	}

	private void GridFactory ()
	{
		GameObject gridHolder = new GameObject();
		gridHolder.name = "gridHolder";

		GameObject go = new GameObject();
		go.name = "gridComponent";

		GameGrid board = go.AddComponent<GameGrid>();
		board.myGM = this;
		board.gridHolder = gridHolder;
		go.transform.parent = gridHolder.transform;
		grids.Add(board);
	}

	private void CreateTopBar ()
	{
		panel_holder = new GameObject();
		panel_holder.name = "topBarHolder";


		GameObject go = new GameObject();
		go.name = "barInstance";

		panel = go.AddComponent<TopPanel>();
		go.transform.parent = panel_holder.transform;
		panel.last_state = false;
	}

	//Updates grids count to what is needed for level
	void UpdateGridCount (int needed ) {
		if (needed > grids.Count)
		{
			int to_build = needed - grids.Count;
			//build more
			for (int i = 0; i< to_build; i++){
				GridFactory ();
			}
		}
	}

	void PrintLevel (ArrayList level){
		foreach (BrainBlocksLevel block in level){
			Debug.Log (block);
		}
	}

	public void HideAndDisableAll (){
		// This also stops NextLevel, which runs on this component.
		StopAllCoroutines();
		foreach (GameGrid grid in grids){
			grid.HideAndDisable();
			grid.Terminate ();
		}
	}

	//DEBUG only
	private void OnGUI()
	{
		int y_shifter = 100;
		switch(gameState){
		case GS.Menu:
			break;
		case GS.GamePlay:
			if (UnityEngine.Debug.isDebugBuild == true)
			{
				if (GUI.Button(new Rect(0, 0 + y_shifter, 100, 50), "Quit"))
				{
					HideAndDisableAll();
					gameState = GS.Menu;
					scores = 0;
				}
				if (GUI.Button(new Rect(100, 0 + y_shifter, 100, 50), "Pause")){
					Pause();
				}
				int x_shifter = 0;
				int shift_y_start = 0;
				for (int i=0; i < 30; i++)
				{
					
					if (i >= 15){
						x_shifter = 32;
						shift_y_start = 25 * (-15);
					}
					// The first 15 level buttons go in the left column and the next 15 in a second
					// column 32 px right. Buttons load index i while showing i + 1.
					if (GUI.Button(new Rect(x_shifter, 25 * i + 50 + shift_y_start + y_shifter, 30, 24), (i + 1).ToString()))
					{
						StopCoroutine ("NextLevel");
						LoadLevel(i);
					}

				}
			}
			break;
		case GS.Pause:
			if (GUI.Button(new Rect(0, 0 + y_shifter, 100, 50), "Resume")){
				Resume();
			}
			break;
		}
	}

	private string PrettyScores(int scores)
	{
		string str = scores.ToString();
		while (str.Length < 6)
		{
			str = "0" + str;
		}
		return str;
	}

	private void StartGame ( int difficulty)
	{
		this.gameState = GS.GamePlay;
		current_level = 1;
		
		this.difficulty = difficulty;
			
		Debug.Log ("Starting game with level " + current_level);
		LoadLevel (current_level);
	}

	
	public void StartGame (int difficulty, int gameLevel){
			Debug.Log ("Staring game with difficulty " + difficulty + " and level " + gameLevel);
			this.gameState = GS.GamePlay;
			current_level = gameLevel;
			this.difficulty = difficulty;
		
		
			LoadLevel (current_level);
	}
	

	public void GridComplete () {
		grid_completes ++;
		//Check if all grids are complete

		if (grid_completes == grids_currently) {
			//Advance to next level
			attempts_now ++;

			foreach (GameGrid grid in grids){
				if (grid.gameObject.activeSelf == true){
					grid.DisableGrid();
					grid.HideAndDisable();
				}
			}
				
			// Level score is 10 per found block, multiplied by the multiplier, plus the size
			// bonus, e.g. 50*8 + 2 = 402.
			int temp_scores = level_score * level_multiplier + bonus_from_size;
			scores += temp_scores;
			current_level ++;
			// Each loss in a row costs 100/(multiplier+bonus) stars using integer division, e.g.
			// 100/10 = 10 per loss. The result is clamped at 0.
			int stars = 100 - lost_in_row * (100/(level_multiplier + bonus_from_size));
			if (stars < 0){
				stars = 0;
			}
			lost_in_row = 0;


			Debug.Log ("Completed level using " + attempts_now + " moves");
			GameObject.FindGameObjectWithTag("MainCamera").BroadcastMessage("LevelComplete", stars, SendMessageOptions.DontRequireReceiver);	
		}
	}

	//Called when LOST level
	public void GridFail () {
			//Show all correct, set blocks to negative mode and delay
			foreach (GameGrid grid in grids){
				if (grid.gameObject.activeSelf == true){
					grid.DisableGridAndShowAllCorrect();
				}
				
			}
			// A fail replays the same level. current_level is not advanced.
			lost_in_row ++;
			StartNextLevel ();
			//Restart current level
			
	}

	public void StartNextLevel () {
		// Started by name so the debug menu can cancel it with StopCoroutine("NextLevel").
		StartCoroutine ("NextLevel");
	}

	//Overall misc coroutine for logic
	public IEnumerator NextLevel () {
		while (gameState == GS.Pause)
		{
			yield return new WaitForSeconds(0.25f);
		}
		// This gives time to see the revealed answer before the blocks flip back.
		yield return new WaitForSeconds(1.5f);

		while (gameState == GS.Pause)
		{
			yield return new WaitForSeconds(0.25f);
		}


		foreach (GameGrid grid in grids){
			if (grid.gameObject.activeSelf == true){
				grid.FlipBackAllFlipped();
			}
		}
		yield return new WaitForSeconds(1);

		while (gameState == GS.Pause)
		{
			yield return new WaitForSeconds(0.25f);
		}
		//Load same level
		LoadLevel (current_level);
	}

	public void AddScore () {
		scores += 10;
		level_score += 10;
	}

	public void SoundSuccess () {
		if (MenuScreen.sndManager)
		{
			MenuScreen.sndManager.PlayOneShotSound (positive, true);
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(positive); 
		}

	}

	public void SoundRotate () {
		if (MenuScreen.sndManager)
		{
				MenuScreen.sndManager.PlayOneShotSound (rotate, true);
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(rotate);
		}

	}

	public void SoundNegative () {
		if (MenuScreen.sndManager)
		{
			MenuScreen.sndManager.PlayOneShotSound (negative, true);
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(negative);
		}
	}

	public void Resume () {
			if(gameState != GS.Pause) 
			return;
			//Change from blocked to active mode
		gameState = GS.GamePlay;
		foreach (GameGrid grid in grids)
		{
			if (grid.gameObject.activeSelf== true)
			{
				grid.Resume();
			}
		}
	}

	public void Pause ()
	{
		if (gameState != GS.GamePlay)
			return;

		gameState = GS.Pause;
		foreach (GameGrid grid in grids)
		{
			if (grid.gameObject.activeSelf== true)
			{
				grid.Pause();
			}
		}
	}
	
	public void Restart () {}
	public void Quit () {}
	
	public void ShiftContentRight () {}
	public void ShiftContentLeft () {}
}
}
