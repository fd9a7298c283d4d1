using UnityEngine;
using UnityEngine.UI;

namespace Maze_Game {
	/// <summary>
	/// Drives the game as a state machine: the menu builds a maze, play runs until the exit trigger
	/// reports success, then Try Again tears the maze down and returns to the menu.
	/// </summary>
	public class MazeGame : MonoBehaviour
	{
		public Material wallMat;
		
		//exit
		MazeExit mazeExit;
		
		//maze grid
		Grid<MazeCell> mazeGrid;
		
		//label info
		int direction;
		/// <summary>
		/// Only the in-game branch of OnGUI updates this label, so it keeps its last text on the
		/// menu and finished screens.
		/// </summary>
		string currentDirection;
		
		/// <summary>
		/// Flow is menu, then inGame after a difficulty button, then finished once the exit is
		/// reached, then menu again after Try Again.
		/// </summary>
		enum InternalStates
		{
			menu,
			inGame,
			finished
		};
		InternalStates internalState;
		
		//game info
		int numMoves;
		
		//gui
		Rect menuRect;
		Rect controlsRect;
		
		//provides a common size for gui components for the different resolution devices
		Vector2 buttonSize;
		
		//touch control
		bool forward;
		bool backward;
		bool left;
		bool right;
		/// <summary>
		/// Replaced with a fresh Maze on Try Again.
		/// </summary>
		Maze mazeCell = new Maze();
		/// <summary>
		/// The difficulty buttons overwrite width and height before every InitMaze call, so 16
		/// applies only if InitMaze runs without a button.
		/// </summary>
		int width = 16;
		int height = 16;
		// Use this for initialization
		void Start() {
		
			//pre-set size for buttons (rotation, moving backward and forward) for different touch resolutions			
			buttonSize = new Vector2(Screen.width * 0.33f,Screen.height * 0.15f);
			
			//initialize gui
			menuRect = new Rect(Screen.width * 0.5f - buttonSize.x * 0.5f, Screen.height * 0.75f - buttonSize.y * 0.5f * 6, buttonSize.x, buttonSize.y * 6);
			// Anchored bottom-left: 30% of the screen each way, with its top at 68.5% of the
			// height, leaving a 1.5% margin below.
			controlsRect = new Rect(Screen.width * 0.015f, Screen.height - (Screen.height * 0.315f), Screen.width * 0.3f, Screen.height * 0.3f);
			
			//initial state of the game
			internalState = InternalStates.menu;	
		}
		
		//Init maze when designated difficulty is pressed on the main menu
		void InitMaze() {
			//reset number of player moves
			numMoves = 0;
			
			//debugging
			gameObject.AddComponent<DebugMazeCells>();
			
			//to change size of maze
			mazeGrid = mazeCell.GenerateMaze(width,height,3141592);
			
			//Used to hold the maze components under one heirarchy level
			GameObject mazeOrganizer = new GameObject();
			mazeOrganizer.name = "maze";
			
			// Grid x maps to world x and grid y maps to world z, one unit per cell.
			foreach(MazeCell mCell in mazeGrid.CellArray){
				//indefinite position of maze
				Vector3 pos = new Vector3(mCell.Location.x,0,mCell.Location.y);
				
				//positions for maze components
				Vector3 topWall = new Vector3(0,0,-0.5f);
				// Walls sit on the cell edge, half a unit from the centre and 0.1 thick, so
				// adjacent cells place their shared walls at the same spot.
				Vector3 rightWall = new Vector3(0.5f,0,0);
				Vector3 botWall = new Vector3(0,0,0.5f);
				Vector3 leftWall = new Vector3(-0.5f,0,0);
				
				float scale = 1;
				
				//each segment of the maze is composed of a parent and child.  
				//The parent manipulates the position, rotation, and heirarchy of the maze components
				//while the child manipulates the scale.  With this method, changing the scale
				//of the maze component does not require readjusting the rotation and position values, since they
				//are two different components
				if(!mCell.ExitNorth){
					GameObject topWallContainer = new GameObject();	
					
					topWallContainer.name = pos.x.ToString()+'x'+pos.z.ToString();
					topWallContainer.transform.position = pos;
					
					GameObject topGo = GameObject.CreatePrimitive(PrimitiveType.Cube);
					topGo.transform.parent = topWallContainer.transform;
					topGo.GetComponent<Renderer>().sharedMaterial = wallMat;
					topGo.transform.localPosition = topWall;
					topGo.transform.localScale = new Vector3(scale,scale,0.1f);
					topGo.name = "top";
					topGo.tag = "wall";
					
					topWallContainer.transform.parent = mazeOrganizer.transform;
				}
				
				if(!mCell.ExitSouth){
					GameObject botWallContainer = new GameObject();	
					
					botWallContainer.name = pos.x.ToString()+'x'+pos.z.ToString();
					botWallContainer.transform.position = pos;
					GameObject botGo = GameObject.CreatePrimitive(PrimitiveType.Cube);
					
					botGo.transform.parent = botWallContainer.transform;
					
							
					botGo.GetComponent<Renderer>().sharedMaterial = wallMat;
					botGo.transform.localScale = new Vector3(scale,scale,0.1f);
					botGo.transform.localPosition = botWall;
					botGo.name = "bottom";
					botGo.tag = "wall";
					botWallContainer.transform.parent = mazeOrganizer.transform;
				}
				if(!mCell.ExitEast){
					GameObject rightWallContainer = new GameObject();	
					
					rightWallContainer.name = pos.x.ToString()+'x'+pos.z.ToString();
					rightWallContainer.transform.position = pos;
					GameObject rightGo = GameObject.CreatePrimitive(PrimitiveType.Cube);
					rightGo.transform.parent = rightWallContainer.transform;
					rightGo.GetComponent<Renderer>().sharedMaterial = wallMat;
					rightGo.transform.localScale = new Vector3(0.1f,scale,scale);
					rightGo.transform.localPosition = rightWall;
					rightGo.name = "right";
					rightGo.tag = "wall";
					
					rightWallContainer.transform.parent = mazeOrganizer.transform;
				}
				if(!mCell.ExitWest){
					GameObject leftWallContainer = new GameObject();	
					
					leftWallContainer.name = pos.x.ToString()+'x'+pos.z.ToString();
					leftWallContainer.transform.position = pos;
					
					GameObject leftGo = GameObject.CreatePrimitive(PrimitiveType.Cube);
										leftGo.transform.parent = leftWallContainer.transform;
					leftGo.GetComponent<Renderer>().sharedMaterial = wallMat;
					leftGo.transform.localScale = new Vector3(0.1f,scale,scale);
					leftGo.transform.localPosition = leftWall;
					leftGo.name = "left";
					leftGo.tag = "wall";
					
					leftWallContainer.transform.parent = mazeOrganizer.transform;
					
				}
				//Creates an invisible box used as an "exit" for the player
				if(mCell.Location.x == width - 1){
					// Only the far corner cell, at (width-1, height-1), gets the exit; an 8x8 maze
					// puts it at (7, 7).
					if(mCell.Location.y == height - 1){
					GameObject exitObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
					exitObj.name = "exit";
					exitObj.tag = "exit";
					
					exitObj.transform.position = new Vector3(mCell.Location.x,0,mCell.Location.y);
					exitObj.transform.localScale = new Vector3(0.5f,25,0.5f);
					// As a trigger the box does not block physically, but the default raycast
					// still hits it, so the movement code checks for the exit tag and lets the
					// step through.
					exitObj.GetComponent<BoxCollider>().isTrigger = true;
					
					exitObj.AddComponent<MazeExit>();
					exitObj.transform.parent = mazeOrganizer.transform;	
					// Update polls this reference every frame to detect the finish.
					mazeExit = exitObj.GetComponent<MazeExit>();
					}
				}
				
			}
			// orient to maze position
			GameObject.FindGameObjectWithTag("MainCamera").transform.position = new Vector3(mazeGrid.GetCellAt(0,0).Location.x,0.1f,mazeGrid.GetCellAt(0,0).Location.y);
		}	
		void OnGUI() {
			switch(internalState)
			{
				case InternalStates.menu:
				
					GUI.BeginGroup(menuRect);
					
					//button that generates an 8x8 maze.
					float sep = 0;
					if(GUI.Button(new Rect(0,0,buttonSize.x,buttonSize.y),"Easy")){
						// Width and height must be set before InitMaze, which reads them both for
						// generation and for placing the exit.
						width = 8;
						height = 8;
						InitMaze();
						internalState = InternalStates.inGame;	
					}	
					
					//button that generates a 32x32 maze
					sep+=(buttonSize.y * 1.5f);
					if(GUI.Button(new Rect(0,sep,buttonSize.x,buttonSize.y),"Medium")){
						width = 32;
						height = 32;
						InitMaze();
						internalState = InternalStates.inGame;	
					}
					
					//button that generates a 64x64 maze
					sep+=(buttonSize.y * 1.5f);
					if(GUI.Button(new Rect(0,sep,buttonSize.x,buttonSize.y),"Hard")){
						width = 64;
						height = 64;						
						InitMaze();
						internalState = InternalStates.inGame;	
					}
					
					GUI.EndGroup();
					break;
				case InternalStates.inGame:					
					// Direction counts quarter turns to the right from the starting heading, kept
					// in 0 to 3 by Update.
					switch(direction){
						case 0:
							currentDirection = "North";
							break;
						case 1:
							currentDirection = "East";
							break;
						case 2:
							currentDirection = "South";
							break;
						case 3:
							currentDirection = "West";
							break;
						default:
							break;					
					};
					
					//show all the controls for the game
					GUI.Box(controlsRect,string.Empty);
					
					//controls for moving and rotating
					GUI.BeginGroup(controlsRect);
						//<
						if(GUI.Button(new Rect(0,controlsRect.height * 0.5f - (controlsRect.height * 0.33f) * 0.5f,controlsRect.width * 0.33f,controlsRect.height * 0.33f),"<")) {
							// Buttons only raise flags; Update performs the action and clears the
							// flag, so one click gives one turn or step.
							left = true;
						}
						//>					
						if(GUI.Button(new Rect(controlsRect.width - (controlsRect.width * 0.33f),controlsRect.height * 0.5f - (controlsRect.height * 0.33f) * 0.5f,controlsRect.width * 0.33f,controlsRect.height * 0.33f),">")) {
							right = true;
						}
						//^
						if(GUI.Button(new Rect(controlsRect.width * 0.33f,0,controlsRect.width * 0.33f,controlsRect.height * 0.33f),"^")) {
							forward = true;
						}						
						//v
						if(GUI.Button(new Rect(controlsRect.width * 0.33f,controlsRect.height - controlsRect.height * 0.33f,controlsRect.width * 0.33f,controlsRect.height * 0.33f),"v")) {
							backward = true;
						}
					GUI.EndGroup();	
					break;
				case InternalStates.finished:					
					GUI.Label(new Rect(50,50,300,200),"Finished in " + numMoves + " moves");
					if(GUI.Button(new Rect(50,250,Screen.width * 0.33f,Screen.height * 0.15f),"Try Again")){
						//destroys the maze
						Object.DestroyImmediate(GameObject.Find("maze"));
						mazeExit = null;
						//creates a new instance of the maze generator
						mazeCell = new Maze();
						//goes back to the main menu
						internalState = InternalStates.menu;
					}
					break;
				default:
					break;
			}
			//current orientation label
			GUI.Label(new Rect(0,0,100,50),currentDirection);
		}
		
		// Update is called once per frame
		void Update() {
			//keyboard controls for rotating left
			if(Input.GetKeyDown(KeyCode.A) || left){
				GameObject.FindGameObjectWithTag("MainCamera").transform.Rotate(new Vector3(0,-90,0));
				direction -= 1;
				left = false;
			}
			
			
			//for moving forward using raycasting
			if((Input.GetKeyDown(KeyCode.W) || forward) && internalState == InternalStates.inGame){
				RaycastHit hitFront;
				
				//Creates an invisible line of sight.  If there is a wall where the camera is facing then you cannot move
				if(Physics.Raycast(GameObject.FindGameObjectWithTag("MainCamera").transform.position,GameObject.FindGameObjectWithTag("MainCamera").transform.forward,out hitFront,0.9f)){
					if(hitFront.collider.tag == "exit"){
						// Translate works in local space, so this moves one cell along the facing
						// direction.
						GameObject.FindGameObjectWithTag("MainCamera").transform.Translate(Vector3.forward * 1);	
						numMoves++;
					}else if(hitFront.collider.tag == "wall"){
						//if there is a wall
					}
				}else{
					GameObject.FindGameObjectWithTag("MainCamera").transform.Translate(Vector3.forward * 1);
					numMoves++;
				}
				forward = false;
			}
			
			//for moving backward using raycasting
			if((Input.GetKeyDown(KeyCode.S) || backward) && internalState == InternalStates.inGame){
				RaycastHit hitBack;
				
				//Creates an invisible line of sight, however unlike the forward line of sight, it is reversed
				if(Physics.Raycast(GameObject.FindGameObjectWithTag("MainCamera").transform.position,-GameObject.FindGameObjectWithTag("MainCamera").transform.forward,out hitBack,0.9f)){
					//if there is an exit behind the player
					if(hitBack.collider.tag == "exit"){
						// A negative local forward step moves one cell backward without turning.
						GameObject.FindGameObjectWithTag("MainCamera").transform.Translate(Vector3.forward * -1);	
						numMoves++;			
					}else if(hitBack.collider.tag == "wall"){
						//if there is a wall
					}
					
				}else{
					//if there are no walls behind
					GameObject.FindGameObjectWithTag("MainCamera").transform.Translate(Vector3.forward * -1);
					numMoves++;
				}
				backward = false;
			}
			//keyboard controls for rotating right
			if(Input.GetKeyDown(KeyCode.D) || right){
				GameObject.FindGameObjectWithTag("MainCamera").transform.Rotate(new Vector3(0,90,0));
				direction += 1;
				right = false;
			}
			
			//resets combined values for orientation
			if(direction > 3){
				direction = 0;
			}
			if(direction < 0){
				direction = 3;
			}
			
			//the maze has been completely initialized
			if(mazeExit != null && mazeExit.reachedExit){	//check if it reaches the exit
				internalState = InternalStates.finished; //change game state to victory screen
			}
		}
	}

}
