/*
 * Builds and drives the on-screen 9x9 Sudoku board. BuildCubes lays out 81 cell quads,
 * BuildButtons stacks one number button per button material to the left, and UpdateGrid repaints
 * every cell from the level's 9x9 state. SelectQuad records the chosen cell in lastSelected. Keys
 * 1–9 or ClickButtonNumber then write that number into the level and, once the level reports
 * completion, broadcast a score to the main camera. BuildCubes must run before UpdateGrid or the
 * show/hide methods, and gridBG only exists after the first UpdateGrid call.
 */
using UnityEngine;
using System.Collections.Generic;
using MSGame;
using Games.Sudoku;

namespace Games.Sudoku {

	public class GameGrid : MonoBehaviour {
		GameBlock lastOpen;
		bool level_completed;
		string text_win_loose;
		public GameManager myGM;
		Material num_one;
		int scored;

		/// <summary>
		/// Indexed by cell value: as GameManager fills it, index 0 is the empty material and 1–9
		/// are the digit materials, so materials[v] paints value v.
		/// </summary>
		public List<Material> materials;
		public List<Material> button_materials;
		/// <summary>
		/// Also indexed by cell value, including 0, because UpdateGrid reads types[key] even for
		/// empty cells.
		/// </summary>
		public List<NumType> types;
		public List<GridHelper> helpers;

		public GameObject Quad;
		public Material Empty;
		public Material Selected;

		/// <summary>
		/// Indexed grid[y][x], where y is the row counted from the top; it is replaced wholesale by
		/// BuildCubes.
		/// </summary>
		public List<List<GameBlock>> grid;
		public List<GameBlock> buttons;

		public SudokuLevels level;

		/// <summary>
		/// The cell that number input writes into; it stays set after a number is entered, so later
		/// keys overwrite the same cell.
		/// </summary>
		public GameBlock lastSelected;

		public GameObject gridBG;

		#region Gameplay Event handling
		void Start() {
		}
		
		void Update()
		{
			// Pause and Resume toggle this flag, so no keyboard entry reaches the level while
			// paused.
			if (paused) return;
			if (Input.GetKeyUp(KeyCode.Alpha1)) 
			{
				// Key indexes are zero-based: Alpha1 sends 0, and ClickButtonNumber adds 1 to get
				// the digit written into the level.
				ClickButtonNumber(0);
			}
			if (Input.GetKeyUp(KeyCode.Alpha2)) 
			{
				ClickButtonNumber(1);
			}
			if (Input.GetKeyUp(KeyCode.Alpha3)) 
			{
				ClickButtonNumber(2);
			}
			if (Input.GetKeyUp(KeyCode.Alpha4)) 
			{
				ClickButtonNumber(3);
			}
			if (Input.GetKeyUp(KeyCode.Alpha5)) 
			{
				ClickButtonNumber(4);
			}
			if (Input.GetKeyUp(KeyCode.Alpha6)) 
			{
				ClickButtonNumber(5);
			}
			if (Input.GetKeyUp(KeyCode.Alpha7)) 
			{
				ClickButtonNumber(6);
			}
			if (Input.GetKeyUp(KeyCode.Alpha8)) 
			{
				ClickButtonNumber(7);
			}
			if (Input.GetKeyUp(KeyCode.Alpha9)) 
			{
				ClickButtonNumber(8);
			}
		}
		#endregion

		/// <summary>
		/// Makes the cells and buttons visible, then copies the level state cell by cell. A state
		/// value of 5 gives materials[5], types[5] and key 5, while 0 gives the Empty material and
		/// types[0].
		/// </summary>
		public void UpdateGrid()
		{
			// The background quad is created on the first call only and reused afterwards;
			// BuildHelpers and HideAndDisable depend on it existing.
			if(gridBG == null){
				gridBG = GameObject.CreatePrimitive(PrimitiveType.Quad);
				gridBG.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Sudoku/Textures/grid_bg");
				gridBG.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
				gridBG.GetComponent<Renderer>().material.color = Color.white;
				gridBG.transform.localPosition = new Vector3(0.1f, -0.35f, 0f);
				gridBG.name = "GridBG";
			}
			ShowBlocks();
			ShowButtons();
			float width = 8.2f;
			float height = 8.2f;
			// The 8.2 scale is applied on every call; BuildHelpers sets its own 7.85 scale.
			gridBG.transform.localScale = new Vector3(width, height, 0f);
			gridBG.SetActive(true);

			List<List<int>> state = level.GetState();
			Material m;
			// Assumes grid was built by BuildCubes and that the state has 9 rows of at least 9
			// values; anything smaller throws an index error.
			for(int y=0; y<9; y++) {
				List<GameBlock> hold = grid[y];
				List<int> block = state[y];
				for(int x=0; x<9; x++)
				{
					GameBlock g = hold[x];
					int key = block[x];
					if(key>0)  {
						m = materials[key];
					}
					else {
						m = Empty;
					}
					
					// The key indexes types directly, so every state value must lie within
					// 0..types.Count-1.
					NumType currType = types[key];
					g.UpdateType(m, currType, key);
				}
			}
		}
		
		
		
		#region Background and grid init

		#endregion
		
		public bool paused;
		public void Resume()
		{
			paused=false;
		}
		public void Pause()
		{
			paused=true;
		}
		
		#region Gameplay ClickHandling
		
		#region Pair Check Functions
		
		/// <summary>
		/// StartCoroutine with a string looks up a coroutine method of that name on this component
		/// and passes the block as its argument.
		/// </summary>
		public void StartPairCheck(GameBlock block){
			StartCoroutine("OpenTile", block);
		}		
		
		#endregion
		public void DisableGrid() {
			
		}
		
		public void Terminate() {
			HideAndDisable();
		}
		
		/// <summary>
		/// Requires gridBG, so UpdateGrid must have run at least once before this is called.
		/// </summary>
		public void HideAndDisable() {
			HideBlocks();
			HideButtons();
			gridBG.SetActive(false);
		}
		
		void PrintSolution() {
		}
		
		
		
		/// <summary>
		/// Logs the level state one row per line, with each value preceded by a space.
		/// </summary>
		private void PrintGrid() {
			List<List<int>> r = level.GetState();
			string line_result = string.Empty;
			foreach(List<int> l in r) {
				line_result = string.Empty;
				foreach(int i in l){
					line_result += " " + i;
				}
				Debug.Log(line_result);
			}
		}
		
		
		/// <summary>
		/// Each cell is 0.75 wide on a 0.85 step, with an extra 0.1 gap after every group of three.
		/// For x=4: 3.4 - 3.775 + 0.375 + 0.1 gives 0.1. For y=4: -3.4 + 3.775 + 0.375 - 1 - 0.1
		/// gives -0.35. So the centre cell sits exactly at the background's (0.1, -0.35).
		/// </summary>
		public void BuildCubes() {
			
			grid = new List<List<GameBlock>>();
			
			float board_width = 7.55f;
			float board_height = 7.55f;
			
			for(int y=0; y<9; y++)
			{
				List<GameBlock> line = new List<GameBlock>();
				grid.Add(line);
				float quadrant_offset_x = 0;
				float quadrant_offset_y = ((int)(y/3)) * .1f;
				for(int x=0; x<9; x++)
				{
					GameObject quad = (GameObject)Instantiate(Quad);
					Destroy(quad.GetComponent<Collider>()); //Remove "MeshCollider"
					quad.AddComponent<BoxCollider>(); //Add BoxCollider
					GameBlock quad_behavior = quad.AddComponent<GameBlock>();
					quad_behavior.transform.localScale = new Vector3(.75f, .75f, 0f);
					// Cells are parented to this grid object; buttons from BuildButtons are not.
					quad_behavior.transform.parent = this.transform;
					line.Add(quad_behavior);
					
					quadrant_offset_x = ((int)(x/3)) * .1f;
					
					float board_offset_x = x * .85f - (float)board_width / 2.0f + .375f + quadrant_offset_x;
					float board_offset_y = -(.75f * y + (float)y * .1f) + (float)board_height / 2.0f + .375f - 1f - quadrant_offset_y;
					
					quad_behavior.grid_x = x;
					quad_behavior.grid_y = y;
					// z of -0.1 separates the cells from the background quad, which sits at z 0.
					quad.transform.localPosition = new Vector3(board_offset_x, board_offset_y, -.1f);
					quad_behavior.myGrid = this;
				}
			}
		}
		
		/// <summary>
		/// Replaces the button list with one button per entry in button_materials. Every button
		/// shares x = -3.825 + 0.375 - 2 = -5.45, and button i sits at y = 3.2 - 0.85*i.
		/// </summary>
		public void BuildButtons() {
			
			buttons = new List<GameBlock>();
			
			float board_width = 7.65f;
			float board_height = 7.65f;
			
			for(int i=0; i<button_materials.Count; i++)
			{
				GameObject quad = (GameObject)Instantiate(Quad);
				GameBlock quad_behavior = quad.AddComponent<GameBlock>();
				quad_behavior.transform.localScale = new Vector3(.75f, .75f, 0f);
				
				buttons.Add(quad_behavior);
				// Each button's value is its zero-based index, matching the block_number that
				// ClickButtonNumber expects.
				quad_behavior.UpdateType(button_materials[i], NumType.NUM_BUTTON, i);
				
				float board_offset_x = -(float)board_width / 2.0f + .375f - 2f;
				float board_offset_y = -(.75f * i + (float)i * .1f) + (float)board_height / 2.0f + .375f - 1f;
				
				quad.transform.localPosition = new Vector3(board_offset_x, board_offset_y, 0f);
				
				quad_behavior.myGrid = this;
				quad_behavior.ResetShadow();
				quad_behavior.name = "button_"+i;
			}
		}
		
		/// <summary>
		/// Creates 27 helpers, three per loop pass: one row strip, one column strip and one 3x3
		/// quadrant. Quadrant i uses column i%3 and row i/3. For i=0 it lands at x = -2.45 - 0.1 =
		/// -2.55 and y = 3.775 - 0.7 = 3.075.
		/// </summary>
		public void BuildHelpers() {
			
			helpers = new List<GridHelper>();
			
			float board_width = 7.55f;
			float board_height = 7.55f;
			float x_quadrant_width = 2.45f;
			
			for(int i=0; i<9; i++)
			{
				//	Hilight horizontal, vertical and quadrant
				
				float y_d = -(.75f * i + (float)i * .1f) - ((int)(i/3)) * .1f + board_width / 2.0f + .375f;
				
				// The factory disables only the GridHelper component, so the quad itself stays
				// visible until HideHelpers deactivates its GameObject.
				GridHelper helper = GridHelperFactory();
				helper.Build(board_width, .75f, 0f, y_d, GridHelperType.GRID_ROW);
				helpers.Add(helper);
				// Only pos_y is set here, so pos_x keeps its default 0; lookups for a row helper
				// must pass pos_x 0.
				helper.pos_y = i;
				helper.name = "row_helper";
				
				GridHelper vertical_helper = GridHelperFactory();
				// The column's x reuses the row's y formula, negated and shifted by 1; its y is
				// fixed at 1.
				vertical_helper.Build(.75f, board_height, -y_d + 1, 1, GridHelperType.GRID_COLUMN);
				helpers.Add(vertical_helper);
				// Only pos_x is set, so column helpers keep pos_y 0 for matching.
				vertical_helper.pos_x = i;
				vertical_helper.name = "column_helper";
				
				float x_quadrant = x_quadrant_width * (i % 3) + .1f * (i % 3) - x_quadrant_width - .1f;
				
				float y_quadrant = board_height / 2.0f - x_quadrant_width * Mathf.FloorToInt(i / 3) - Mathf.FloorToInt(i / 3) * .1f - .7f;
				
				GridHelper quadrant_helper = GridHelperFactory();
				
				quadrant_helper.Build(x_quadrant_width, x_quadrant_width, x_quadrant, y_quadrant, GridHelperType.GRID_QUADRANT);
				
				quadrant_helper.pos_x = i % 3;
				quadrant_helper.pos_y = Mathf.FloorToInt(i / 3);
				quadrant_helper.name = "quadrant_helper";
				
				helpers.Add(quadrant_helper);
			}
			// Requires gridBG, which only UpdateGrid creates.
			gridBG.transform.localScale = new Vector3(board_width +0.3f, board_height +0.3f,1f);
			gridBG.gameObject.SetActive(true);
		}
		
		public void HideHelpers(){
			foreach(GridHelper h in helpers)
			{
				h.gameObject.SetActive(false);
			}
		}
		
		public void HideBlocks(){
			foreach(List<GameBlock> line in grid)
			{
				foreach(GameBlock b in line)
				{
					b.SetActive(false);
				}
			}
		}
		
		public void ShowBlocks(){
			foreach(List<GameBlock> line in grid)
			{
				foreach(GameBlock b in line)
				{
					b.SetActive(true);
				}
			}
		}
		
		public void HideButtons(){
			foreach(GameBlock b in buttons)
			{
				b.SetActive(false);
			}
		}
		
		public void ShowButtons(){
			foreach(GameBlock b in buttons)
			{
				b.SetActive(true);
			}
		}
		
		/// <summary>
		/// A helper matches only when x, y and type all agree, so every helper of that exact kind
		/// and position is deactivated.
		/// </summary>
		public void HideHelpersForPosition(int pos_x, int pos_y, GridHelperType t) {
			foreach(GridHelper g in helpers)
			{
				if(g.pos_x == pos_x && g.pos_y == pos_y && g.type == t)
				{
					g.gameObject.SetActive(false);
				}
			}
			
		}
		#endregion
		
		#region Select Quad Logic
		/// <summary>
		/// The previous cell reverts to Empty only if it still shows Selected, meaning no number
		/// was entered. The new cell gets the Selected look only if it is empty, so filled cells
		/// keep their number material.
		/// </summary>
		public void SelectQuad(GameBlock quad) {
			if(lastSelected &&lastSelected.GetComponent<Renderer>().sharedMaterial==Selected ) {
				lastSelected.GetComponent<Renderer>().material=Empty;
				lastSelected.ResetShadow();
			}
			if(quad.GetComponent<Renderer>().sharedMaterial==Empty){
				quad.GetComponent<Renderer>().material=Selected;
			}
			lastSelected = quad;
			lastSelected.WhiteShadow();
		}
		
		/// <summary>
		/// Disabling the collider keeps physics raycasts from hitting the highlight, so it does not
		/// block cells underneath.
		/// </summary>
		private void ShowHelperForPosition(int pos_x, int pos_y, GridHelperType t) {
			foreach(GridHelper g in helpers)
			{
				if(g.pos_x == pos_x && g.pos_y == pos_y && g.type == t)
				{
					g.gameObject.SetActive(true);
					g.GetComponent<Collider>().enabled = false;
				}
			}
		}
		#endregion
		
		
		#region Buttons for phones clicked number
		/// <summary>
		/// block_number is zero-based and the level receives block_number + 1. Nothing happens when
		/// no cell has been selected.
		/// </summary>
		public void ClickButtonNumber(int block_number) {
			
			if(lastSelected)
			{
				// The cell shows the button's material, not the digit material from materials.
				lastSelected.GetComponent<Renderer>().material = button_materials[block_number];
				int x = lastSelected.grid_x;
				int y = lastSelected.grid_y;
				int number_entry = block_number + 1;
				bool isFinished = level.ChangeState(x, y, number_entry);
				if(isFinished) { //<-- the ChangeState Method knows when the Sudoku Board is Finished
					// Difficulty is read from the GameManager on the MainCamera-tagged object, not
					// from myGM. With difficulty 0, diff is 1, so each redundant change costs
					// 100/20 = 5 points and 20 such changes reach 0. With difficulty 1, each costs
					// 2.5.
					int diff = 1 + GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameManager>().difficulty;
					float score = 100 - level.redundantChanges*(100f/(20f*diff));
					if(score<0){score=0;}
					
					// The score is floored to an int, and DontRequireReceiver keeps the broadcast
					// from logging an error when no LevelComplete handler exists.
					GameObject.FindGameObjectWithTag("MainCamera").BroadcastMessage("LevelComplete", Mathf.FloorToInt(score), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Builds a helper from the Quad prefab with a transparent diffuse shader; callers set its
		/// size, position and type through Build.
		/// </summary>
		GridHelper GridHelperFactory() {
			GameObject h_gridCube = (GameObject)Instantiate(Quad);
			GridHelper h_helper = h_gridCube.AddComponent<GridHelper>();
			
			h_gridCube.GetComponent<Renderer>().material.color = new Color(0f, 96f, 27f, .25f);
			
			h_gridCube.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
			
			h_helper.enabled = false;
			
			return h_helper;
		}
		
		GameBlock GenerateBlock(Material m, NumType t) {
			return null;
		}
	}
}
