/*
 * Carries a chosen game's name, difficulty, level number and target time across scene loads. It
 * survives loads through DontDestroyOnLoad, and SetValues must fill it before the loads begin.
 * When MyGames_Screen loads, it maps the game name to a scene name and loads that scene. When a
 * later scene's main camera has a GameBaseMenu, it writes the challenge settings onto it and
 * destroys itself; any other scene destroys it without changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class GameInformation : MonoBehaviour {

	string gameName = string.Empty;
	string levelDifficulty = string.Empty;
	string levelNumber = string.Empty;
	string time = string.Empty;
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Difficulty is matched against lowercase "easy", "medium" and "hard"; number is a 1-based
	/// integer string; time uses the colon format described in SetLevelInfo.
	/// </summary>
	public void SetValues(string _gameName, string _difficulty, string _number, string _time) {
		gameName = _gameName;
		levelDifficulty = _difficulty;
		levelNumber = _number;
		time = _time;
	}
	
	void Update () {
	}
	
	/// <summary>
	/// Overwrites gameName with the mapped scene name, e.g. "BlockPairs" becomes "BP-Unity" and
	/// "RalraNex" becomes "MainZingRalraNex"; other names pass through unchanged. A repeat call
	/// returns the same value, because no mapped name matches any check.
	/// </summary>
	private string GetGameSceneName() {
		if(gameName == "BrainBlocks") {
			gameName += "Scene";
		}
		if(gameName == "BlockPairs") {
			gameName = "BP-Unity";
		}
		if(gameName == "Sudoku") {
			gameName += "-Unity";
		}
		if(gameName == "RalraNex") {
			gameName = "MainZing" + gameName;
		}
		return gameName;
	}
	
	private void SetLevelInfo() {
		GameBaseMenu gmbm = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameBaseMenu>();
		int diff = 0;
		// Any other difficulty string leaves diff at 0.
		switch(levelDifficulty) {
		case "easy": diff = (int)GameBaseMenu.Difficulty.Easy;
			break;
		case "medium": diff = (int)GameBaseMenu.Difficulty.Medium;
			break;
		case "hard": diff = (int)GameBaseMenu.Difficulty.Hard;
			break;
		}
		gmbm.challenged = true;
		gmbm.difficulty = diff;
		// Stored zero-based, so "3" becomes 2; a non-numeric string makes int.Parse throw
		// FormatException.
		gmbm.level = int.Parse(levelNumber) - 1;
		
		Debug.Log("TargetTime: " + time);
		// The time must be four colon-separated parts, h:m:s:ms, as GameBaseMenu's niceTime writes
		// it; fewer than four parts throws IndexOutOfRangeException. For example, "00:01:30:000"
		// gives 90 seconds.
		string[] tt = time.Split(':');
		gmbm.targetTime = new TimeSpan(0, int.Parse(tt[0]), int.Parse(tt[1]), int.Parse(tt[2]), int.Parse(tt[3]));
	}
	
	/// <summary>
	/// Unity calls this on the persisting object after each scene load, which drives the two-step
	/// flow: first the menu scene, then the game scene.
	/// </summary>
	private void OnLevelWasLoaded() {
		if(Application.loadedLevelName == "MyGames_Screen") {
			string scene_name = GetGameSceneName();
			Application.LoadLevel(scene_name);
		}
		else if(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameBaseMenu>() != null) {
			SetLevelInfo();
			Destroy(gameObject);
		}
		else {
			Destroy(gameObject);
		}
	}
	
	private static Dictionary<string, int> np;
}
