/*
 * Lays out one memory-puzzle grid of blocks in Unity, shows the cells to remember for a while,
 * then hides them. It can then spin the grid through a list of angles before the player may click.
 * UpdateGrid reuses pooled blocks from the correct and incorrect lists, picks random target cells,
 * places every block and starts the EnableGrids coroutine. EnableGrids handles the timing and
 * calls StartRotations; after that, Update and NextRotation animate cLevel.rotation_steps one
 * after another. OpenTile reports each opened tile to myGM. The paused flag holds both the
 * coroutine waits and the rotation, and myGM and gridHolder must be set before UpdateGrid runs.
 */
using UnityEngine;
using System.Collections;

//Legend block types:
// 0 - correct/flipped
// 1 - incorrect/flipped

namespace Games.BrainBlocks {
	public class GameGrid : MonoBehaviour {

		/// <summary>
		/// Pool of type 0 blocks. It only grows, and UpdateGrid uses only its first blocks_to_guess
		/// entries.
		/// </summary>
		public ArrayList correct;
		/// <summary>
		/// Pool of type 1 blocks. It only grows, and any entries a smaller level does not need stay
		/// hidden after HideAndDisable.
		/// </summary>
		public ArrayList incorrect;
		
		/// <summary>
		/// Cell coordinates chosen by GenerateBoardLogic as Vector2 values. getCorrect searches
		/// this list.
		/// </summary>
		ArrayList correct_solution;
		BrainBlocksLevel cLevel; 
		//Current level object

		int total_guessed = 0;
		//number of blocks gueeesed correctly

		GameObject animatedCube;
		//Reference to animated gameobject

		bool level_completed = false;
		//true when the grid level has been completed

		string text_win_loose;
		//temp variable

		public GameManager myGM; //Reference to Game manager. Available only after initialization


		//Rotation varialble

		public bool isRotating;
		//Is grid currently in rotation? True/false

		private int speed_rotation = 180;
		//rotation speed. Used in rotation animation

		public int rotationType;
		//Type of rotation, left of right. Puz=ssible values: ROTATE_LEFT, ROTATE_RIGHT

		private const int ROTATE_LEFT = 3;
		//Constat for left rotation

		private const int ROTATE_RIGHT = 4;
		//Constat for right rotation
		
		private float rotation_target;
		//What degress are to be must be achived in animation phase. (In/Out)

		private float rotation_value;
		//Value from cLevel.rotation_steps. Possible [-90, 90]

		private int c_rotation;
		//Current rotation

		public GameObject gridHolder;
		//Reference to GridHolder object

		public GameObject gridBG;
		//Reference to background image for grid

		private void Start () {
		}

		/// <summary>
		/// While rotating, turns gridHolder by speed_rotation * deltaTime each frame, which is 3
		/// degrees at 60 fps. On reaching the target it snaps to the exact angle. Because
		/// NextRotation has already advanced c_rotation, Length &gt; c_rotation means more steps
		/// remain.
		/// </summary>
		void Update() {
			if (isRotating && !paused)
			{
				fps_counter++;
				Vector3 current_angle = gridHolder.transform.localEulerAngles;
				switch(rotationType)
				{
				case ROTATE_LEFT:
					gridHolder.transform.Rotate(Vector3.forward, speed_rotation * Time.deltaTime);
					// current_angle was read before this frame's Rotate, so the test sees last
					// frame's angle. For example, starting at 0 with a step of 90 gives a target
					// of 90.
					if (current_angle.z >= rotation_target)
					{
						current_angle.z = rotation_target;
						gridHolder.transform.localEulerAngles = current_angle;
						isRotating = false;
						if (cLevel.rotation_steps.Length > c_rotation)
						{
							//Next rotation
							NextRotation();						
						}
					}
					break;
				case ROTATE_RIGHT:
					gridHolder.transform.Rotate(Vector3.back, speed_rotation * Time.deltaTime);
					float right_z = current_angle.z;
					// Euler z wraps into [0,360), so a value far above the target is unwrapped.
					// For example, with a target of -90, a reading of 357 becomes -3.
					if (right_z > rotation_target + 180)
					{
						right_z -= 360;
					}
					// The rotation stops within 5 degrees of the target and then snaps to it. With
					// a target of -90, it stops once right_z falls to -85.
					if (right_z  - 5 <= rotation_target)
					{
						current_angle.z = rotation_target;
						gridHolder.transform.localEulerAngles = current_angle;
						isRotating = false;		
						if (cLevel.rotation_steps.Length > c_rotation)
						{
							//Next rotation
							NextRotation();						
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Read by Update and by the wait loops in EnableGrids.
		/// </summary>
		public bool paused;

		public void Pause ()
		{
			paused = true;
		}

		public void Resume ()
		{
			paused = false;
		}

		/// <summary>
		/// Halts the rotation and zeroes the holder angle. c_rotation is left unchanged.
		/// </summary>
		public void Reset ()
		{
			isRotating = false;
			gridHolder.transform.localEulerAngles = Vector3.zero;
		}

		public int fps_counter;

		public void UpdateGrid(BrainBlocksLevel level, GameObject CubeCorrect, GameObject CubeIncorrect, int num_grid, int total_grids)
		{
			Reset ();

			//Background memory pic
			if (gridBG == null)
			{
				gridBG = GameObject.CreatePrimitive(PrimitiveType.Quad);
				gridBG.transform.parent = gridHolder.transform;
				gridBG.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Brain-Blocks/Textures/grid_bg");
				gridBG.GetComponent<Renderer>().material.shader = Shader.Find ("Unlit/Transparent");
				gridBG.GetComponent<Renderer>().material.color = Color.white;

			}

			cLevel = level;

			if (correct == null)
				correct = new ArrayList();

			if (incorrect == null)
				incorrect = new ArrayList();


			// For example, a level needing 4 correct blocks with 3 already pooled clones 1 more.
			if (correct.Count < cLevel.blocks_to_guess){
				BlockFactoryCorrect(cLevel.blocks_to_guess - correct.Count, CubeCorrect);
			}		

			// For example, a 4x4 grid with 5 cells to guess needs 11 incorrect blocks.
			int incorrect_needed = (cLevel.width * cLevel.height) - cLevel.blocks_to_guess;
			if (incorrect_needed > incorrect.Count){
				BlockFactoryIncorrect(incorrect_needed - incorrect.Count, CubeIncorrect);
			}

			total_guessed = 0;
		
			// Hides every pooled block, so blocks left over from a larger earlier level stay
			// hidden. This needs gridBG, which is created above.
			HideAndDisable();

			// Must follow the assignment of cLevel. Exactly blocks_to_guess distinct cells come
			// out, so c_correct never runs past the correct pool.
			GenerateBoardLogic(cLevel.blocks_to_guess);

			int c_correct = 0;
			int c_incorrect = 0;



			// Blocks are 0.7 wide with 0.15 gaps between them. For example, a height of 4 gives
			// 0.7*4 + 0.15*3 = 3.25.
			float y_axis = 0.7f * cLevel.height + 0.15f * (cLevel.height-1);
			//Used to calcualate all elements over Y axis (with spacings)

			float x_axis = 0.7f * cLevel.width + 0.15f * (cLevel.width-1);
			//Used to calcualate all elements on X axis (with spacings)

			float my_pos = (x_axis + 1.5f) * num_grid;
			float my_pos_total = (x_axis + 1.5f) * total_grids;

		
			// Places grids side by side in slots x_axis + 1.5 wide. With x_axis 3.25 and 2 grids,
			// grid 0 sits at -2.425 and grid 1 at 2.325.
			gridHolder.transform.localPosition = new Vector3 (my_pos - my_pos_total/2 + x_axis/2 + 0.7f, -0.75f, 0);
			gridBG.gameObject.SetActive (true);

			// Leaves a margin of 0.2 on each side of the blocks.
			gridBG.transform.localScale = new Vector3 (x_axis + 0.4f, y_axis + 0.4f, 1);

			ArrayList correct_to_flip = new ArrayList();

			// Cells are visited column by column, and each one takes the next unused block from
			// the matching pool.
			for(int x = 0; x < cLevel.width; x++)	{
				for(int y = 0; y < cLevel.height; y++) {									
					bool is_correct = getCorrect(x, y);

					GameBlock br_block;

					if (is_correct){
						br_block = correct[c_correct] as GameBlock;
						c_correct++; 
					}
					else{
						br_block = incorrect[c_incorrect] as GameBlock;
						c_incorrect++;
					}									

					// Centres the blocks on the holder. With a width of 4, column 0 lands at
					// -1.275 and column 3 at 1.275.
					float new_x = x * 0.7f + x * 0.15f - (x_axis) / 2 + 0.7f/2;
					float new_y = y * 0.7f + y * 0.15f - (y_axis) / 2 + 0.7f/2;

					br_block.transform.localPosition = new Vector3(new_x, new_y, 0);
					br_block.transform.localEulerAngles = Vector3.zero;			
						
					br_block.can_click = false; //Not clickable
					br_block.grid_x = x; //Remember position in place
					br_block.grid_y = y;			
					br_block.SetActive(true);
					br_block.rotations = level.rotation_steps;
					br_block.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
					br_block.myGrid = this;

					br_block.ResetShadow();


					// Correct blocks start face-up and are collected so EnableGrids can flip them
					// back.
					if (is_correct){
						br_block.Flip();
						correct_to_flip.Add (br_block);
					}
				}
			}
			
			// Started by name so that Terminate can stop it with StopCoroutine("EnableGrids").
			StartCoroutine ("EnableGrids", correct_to_flip);  
		}

		public void StartRotations ()
		{
			c_rotation = 0;
		
			NextRotation();
		}

		/// <summary>
		/// A positive step turns left, while a zero or negative step turns right. The target is the
		/// truncated current z plus the step. Requires rotation_steps to be non-null and c_rotation
		/// to be in range.
		/// </summary>
		void NextRotation ()
		{
			rotation_value = cLevel.rotation_steps[c_rotation];
			if (rotation_value > 0)
			{
				rotationType = ROTATE_LEFT;
			}
			else 
			{
				rotationType = ROTATE_RIGHT;
			}
			rotation_target = (int)gridHolder.transform.localEulerAngles.z + rotation_value;
			isRotating = true;
		
			c_rotation++;
		}

		public IEnumerator EnableGrids (ArrayList correct_blocks) {

			myGM.SoundRotate ();
			// The timer on the MainCamera's GameBaseMenu stays frozen through the memorize and
			// rotation phases and is unfrozen at the end.
			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<GameBaseMenu> ().FreezeTimer ();
			while (paused)
			{
				yield return new WaitForSeconds (0.25f);
			}
			yield return new WaitForSeconds (0.5f);	//Time to watch full grid

			while (paused)
			{
				yield return new WaitForSeconds (0.25f);
			}
			// The total viewing time is the difficulty value, for example 1.75 * 1.35 = 2.3625 s
			// at difficulty 0. It is split so that a pause check falls in between.
			yield return new WaitForSeconds (GetWaitSecondsForDifficulty() - 0.5f);	//Time to watch full grid
			while (paused)
			{
				yield return new WaitForSeconds (0.25f);
			}
			ArrayList all_blocks = GetAllBlocks();

			myGM.SoundRotate ();
			foreach (GameBlock block in correct_blocks)
			{
				block.FlipBack ();			
			}
			yield return new WaitForSeconds(0.5f);
			//Enable all grids for click except deactivated


			float seconds = 0;

			//Calculate seconds
			//180 degrees in 1 second
			if (cLevel.rotation_steps != null)
			{
				// Estimates the rotation time at 180 degrees per second. For example, steps {90,
				// -180} give 0.5 + 1 = 1.5 s before clicks are enabled.
				for (int i =0; i < cLevel.rotation_steps.Length; i++)
				{
					int rotation = cLevel.rotation_steps[i];				
					seconds += Mathf.Abs (rotation)/180f;
				}
			}
			if (seconds > 0)
			{
				StartRotations();
			}
			while (paused)
			{
				yield return new WaitForSeconds (0.25f);
			}
			yield return new WaitForSeconds(seconds);
			// Only active blocks become clickable, so idle pool entries stay inert.
			foreach (GameBlock block in all_blocks)
			{
				if (block.gameObject.activeSelf)
				{
					block.can_click = true;
				}
			}

			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<GameBaseMenu> ().UnFreezeTimer ();

		}

		/// <summary>
		/// tileType 0 counts as a hit, and reaching blocks_to_guess hits completes the grid. Any
		/// other type fails the grid at once through myGM.GridFail.
		/// </summary>
		public void OpenTile (int tileType) {
			myGM.SoundRotate ();
			if (tileType == 0)
			{
				myGM.SoundSuccess ();
				total_guessed ++;
				myGM.AddScore ();
				if (total_guessed == cLevel.blocks_to_guess){
					myGM.GridComplete ();
				}
			}
			else 
			{
				myGM.GridFail ();
			}
		}

		/// <summary>
		/// After a failure, locks the active blocks and turns face-up any correct block not yet
		/// flipped, which reveals the answer.
		/// </summary>
		public void DisableGridAndShowAllCorrect ()
	    {
			ArrayList all_blocks = GetAllBlocks ();
			myGM.SoundNegative ();
			foreach (GameBlock block in all_blocks) {
				if (block.gameObject.activeSelf)
				{
					block.can_click = false;
					if (!block.flipped && block.blockType == 0)
					{
						block.Flip ();
					}
				}
			}
		}

		public void DisableGrid ()
		{
			ArrayList all_blocks = GetAllBlocks ();
			foreach (GameBlock block in all_blocks) {
				if (block.gameObject.activeSelf)
				{
					block.can_click = false;
				}
			}
		}

		/// <summary>
		/// Stops the reveal coroutine and any rotation. Block flip states are left as they are.
		/// </summary>
		public void Terminate () {
			StopCoroutine ("EnableGrids");
			Reset ();
		}

		//Lost grid and correct grids needs to be flipped back
		public void FlipBackAllFlipped () {

			ArrayList all_blocks = GetAllBlocks();

			myGM.SoundRotate ();
			foreach (GameBlock block in all_blocks) {
				if (block.gameObject.activeSelf && block.flipped)
				{
					block.FlipBack ();
				}
			}
		}

		//This method must totally hide everything in grid
		public void HideAndDisable () {
			// Deactivates and resets every pooled block, used or not. Calls gridBG, so gridBG must
			// already exist.
			ArrayList all_blocks = GetAllBlocks();
			foreach (GameBlock block in all_blocks)
			{
				block.SetActive(false);
				block.Reset();
			}

			gridBG.gameObject.SetActive (false);
		}

		//DON'T DELETE
		private void PrintSolution(){
					foreach(Vector2 solve in correct_solution){
							Debug.Log (solve.x + " " + solve.y);
					}
		}

		//DON'T DELETE
		private void PrintGrid(){
			ArrayList all_blocks = GetAllBlocks();
			foreach (GameBlock block in all_blocks)
			{
				if (block.gameObject.activeSelf)
				{
					Debug.Log (block.grid_x + "x" + block.grid_y + " =?" + block.blockType + " " + block.flipped);
				}
			}

		}

		/// <summary>
		/// Returns a new list, incorrect blocks first, so callers can iterate over it without
		/// touching the pools.
		/// </summary>
		private ArrayList GetAllBlocks () {
			ArrayList all_blocks = new ArrayList ();
			all_blocks.AddRange (incorrect);
			all_blocks.AddRange (correct);
			return all_blocks;
		}

		/// <summary>
		/// Rejection sampling: draws random cells until enough distinct ones are found.
		/// tiles_to_guess must not exceed width * height, or the loop never ends.
		/// </summary>
		private void GenerateBoardLogic(int tiles_to_guess){
			correct_solution = new ArrayList();

			while(correct_solution.Count < tiles_to_guess){
				int rand_x = Random.Range(0, cLevel.width);
				int rand_y = Random.Range(0, cLevel.height);
				if (getCorrect (rand_x, rand_y) == false) {	
						correct_solution.Add(new Vector2(rand_x, rand_y));
				}
			}
		}
	

		/// <summary>
		/// Linear search, so each call costs time proportional to the number of chosen cells.
		/// </summary>
		private bool getCorrect(int x, int y) {
				foreach(Vector2 solve in correct_solution){
						if (solve.x == x && solve.y == y){
							return true;
						}


				}
				return false;
		}

		/// <summary>
		/// Each clone gets a new GameBlock of type 0, parented under this component, and is added
		/// to the pool.
		/// </summary>
		private void BlockFactoryCorrect (int to_create, GameObject CubeCorrect) {
			for (int i = 0; i < to_create; i++)
			{
				GameObject go = Instantiate(CubeCorrect);

				GameBlock block_script = go.AddComponent<GameBlock>();
				block_script.blockType = 0;
				block_script.myGrid = this;
				block_script.transform.parent = this.transform;
				correct.Add(block_script);
			}
		}
	
		/// <summary>
		/// Same as BlockFactoryCorrect, but creates type 1 blocks for the incorrect pool.
		/// </summary>
		private void BlockFactoryIncorrect (int to_create, GameObject CubeIncorrect) {
			for (int i = 0; i < to_create; i++)
			{
				GameObject go = Instantiate(CubeIncorrect);
				GameBlock block_script = go.AddComponent<GameBlock>();
				block_script.blockType = 1;
				block_script.myGrid = this;
				block_script.transform.parent = this.transform;
				incorrect.Add(block_script);
			}
		}

		/// <summary>
		/// Difficulties 0, 1 and 2 give 2.3625, 2.16 and 2.025 seconds of viewing time. Any other
		/// difficulty returns 0.
		/// </summary>
		private float GetWaitSecondsForDifficulty()
		{

			float smoothener = 1.35f;
			switch (cLevel.difficulty)
			{
			case 0:
				return 1.75f * smoothener;
			case 1:
				return 1.6f * smoothener;
			case 2:
				return 1.5f * smoothener;
			}
			return 0;
		}
		
	}
}
