using UnityEngine;

public class SelectZingBooster : MenuScreen {
	private const int numberOfGames = 8;
	private int gameNumber;
	// Use this for initialization
	void Start () {

		if (MCP.userInfo != null) { // If user has zing info load the next ZING game.
			// For example, day 6 gives 6 % 8 = 6 and loads CorrectCatch, and the choice repeats
			// every eight days.
			gameNumber = (MCP.userInfo.currentZingDay % numberOfGames);
		} else { // Otherwise just load a random game.
			// The integer overload excludes the upper bound, so this picks 0 to 7.
			gameNumber = Random.Range(0,numberOfGames);
		}

		switch (gameNumber) {
				case 0: LoadMenu("DanceFever"); break;
				case 1: LoadMenu("CheekyTotemsDrop"); break;
				case 2: LoadMenu("Wet Neighbour"); break;
				case 3: LoadMenu("Treasure Hunter"); break;
				case 4: LoadMenu("Stroop Firing"); break;
				case 5: LoadMenu("MessyShop"); break;
				case 6: LoadMenu("CorrectCatch"); break;
				case 7: LoadMenu("TravelTalk"); break;
		}
	}
	
	public override void DoGUI () {
	}
}
