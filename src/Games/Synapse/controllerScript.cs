/*
 * Runs a grid puzzle in which a neuron slides cell by cell after an arrow press, stopping at the
 * grid edge or at cells that refuse to be crossed, and crossing or picking up the cells it lands
 * on. LoadLevel builds the cells and sets doUpdate to InitialiseGame, so the next FixedUpdate
 * places the neuron at the start, switches doUpdate to RunningGame and starts the Repeat
 * coroutine. Repeat turns the rotating deflectors about once a second and, in editor mode, runs
 * GridCheck to tint invalid cells. EndGame scores the moves and broadcasts LevelComplete, and
 * RemoveLevel tears the level down. The World and NewAvatarCamera objects are hidden in Start and
 * shown again in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using Games.GameSelectionGUI;
using System.Collections.Generic;

namespace Games.Synapse{
public class controllerScript : MonoBehaviour {
	/// <summary>
	/// Tolerance added to this step's travel distance so that floating-point error cannot stop the
	/// neuron just short of a cell boundary.
	/// </summary>
	private const float EPSILON = 0.0001f;
	private GameObject worldObj;
	private GameObject avatarObj;
	public enum CellType : int
	{
		Blocker = 0,
		Deflector = 1,
		Key = 2,
		Teleport = 3,
		RotatingDeflector = 4,
		StartPos =5,
		EndPos = 6,
	}

	public enum InternalState : int
	{
		running,
		finished,
		menu
	}

	/// <summary>
	/// The neuron's logical integer cell. grid.neuronActualPosition holds the float position that
	/// is drawn, and RunningGame keeps the two in step.
	/// </summary>
	public Vector2 neuronPosition;
	public Vector2 neuronMovement;

	public delegate void updateFunction ();
	/// <summary>
	/// Acts as a state machine run by FixedUpdate. It is null in the menu and after the game ends,
	/// InitialiseGame for one step after a load, and RunningGame during play.
	/// </summary>
	public updateFunction doUpdate = null;

	public bool editor = false;
	bool gamePaused;
	public CellType selectedCell;
	string levelToOpen = "0";
	public int currentLevel = 0;

	private InternalState state = InternalState.menu;

	private int moves = 0;
	public string minimumMovesString;
	public string minimumTimeString;

	public float speed = 1;
	public float fastRotateSpeed = 100;
	public float slowRotateSpeed = 2;
	public GameObject quad = null;
	public Texture runningGameBackground;
	public ParticleSystem teleportParticle;

	private bool isTouchControlEnabled = true;

    private AudioClip pickup;
    private AudioClip thud;
    private AudioClip unlock;
    private AudioClip swish;
    private AudioClip teleport;

	public bool gameInitialized = false;

	private gridScript grid;
	private RotatingDeflector r;
	

	/// <summary>
	/// In editor mode, tints each "Finish" quad red when its cell is a deflector that reports
	/// NeedToSkip, or a teleport whose colour is not shared by exactly two teleports. Otherwise it
	/// tints the quad almost clear. For a valid teleport pair it points each end's target at the
	/// other end.
	/// </summary>
	public void GridCheck()
	{
		bool valid = true;
		foreach (GameObject c in GameObject.FindGameObjectsWithTag("Finish"))
		{
			Vector2 clickPosition = c.GetComponent<ClickAble>().position;
			if (clickPosition.x < grid.width && clickPosition.y < grid.height)
			{
				if (grid.grid[(int)clickPosition.x, (int)clickPosition.y] is Deflector)
				{
					Deflector d = (Deflector)grid.grid[(int)clickPosition.x, (int)clickPosition.y];
					if (d.NeedToSkip())
					{
						c.GetComponent<Renderer>().material.color = new Color(1f, 0f, 0f, 0.3f);
						valid = false;
					}
					else
					{
						c.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0.05f);
					}
				}
				else if (grid.grid[(int)clickPosition.x, (int)clickPosition.y] is RotatingDeflector)
				{
					RotatingDeflector d = (RotatingDeflector)grid.grid[(int)clickPosition.x, (int)clickPosition.y];
					if (d.NeedToSkip())
					{
						c.GetComponent<Renderer>().material.color = new Color(1f, 0f, 0f, 0.3f);
						valid = false;
					}
					else
					{
						c.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0.05f);
					}
				}
				else if (grid.grid[(int)clickPosition.x, (int)clickPosition.y] is Teleport)
				{
					// The count includes this teleport itself, so a proper pair gives 2 and three
					// of one colour gives 3 and is marked red. targetTeleport stays at itself
					// until the loop finds the other end.
					int tempCounter = 0;
					Teleport teleport = ((Teleport)grid.grid[(int)clickPosition.x, (int)clickPosition.y]);
					Teleport targetTeleport = teleport;
					foreach (Vector2 pos in Teleport.positions)
					{
						// The cast needs every entry in Teleport.positions to hold a Teleport in
						// the grid. Any other cell there throws.
						Teleport t = (Teleport)grid.grid[(int)pos.x, (int)pos.y];
						if ( teleport.colour == t.colour)
						{
							if (teleport.position != t.position)
								targetTeleport = t; 
							tempCounter++;

						}
					}
					if (tempCounter != 2)
					{
						c.GetComponent<Renderer>().material.color = new Color(1f, 0f, 0f, 0.3f);
						valid = false;
					}
					else
					{
						c.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0.05f);
						teleport.target = targetTeleport.position;
						targetTeleport.target = teleport.position;
					}
				}
				else
				{
					c.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0.05f);
				}
			}
		}
		// A position of (-1,-1) means the start or end cell has not been placed yet.
		if (grid.startPosition == new Vector2(-1,-1))
		{
			valid = false;
			Debug.Log("Start position not set!");
		}
		if (grid.endPosition == new Vector2(-1,-1))
		{
			valid = false;
			Debug.Log("End position not set!");
		}
		
	}


	
	public Vector2 GetNeuronPosition()
	{
	    return grid.GetNeuronPosition();
	}

	void PlaySound(AudioClip clip) 
	{
        if (MenuScreen.sndManager != null) 
		{
            MenuScreen.sndManager.PlayOneShotSound(clip, true);
        }
    }

	public void PlaySoundPickup() 
	{
        PlaySound(this.pickup);
    }

	public void PlaySoundThud()
	{
		PlaySound(this.thud);
	}

	public void PlaySoundUnlock()
	{
		PlaySound(this.unlock);
	}

	public void PlaySoundSwish()
	{
		PlaySound(this.swish);
	}

	public void PlaySoundTeleport()
	{
		PlaySound(this.teleport);
	}

	/// <summary>
	/// Takes a direction only when the neuron is still or is reversing along its current axis.
	/// While it moves right, Left reverses it, but Up and Right are ignored. Each accepted press
	/// adds one to moves, which sets the score in EndGame.
	/// </summary>
	public void ArrowPressed(KeyCode k)
	{
		switch (k)
		{
		case KeyCode.UpArrow:
			if (neuronMovement.Equals(-Vector2.up) || neuronMovement.magnitude == 0)
			{
				neuronMovement = Vector2.up;
				moves++;
			}
			break;
		case KeyCode.DownArrow:
			if (neuronMovement.Equals(Vector2.up) || neuronMovement.magnitude == 0)
			{
				neuronMovement = -Vector2.up;
				moves++;
			}
			break;
		case KeyCode.LeftArrow:
			if (neuronMovement.Equals(Vector2.right) || neuronMovement.magnitude == 0)
			{
				neuronMovement = -Vector2.right;
				moves++;
			}
			break;
		case KeyCode.RightArrow:
			if (neuronMovement.Equals(-Vector2.right) || neuronMovement.magnitude == 0)
			{
				neuronMovement = Vector2.right;
				moves++;
			}
			break;
		}
	}

	// Use this for initialization

	void Start () 
	{
        // Needs a scene object named "Plane" that carries a gridScript, because every grid access
        // below goes through this field.
        grid = GameObject.Find("Plane").GetComponent<gridScript>();

        // A clip that is missing from Resources comes back null through "as", and PlaySound still
        // passes it on.
        pickup = Resources.Load("Audio/GamesShared/Win1") as AudioClip;
        thud = Resources.Load("Audio/GamesShared/Thud1") as AudioClip;
        unlock = Resources.Load("Audio/GamesShared/Lock") as AudioClip;
		swish = Resources.Load("Audio/GamesShared/Swish1") as AudioClip;
		teleport = Resources.Load("Audio/GamesShared/Synth1") as AudioClip;

		worldObj = GameObject.Find ("World");
		if (worldObj)
		{
			worldObj.SetActive (false);
		}
		avatarObj = GameObject.Find("NewAvatarCamera");
        if (avatarObj)
        {
			avatarObj.SetActive (false);
        }
	}

	void OnGUI()
	{
		if (Debug.isDebugBuild)
		{
			if(state == InternalState.running || state == InternalState.finished)
			{
				GUI.Label(new Rect(210, 50, 100, 25), "Pickups left:"  + Key.numberOfKeys);
				GUI.Label(new Rect(210, 75, 100, 25), "Moves:"  + moves);
			}
		}
	}

	/// <summary>
	/// Runs once through doUpdate and then replaces itself with RunningGame. Each call starts
	/// another Repeat loop, so RemoveLevel, which stops the coroutines, must run before the next
	/// load.
	/// </summary>
	void InitialiseGame()
	{
		neuronPosition = grid.startPosition;
		neuronMovement = Vector2.zero;
		doUpdate = RunningGame;
		StartCoroutine(Repeat());
		gameInitialized = true;
	}


	/// <summary>
	/// For each fixed step, this finds the next cell boundary in the direction of travel with Ceil
	/// or Floor. For example, actual (2.3,4) moving right gives (3,4). If this step's travel
	/// reaches that boundary, it commits to that cell, then looks one cell ahead to stop in front
	/// of blocking cells, and finally moves the drawn sphere.
	/// </summary>
	void RunningGame()
	{
		Vector2 tempNeuron = new Vector2(grid.neuronActualPosition.x,grid.neuronActualPosition.y);
		Vector2 neuronMoveBuffer = new Vector2(neuronMovement.x, neuronMovement.y);
		if (neuronMovement.magnitude > 0)
		{
			//calculate cell ending place
			//then check if moving to it overshoots it or not
			if (neuronMovement.x > 0)
			{
				//moving right
				tempNeuron.x = Mathf.Ceil(grid.neuronActualPosition.x);
			}
			else if (neuronMovement.x < 0)
			{
				//moving left
				tempNeuron.x = Mathf.Floor(grid.neuronActualPosition.x);
			}

			if (neuronMovement.y > 0)
			{
				//moving up
				tempNeuron.y = Mathf.Ceil(grid.neuronActualPosition.y);
			}
			else if (neuronMovement.y < 0)
			{
				//moving down
				tempNeuron.y = Mathf.Floor(grid.neuronActualPosition.y);
			}

			//fix problem with movement, where it jumps cells when it shouldn't because its actual position equals the destination
			if (grid.neuronActualPosition == tempNeuron && neuronPosition == tempNeuron)
			{
				// When the drawn position already sits exactly on the logical cell, Ceil and Floor
				// return that same cell, so the target is moved one cell on.
				tempNeuron += neuronMovement;
			}

			//fix problem with movement jumping cells when moving between cells.. need to check this as well, because the above check isn't good enough
			if ((tempNeuron - neuronPosition).magnitude > 1)
			{
				// This keeps the target no more than one cell from the logical position.
				tempNeuron = neuronPosition + neuronMovement;
			}
			
			//if we will be landing/passing the desired cell this frame, then update our internal positions
			if ((neuronMovement * Time.deltaTime * speed).magnitude + EPSILON >= (tempNeuron - grid.neuronActualPosition).magnitude)
			{
				// When the target is off the grid or will not let the neuron cross, the neuron
				// stops silently and snaps back to its logical cell.
				if ((int)tempNeuron.x < 0 || (int)tempNeuron.y < 0 || (int)tempNeuron.x >= grid.width || (int)tempNeuron.y >= grid.height)
				{
					neuronMovement = Vector2.zero;
					neuronMoveBuffer = Vector2.zero;
					grid.SetNeutronPosition(neuronPosition);
					return;
				}
				if (grid.getGridCell(tempNeuron) != null && !grid.getGridCell(tempNeuron).IsCrossable(tempNeuron, neuronMovement))
				{
					//move to start and stop
					neuronMovement = Vector2.zero;
					neuronMoveBuffer = Vector2.zero;
					grid.SetNeutronPosition(neuronPosition);
					return;
				}
				
				neuronPosition = tempNeuron;

				//if we are above some grid cell
				if (grid.getGridCell(neuronPosition) != null)
				{
					//if it is crossable
					if (grid.getGridCell(neuronPosition) is ICrossable)
					{
						//move to its position and cross it
						grid.SetNeutronPosition(neuronPosition);
						// neuronMoveBuffer is reloaded from neuronMovement after Cross, so the
						// rest of this step uses whatever movement holds at that point.
						grid.getGridCell(neuronPosition).Cross(neuronPosition,neuronMovement);

						//move the remaining distance of this frame
						neuronMoveBuffer = neuronMovement;

						
					}
					//if it can be picked up, and we are not editing
					if (grid.getGridCell(neuronPosition) is IPickable && !editor)
					{
						grid.SetNeutronPosition(neuronPosition);
						grid.getGridCell(neuronPosition).PickUp(neuronPosition,neuronMovement);
						neuronMoveBuffer = neuronMovement;
					}
					
				}
			}
			
			//if we are moving to the next cell in this frame, update internal the variables in advance
			tempNeuron = new Vector2(grid.neuronActualPosition.x,grid.neuronActualPosition.y);
			if (neuronMovement.x > 0)
			{
				//moving right
				tempNeuron.x = Mathf.Ceil(grid.neuronActualPosition.x);
			}
			else if (neuronMovement.x < 0)
			{
				//moving left
				tempNeuron.x = Mathf.Floor(grid.neuronActualPosition.x);
			}
			
			if (neuronMovement.y > 0)
			{
				//moving up
				tempNeuron.y = Mathf.Ceil(grid.neuronActualPosition.y);
			}
			else if (neuronMovement.y < 0)
			{
				//moving down
				tempNeuron.y = Mathf.Floor(grid.neuronActualPosition.y);
			}
			
			
			
			if ((neuronMovement * Time.deltaTime * speed).magnitude + EPSILON >= (tempNeuron - grid.neuronActualPosition).magnitude)
			{
				Vector2 next = neuronPosition + neuronMovement;
				if ((int)next.x < 0 || (int)next.y < 0 || (int)next.x >= grid.width || (int)next.y >= grid.height)
				{
					neuronMovement = Vector2.zero;
					neuronMoveBuffer = Vector2.zero;
					grid.SetNeutronPosition(neuronPosition);
					this.PlaySoundThud();
					return;
				}
				if (grid.getGridCell(next) != null && !grid.getGridCell(next).IsCrossable(next, neuronMovement))
				{
					//move to start and stop
					neuronMovement = Vector2.zero;
					neuronMoveBuffer = Vector2.zero;
					this.PlaySoundThud();
					grid.SetNeutronPosition(neuronPosition);
					return;
				}
			}
			
			//Move Neutron towards next position
			if ((neuronMoveBuffer * Time.deltaTime * speed).magnitude > 1) //if the amount we want to move this frame is larger than 1... then move it so it wont overshoot the cell
			{
				grid.MoveNeutron(neuronMoveBuffer.normalized/(Time.deltaTime * speed));
				neuronMoveBuffer -= neuronMoveBuffer.normalized/(Time.deltaTime * speed);
			}
			else //otherwise move it and then zero our internal movement
			{
				grid.MoveNeutron(neuronMoveBuffer);
				neuronMoveBuffer = Vector2.zero;
			}
		}
		else //if we are not moving anywhere, rotate the neutron sphere to a calculated position
		{
			// The sphere only spins idly while it is not moving.
			grid.neuronSphere.transform.Rotate(0, 0, ((Time.deltaTime) * slowRotateSpeed * -1 ));		
		}
		
	}
	
	/// <summary>
	/// Stops all updates, pauses Repeat and disables the "Player" colliders so that clicks no
	/// longer count.
	/// </summary>
	public void EndGame()
	{
		doUpdate = null;
		state = InternalState.finished;
		gamePaused = true;

		//__ DISABLE CLICKING _____________________________________________________
		foreach(GameObject q in GameObject.FindGameObjectsWithTag("Player"))
		{
			q.GetComponent<MeshCollider>().enabled = false;
		}

		//__ CALCULATE RESULTS FOR THIS WINNING LEVEL _____________________________

		int result = 100 - (moves - grid.minimumMoves) * Mathf.Max(100 / Mathf.Max(grid.minimumMoves, 1) / 5, 1);
		GameObject.FindGameObjectWithTag("MainCamera").BroadcastMessage("LevelComplete", result, SendMessageOptions.DontRequireReceiver);
	}

	public void CollectedAllKeys()
	{
		// The cast needs the end cell to hold an EndPos, and anything else there throws.
		EndPos ep = (EndPos)(grid.grid[(int)grid.endPosition.x, (int)grid.endPosition.y]);
		ep.Unlock();
		this.PlaySoundUnlock();
	}


	void FixedUpdate()
	{
		if (doUpdate != null)
		{
			doUpdate();
		}
	}

	/// <summary>
	/// About once a second this rotates every rotating deflector. It holds off, checking every 0.1
	/// s, while the game is paused or while the neuron is on a deflector, heading into one, or
	/// within one unit of one.
	/// </summary>
	IEnumerator Repeat()
	{
		while (true)
		{
			bool pause = false;
			for (int i = 0; i < RotatingDeflector.positions.Count; i++)
			{
				if (neuronPosition + neuronMovement == RotatingDeflector.positions[i]
				    || neuronPosition == RotatingDeflector.positions[i]
				    || Vector2.Distance(grid.neuronActualPosition,RotatingDeflector.positions[i]) < 1)
				{
					pause = true;
					break;
				}
			}
			if (pause || gamePaused)
			{
				yield return new WaitForSeconds(0.1f);
				continue;
			}

			//rotate all rotating obstacles first time
			for (int i = 0; i < RotatingDeflector.positions.Count; i++)
			{
				if (grid.getGridCell(RotatingDeflector.positions[i]) is RotatingDeflector)
				{
					// r is a shared field that is reused as scratch for each deflector in turn.
					r = (RotatingDeflector)grid.getGridCell(RotatingDeflector.positions[i]);
					r.Rotate();
				}
			}
			int attempts = 0;
			bool needToRepeat = false;
			// A deflector that still reports NeedToSkip is turned up to 5 more times. Only one of
			// the two loops repeats, depending on editor, and in both modes passes go on until a
			// pass turns nothing or attempts reaches 100.
			do
			{
				do
				{
					//count attempts in both modes so the rotation loops always end
					attempts++;
					needToRepeat = false;
					for (int i = 0; i < RotatingDeflector.positions.Count; i++)
					{
						if (grid.getGridCell(RotatingDeflector.positions[i]) is RotatingDeflector)
						{
							r = (RotatingDeflector)grid.getGridCell(RotatingDeflector.positions[i]);
							int temp = 0;
							while (r.NeedToSkip() && temp < 5)
							{
								r.Rotate();
								needToRepeat = true;
								temp++;
							}
						}
					}
				}while (needToRepeat && !editor && attempts < 100); //this loop is to make sure we wont get stuck rotating too much because of failed check attempts
			}while (editor && attempts < 100 && needToRepeat); //if in edit mode, and we failed many check attempts... stop

			if (editor)
			{
				GridCheck();
			}

			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Stops Repeat, destroys every cell, hides the sphere and plane, and removes "Respawn"-tagged
	/// objects. It then returns to the menu state with no update function.
	/// </summary>
	public void RemoveLevel()
	{
		StopAllCoroutines();
		//remove old level
		//just remove all old cells
		for (int x = 0; x < grid.width; x++)
		{
			for (int y = 0; y < grid.height; y++)
			{
				if (grid.grid[x,y] != null) grid.grid[x,y].Destroy();
				grid.grid[x,y] = null;
			}
		}
		
		if (grid.neuronSphere != null)grid.neuronSphere.GetComponent<MeshRenderer>().enabled = false;
		GameObject.Find("Plane").GetComponent<MeshRenderer>().enabled = false;
		
		foreach (GameObject temp in GameObject.FindGameObjectsWithTag("Respawn"))
		{
			Destroy(temp);
		}
		state = InternalState.menu;
		doUpdate = null;
	}
	
	public void LoadLevel()
	{
		GetComponent<GameBaseMenu>().ResetTimer();
		moves = 0;
		GameObject.Find("Plane").GetComponent<MeshRenderer>().enabled = true;

		state = InternalState.running;		
		// Cells are defined before doUpdate is set, because InitialiseGame reads
		// grid.startPosition on the next FixedUpdate.
		grid.DefineCells();	
		
		doUpdate = InitialiseGame;
		
		if (editor)
		{
			GUI.FocusControl(string.Empty);
			minimumMovesString = grid.minimumMoves.ToString();
			minimumTimeString = grid.minimumTime.ToString();
			levelToOpen = currentLevel.ToString();
			RemoveAllClickables();
			GenerateClickables();
			// In the editor, clicks go to the per-cell quads, so the "Player" colliders stay off.
			// In play they are on only when touch control is enabled.
			foreach(GameObject q in GameObject.FindGameObjectsWithTag("Player"))
			{
				q.GetComponent<MeshCollider>().enabled = false;
			}
		}
		else
		{

			gamePaused = false;
			if(isTouchControlEnabled)
			{
				foreach(GameObject q in GameObject.FindGameObjectsWithTag("Player"))
				{
					q.GetComponent<MeshCollider>().enabled = true;
				}
			} 
			else 
			{
				foreach(GameObject q in GameObject.FindGameObjectsWithTag("Player"))
				{
					q.GetComponent<MeshCollider>().enabled = false;
				}
			}
		}
	}
		
	void RemoveAllClickables()
	{
		foreach (GameObject c in GameObject.FindGameObjectsWithTag("Finish"))
		{
			Destroy(c);
		}
	}
	
	/// <summary>
	/// This repeats the cell-clearing loop of RemoveLevel but leaves the level state untouched.
	/// </summary>
	void ClearGrid()
	{
		for (int x = 0; x < grid.width; x++)
		{
			for (int y = 0; y < grid.height; y++)
			{
				if (grid.grid[x,y] != null) grid.grid[x,y].Destroy();
				grid.grid[x,y] = null;
			}
		}
	}
	
	
	/// <summary>
	/// Creates one translucent quad per cell and centres the grid on the origin. With width 8,
	/// column 0 sits at -3.5 and column 7 at 3.5, in front of the plane at z -2. ClickAble.position
	/// stores the cell coordinates that GridCheck reads.
	/// </summary>
	void GenerateClickables()
	{
		for (int x = 0; x < grid.width; x++)
		{
			for (int y = 0; y < grid.height; y++)
			{
				GameObject temp = GameObject.CreatePrimitive(PrimitiveType.Quad);
				temp.tag = "Finish";
				temp.GetComponent<MeshRenderer>().material.shader = Shader.Find("Transparent/Diffuse");
				temp.GetComponent<MeshRenderer>().material.color = new Color(0,0,0,0.1f);
				temp.transform.Rotate(new Vector3(0,0,0));
				temp.transform.localScale = new Vector2(0.95f,0.95f);
				temp.transform.position = new Vector3(x - grid.width / 2.0f + 0.5f, y - grid.height / 2.0f + 0.5f, -2);
				temp.AddComponent<ClickAble>();
				temp.GetComponent<ClickAble>().position = new Vector2(x,y);
			}
		}
	}

	/// <summary>
	/// Shows the objects again that Start hid, if they still exist.
	/// </summary>
	void OnDestroy()
	{
		if (worldObj != null) 
		{
			worldObj.SetActive (true);
		}
		if (avatarObj != null) 
		{
			avatarObj.SetActive (true);
		}
	}

}
}
