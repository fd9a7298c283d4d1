/*
 * Mirrors an MSGrid map with a pool of quad GameBlocks and turns block pointer events into a drawn
 * line. StartWalk begins or resumes a path, PathWalk extends or trims it, and StopWalk closes it,
 * scores the level and reports a win. Each step is written into the map model with SetPosition and
 * drawn with stretched line quads, corner quads and one head quad. UpdateGrid must run before any
 * of this, because it sets the map, the tile size, the renderer list and the head that the other
 * methods use. Line and corner quads are found again only by GameObject names built from the
 * path's color and shape.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

namespace Games.RalraNex {
	public class GameGrid : MonoBehaviour {
		/// <summary>
		/// The map model that every position lookup and change goes through; it is assigned only in
		/// UpdateGrid.
		/// </summary>
		private MSGrid cLevel;
		/// <summary>
		/// Block pool that BlockFactory grows and nothing shrinks. UpdateGrid fills its first
		/// width*height entries row by row, so a cell's block sits at index x + width*y.
		/// </summary>
		private List<GameBlock> quads;
		private bool level_completed;
		private string text_win_loose;

		public GameManager myGM;
		public GameObject gridHolder;
		public GameObject gridBackground;
		public GameObject gridBackgroundLight;
		/// <summary>
		/// Set true by StartWalk when a press lands on a source or resumes a path, and set false by
		/// StopWalk. PathWalk ignores pointer moves while it is false.
		/// </summary>
		private bool walking;
		/// <summary>
		/// Blocks of the line in the order they were walked. Entry 0 is the source the line started
		/// from.
		/// </summary>
		public List<GameBlock> path;
		/// <summary>
		/// Color and shape of the line being drawn. They decide which renderers and corners
		/// RedrawPath reuses, and the names given to new ones.
		/// </summary>
		private PositionColor path_color;
		private PositionShape path_shape;
		/// <summary>
		/// Stretched line quads, one per straight run, each named color_shape_path so that
		/// RemovePath and GetCurrentPathRenderers can find them.
		/// </summary>
		private List<GameObject> path_renderers;
		/// <summary>
		/// Corner quads named Round_corner_color_shape, made by CreateTurn and destroyed by
		/// RemoveTurns.
		/// </summary>
		private List<GameObject> path_turns;
		/// <summary>
		/// Running total of fills erased by RemoveAllFillsWithColorAndShape while paths are broken.
		/// StopWalk halves it and uses it for the win percentage.
		/// </summary>
		private int blocks_failed;
		/// <summary>
		/// Number of times a press broke an existing line. It lowers the score passed to
		/// LevelComplete.
		/// </summary>
		private int fails = 0;
		private float tile_size;
		public GameObject path_head;
		public bool paused;

		/// <summary>
		/// Building the background in Awake means it exists before UpdateGrid first sizes
		/// and activates it.
		/// </summary>
		public GameGrid() :base() {
			// These lists are built here so they exist before Awake or UpdateGrid touch them.
			// path_renderers is created later, in UpdateGrid.
			quads = new List<GameBlock >();
			path_turns = new List<GameObject>();	
		}

		/// <summary>
		/// Builds the background quad with the grid texture and a transparent unlit shader.
		/// UpdateGrid later scales it to 8 by 8 and activates it.
		/// </summary>
		private void Awake() {
			gridBackground = GameObject.CreatePrimitive(PrimitiveType.Quad);
			gridBackground.name = "GridBackground";
			gridBackground.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("RalraNex/Textures/grid_bg");
			gridBackground.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");

			gridBackground.GetComponent<Renderer> ().material.color = Color.white;

		}

        /// <summary>
        /// Resets the failure counters and picks a tile size so the map's width fits 8 units. It
        /// then places, resets and activates one pooled block per cell, clears every drawn line and
        /// hides the head.
        /// </summary>
        public void UpdateGrid(MSGrid grid_map) {
			blocks_failed = 0;
			fails = 0;
			float width = 8f;
			float height = 8f;

			tile_size = Constants.GetTileSizeByWidth (width, grid_map.Map_width);
			// The 0.36 margin is taken off the 8-unit board before centering. The blocks are then
			// laid out from the top-left inside what remains.
			float offset_width = width - 0.36f;
			float offset_height = height - 0.36f;

			gridBackground.gameObject.SetActive(true);
			gridBackground.transform.localScale = new Vector3(width, height);

			gridBackground.transform.position = new Vector3(0, 0, 0.2f);
			gridBackground.name = "grid_background";

			int map_size = grid_map.Map_width * grid_map.Map_height;
			// The pool only grows. A smaller map reuses the first entries and leaves the rest
			// untouched here.
			if (map_size > quads.Count) {
				this.BlockFactory(map_size - quads.Count);
			}

			int count = 0;
			for (int y = 0; y < grid_map.Map_height; y++) {
				for (int x = 0; x < grid_map.Map_width; x++) {
					// count runs row by row, so the block for (x, y) ends up at index x +
					// Map_width * y. PathWalk indexes quads on exactly that layout.
					GameBlock block = quads [count ++];
					MapPosition position = grid_map.GetPosition (x, y);

					// Each tile advances by its size plus a 0.05 gap. For example, with tile_size
					// 1 the cell x = 2 lands at 2 * 1.05 - 3.82 + 0.5 = 0.78.
					float pos_x = x * (0.05f + tile_size) - offset_width / 2f + tile_size / 2f;
					// y is negated so that row 0 is drawn at the top and higher rows go downward.
					float pos_y = -y * (0.05f + tile_size) + offset_height / 2f - tile_size / 2f;

					block.grid_x = x;
					block.grid_y = y;
					block.transform.localPosition = new Vector3 (pos_x, pos_y, 0);
					block.gameObject.SetActive (true);
					block.transform.localScale = new Vector2 (tile_size, tile_size);

					bool isSource = position.Type == PositionType.ColorSource;
					// Every reused block gets its source state set again, so sources from an
					// earlier map do not linger.
					if (isSource) { block.SetColorSource (true, position.Color, position.Shape); } else { block.SetColorSource(false, PositionColor.None, PositionShape.None);}
					block.myGrid = this;

					block.SetColorBackground (PositionColor.None);
				}
			}

			this.cLevel = grid_map;

			// A fresh renderer list is made before RemoveAllPaths runs. That call then destroys
			// the corner quads and clears the block backgrounds.
			this.path_renderers = new List<GameObject> ();
			RemoveAllPaths ();

			// The head is created only once, and its collider is turned off so it does not catch
			// pointer hits meant for the blocks beneath it.
			if (this.path_head == null) {
				this.path_head = GameObject.CreatePrimitive (PrimitiveType.Quad);
				this.path_head.GetComponent<MeshCollider> ().enabled = false;

			}

			// Slightly larger than a tile so it covers the 0.05 gap, like the line quads do.
			this.path_head.transform.localScale = new Vector3 (tile_size + 0.05f, tile_size + 0.05f);

			this.path_head.SetActive (false);
		}
		public void Resume()
		{
			this.paused = false;

		}
		public void Pause()
		{
			this.paused = true;

		}

		/// <summary>
		/// Changes only the visuals of the pooled blocks whose coordinates match, including
		/// inactive ones. The map model is left as it is.
		/// </summary>
		public void BlankGridElement(int posx, int posy) {
      foreach (GameBlock block in this.quads) {
        if (block.grid_x == posx && block.grid_y == posy) {
		      block.UpdateVisuals(PositionColor.None, PositionType.Blank);    
        }
			}
		}

		/// <summary>
		/// Handles a press on a block. If a line is already held, it either breaks lines, resumes
		/// at the tip, or cuts back to the pressed fill. If no line is held, it erases that block's
		/// color. A press on a source then always starts a new line.
		/// </summary>
		public void StartWalk(GameBlock block) {
			this.myGM.SoundSelectLine ();

			MapPosition first_pos = cLevel.GetPosition(block.grid_x, block.grid_y);
			if (this.path != null && this.path.Count > 0) {

				MapPosition bef_pos = this.cLevel.GetPosition(this.path [0].grid_x, this.path [0].grid_y);
				// A press on a source, or on a fill of another color or shape than the held line's
				// start, erases two things. Both the pressed color's drawing and fills and the
				// held line's drawing and fills go, and one fail is counted.
				if (first_pos.Type == PositionType.ColorSource || (first_pos.Type == PositionType.ColorFill && (first_pos.Color != bef_pos.Color || first_pos.Shape != bef_pos.Shape))) {
					this.RemovePath (first_pos.Color, first_pos.Shape);
					this.blocks_failed += this.cLevel.RemoveAllFillsWithColorAndShape (first_pos.Color, first_pos.Shape);

					this.RemovePath (bef_pos.Color, bef_pos.Shape);
					this.cLevel.ClearGridPath (this.path);
					this.path.Clear ();
					this.blocks_failed += this.cLevel.RemoveAllFillsWithColorAndShape (bef_pos.Color, bef_pos.Shape);
					this.fails ++;
				} else if (first_pos.Type == PositionType.ColorFill && first_pos.PosX == this.path [this.path.Count - 1].grid_x && first_pos.PosY == this.path [this.path.Count - 1].grid_y)
				{
					walking = true;
				}
				else if (first_pos.Type == PositionType.ColorFill)
				{
					// A fill of the held line's own color and shape: everything after the pressed
					// block is blanked in the model and cut off. For example, with 5 blocks and a
					// press at index 2, entries 3 and 4 go, since RemoveRange(3, 5 - 1 - 2) is
					// called. The search starts at 1, so index 0 is never the cut point.
					int start_clear = 0;
					for (int i = 1; i < this.path.Count; i++) {
						MapPosition local = this.cLevel.GetPosition (this.path [i].grid_x, this.path [i].grid_y);

						if (local.PosX == first_pos.PosX && local.PosY == first_pos.PosY) { start_clear = i; }
						else if (start_clear > 0) {
							this.cLevel.SetPosition(local.PosX, local.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
						}
					}

					if (start_clear > 0) {
						this.path.RemoveRange (start_clear + 1, this.path.Count - 1 - start_clear);
						this.RedrawPath ();
					}


					walking = true;

				}
			} else if (first_pos.Type == PositionType.ColorFill || first_pos.Type == PositionType.ColorSource) {
				// With no held line, pressing a drawn fill or source erases all of that color and
				// shape. A fail is counted only if some fills were actually removed.
				this.RemovePath (first_pos.Color, first_pos.Shape, 0);
				int failed = this.cLevel.RemoveAllFillsWithColorAndShape (first_pos.Color, first_pos.Shape);
				this.blocks_failed += failed;
				if (failed > 0) {
					fails ++;
				}
			}

			// Runs after the clearing above, so a press on a source always replaces any held line
			// with a new one that starts at that source.
			if (first_pos.Type == PositionType.ColorSource) {
				walking = true;
				this.path = new List<GameBlock>();
				this.path.Add (block);
				this.path_color = first_pos.Color;
				this.path_shape = first_pos.Shape;
				block.color_fill_path = new ColorShapePair (this.path_color, this.path_shape);
			}
		}

		/// <summary>
		/// Called for each block the pointer moves over during a drag. It trims the line back, adds
		/// one neighbour, or fills a straight gap. It then shows the head only while the line is
		/// still open.
		/// </summary>
		public void PathWalk(GameBlock block) {
			if (walking) {
				MapPosition this_position = this.cLevel.GetPosition (block.grid_x, block.grid_y);
				GameBlock last_block = this.path [this.path.Count - 1];
				MapPosition last_position = this.cLevel.GetPosition (last_block.grid_x, last_block.grid_y);

				// Moving back onto a block of the line's own color and shape cuts the line after
				// that block. Source cells in the cut part keep their model entry. If the block is
				// not in the line, i ends at Count and nothing is cut.
				if (this_position.Type != PositionType.Blank && this_position.Color == this.path_color && this_position.Shape == this.path_shape) {
					int i = 0;
					for (i = 0; i < this.path.Count; i++) {
              if(this.path[i] == block) {
                break;
              }
					}

					if (i < this.path.Count - 1) {
						for (int j = i + 1; j < this.path.Count; j++) {
							MapPosition to_remove = this.cLevel.GetPosition (this.path [j].grid_x, this.path [j].grid_y);
							if (to_remove.Type != PositionType.ColorSource) {
								this.cLevel.SetPosition (to_remove.PosX, to_remove.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);	
							}
						}

						this.path.RemoveRange (i + 1, this.path.Count - i - 1);
						this.RedrawPath ();
						return;
					}
				}

				// Growth is allowed only onto blank cells or onto a source of the same color and
				// shape, which closes the line.
				if (this_position.Type == PositionType.Blank || (this_position.Type == PositionType.ColorSource && this_position.Color == this.path_color && this_position.Shape == this.path_shape))
				{
					// A line longer than one block that already ends on its matching source is
					// closed and takes no more blocks.
					if (last_position.Type == PositionType.ColorSource && last_position.Color == this.path_color && last_position.Shape == this.path_shape && this.path.Count > 1) { return; }

					int diff_x = Mathf.Abs (this_position.PosX - last_block.grid_x);
					int diff_y = Mathf.Abs (this_position.PosY - last_block.grid_y);

					// Exactly one step in x or y: the block is added, marked with the line's pair
					// and written into the model as a fill, or as a source if it is one.
					if (diff_x + diff_y == 1) {
						this.path.Add (block);
						block.color_fill_path = new ColorShapePair (this.path_color, this.path_shape);
						PositionType type = PositionType.ColorFill;
						if (this_position.Type == PositionType.ColorSource) {
							type = PositionType.ColorSource;
						}
						this.cLevel.SetPosition (this_position.PosX, this_position.PosY, type, this.path_color, this.path_shape);

						this.RedrawPath ();
					}


					//VERTICAL
					if (diff_x == 0 && diff_y > 1) {
						// A jump along a column is filled one cell at a time, stopping at the
						// first cell that is not blank. For example, from y = 1 to y = 4 the step
						// is +1 and y = 2, 3, 4 are tried.
						for (int k = 1; k <= diff_y; ++k) {
							MapPosition inbetween_position = this.cLevel.GetPosition (last_block.grid_x, last_block.grid_y + ((this_position.PosY - last_block.grid_y) / diff_y) * k);
							if (inbetween_position.Type == PositionType.Blank) {
								// Index x + Map_width * y matches the row-by-row layout that
								// UpdateGrid gives the pool.
								GameBlock inbetween_block = this.quads [inbetween_position.PosX + this.cLevel.Map_width * inbetween_position.PosY];
								this.path.Add (inbetween_block);
								inbetween_block.color_fill_path = new ColorShapePair (this.path_color, this.path_shape);

								PositionType type = PositionType.ColorFill;
								if (inbetween_position.Type == PositionType.ColorSource) {
									type = PositionType.ColorSource;
								}
								this.cLevel.SetPosition (inbetween_position.PosX, inbetween_position.PosY, type, this.path_color, this.path_shape);
								this.RedrawPath ();
							} else {
								break;
							}
						}
					}

					//HORIZONTAL
					if (diff_y == 0 && diff_x > 1) {
						// The same gap filling as the column case, but along the row.
						for (int k = 1; k <= diff_x; ++k) {
							MapPosition inbetween_position = this.cLevel.GetPosition (last_block.grid_x + ((this_position.PosX - last_block.grid_x) / diff_x) * k, last_block.grid_y);
							if (inbetween_position.Type == PositionType.Blank) {
								GameBlock inbetween_block = this.quads [inbetween_position.PosX + this.cLevel.Map_width * inbetween_position.PosY];
								this.path.Add (inbetween_block);
								inbetween_block.color_fill_path = new ColorShapePair (this.path_color, this.path_shape);

								PositionType type = PositionType.ColorFill;
								if (inbetween_position.Type == PositionType.ColorSource) {
									type = PositionType.ColorSource;
								}
								this.cLevel.SetPosition (inbetween_position.PosX, inbetween_position.PosY, type, this.path_color, this.path_shape);
								this.RedrawPath ();
							} else {
								break;
							}
						}
					}
				}

				last_block = this.path [this.path.Count - 1];
				last_position = this.cLevel.GetPosition (last_block.grid_x, last_block.grid_y);
				// The head shows while the line has more than one block and its tip is not the
				// matching source.
				if (this.path.Count > 1 && (last_position.Type != PositionType.ColorSource || last_position.Color != this.path_color || last_position.Shape != this.path_shape)) {
          this.path_head.SetActive(true);
				} else {
          this.path_head.SetActive(false);
        }
			}
		}

		/// <summary>
		/// True if any in-bounds neighbour above, below, left or right has the same color. Shape
		/// and type are not compared.
		/// </summary>
		bool HasAdjacentPoint(MapPosition pos)
		{
			if (pos.PosX > 0)
				if (this.cLevel.GetPosition (pos.PosX - 1, pos.PosY).Color == pos.Color)
					return true;
			if (pos.PosY > 0)
				if (this.cLevel.GetPosition (pos.PosX, pos.PosY - 1).Color == pos.Color)
					return true;
			if (pos.PosX < this.cLevel.Map_width - 1)
				if (this.cLevel.GetPosition (pos.PosX + 1, pos.PosY).Color == pos.Color)
					return true;
			if (pos.PosY < this.cLevel.Map_height - 1)
				if (this.cLevel.GetPosition (pos.PosX, pos.PosY + 1).Color == pos.Color)
					return true;
			
			return false;
		}

		/// <summary>
		/// Checks only that both endpoints touch a cell of their own color. It does not follow a
		/// connected route between them.
		/// </summary>
		public bool PathBetweenPoints(MapPosition firstPos, MapPosition lastPos)
		{
			bool first = HasAdjacentPoint (firstPos);
			bool last = HasAdjacentPoint (lastPos);

			if (first && last)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Never completes in the level editor state. For each color value from 2 to 11 that has
		/// sources, entries 0 and 1 are taken as the pair to check. The level is then complete only
		/// if the map also has no blanks.
		/// </summary>
		public bool LevelComplete()
		{
			// dont complete leveleditor
			if (GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<GameManager> ().gameState == GS.LevelEditor)
				return false;

			List<MapPosition> pos = new List<MapPosition> ();
			for (int i = 2; i < 12; i++) {
				pos = this.cLevel.GetColorSourceByColor ((PositionColor)i);

				if (pos != null && pos.Count > 0)
				{
					if (!PathBetweenPoints (pos [0], pos [1]))
						return false;
				}
			}

			if (this.cLevel.HasBlanks () == false)
				return true;

			return false;
		}

		/// <summary>
		/// Ends a drag. A line shorter than two blocks is erased from the screen and the model. A
		/// line that ends on a different source cell of its own color and shape is finished, and
		/// may complete the level.
		/// </summary>
		public void StopWalk(GameBlock block) {
			this.walking = false;
			if (this.path == null || this.path.Count < 2) {
				this.RemovePath(this.path_color, this.path_shape, 0);
				if (this.path != null) {
					this.cLevel.ClearGridPath(this.path);
					this.path.Clear(); 
				}

        this.path_head.SetActive(false);
				return;
			}


			GameBlock start_path = this.path [0];
			GameBlock end_path = this.path [this.path.Count - 1];

			MapPosition start_position = this.cLevel.GetPosition(start_path.grid_x, start_path.grid_y);
			MapPosition end_position = this.cLevel.GetPosition(end_path.grid_x, end_path.grid_y);

			// The start and end are compared as MapPosition references, so a line that comes back
			// to its own start does not count as finished.
			if (end_position != start_position && end_position.Type == PositionType.ColorSource && end_position.Color == this.path_color && end_position.Shape == this.path_shape) {
				this.myGM.SoundLineComplete();
				

				if (LevelComplete()) {
					int size_of_bg = this.cLevel.Map_width * this.cLevel.Map_height;

					// Scoring example for a 6 by 6 map: with 2 fails the score is 100 - 2 * (100 /
					// 6) = 100 - 2 * 16 = 68. With 18 failed blocks, halving gives 9, and 9 / 36 =
					// 0.25 gives a 75% message rated OKAY.
					this.blocks_failed = this.blocks_failed / 2;

					float percentage_of_success_calc = (float)this.blocks_failed/(float)size_of_bg;

					int calc_percentage = 100 - this.fails*(100/(int)Mathf.Sqrt(size_of_bg));

					Debug.Log ("Calling level finished.");
					GameObject.FindGameObjectWithTag ("MainCamera").BroadcastMessage ("LevelComplete", calc_percentage, SendMessageOptions.DontRequireReceiver);
					GameManager.message = "Win total percetage " + ((1.0f - percentage_of_success_calc) * 100) + "% " + GetLevelStatus((1.0f - percentage_of_success_calc));

					// Hides the grid before the finished line's backgrounds are colored below, so
					// on a win those blocks are already inactive.
					this.HideAndDisable();
				}

				foreach (GameBlock b in this.path) {
					b.SetColorBackground (this.path_color);
          		}

				// The split is computed here only for the log count. Drawing already happened in
				// RedrawPath.
				List<List<GameBlock>> curve_blocks = QuadLineRenderer.SplitToStraigthLines (this.path);

				Debug.Log ("Paths to decorate :" + curve_blocks.Count);

				// Clearing the line makes the next press start fresh, and the check below then
				// hides the head.
				this.path = null; this.path_color = PositionColor.None; this.path_shape = PositionShape.None;
			}

			if (this.path == null || this.path.Count == 0)
				this.path_head.SetActive(false);

		}

		/// <summary>
		/// Thresholds apply to a 0 to 1 ratio. Exactly 1 is PERFECT, above 0.8 is GOOD, above 0.6
		/// is OKAY, and anything else is COMPLETE, so exactly 0.8 gives OKAY.
		/// </summary>
		public string GetLevelStatus(float percent)
		{
			if (percent == 1.0f)
				return  "PERFECT";
			if (percent > 0.8f)
				return "GOOD";
			else if (percent > 0.6)
				return "OKAY";

			Debug.Log("LevelComplete!");
			return "COMPLETE";

		}


		/// <summary>
		/// Redraws the held line. It splits the line into straight runs, matches the count of this
		/// color's line quads to the run count, and rebuilds all of this color's corners. Each run
		/// is then placed and stretched, and the head is set on the last block.
		/// </summary>
		public void RedrawPath() {
			List<List<GameBlock>> curve_blocks = QuadLineRenderer.SplitToStraigthLines (this.path);

			List<GameObject> current_path_renderers = this.GetCurrentPathRenderers ();
			// A positive difference creates quads and a negative one destroys the surplus. The
			// list is fetched again so that indexes line up with the runs.
			this.AddRemovePathRenderers (curve_blocks.Count - current_path_renderers.Count);
			current_path_renderers = this.GetCurrentPathRenderers ();

			this.RemoveTurns(this.path_color, this.path_shape);

			for (int i = 0; i < curve_blocks.Count; ++i) {
        List<GameBlock> curve_path = curve_blocks [i];
				GameObject render = current_path_renderers [i];


				GameBlock start_path = curve_path [0];
				GameBlock end_path = curve_path [curve_path.Count - 1];

				bool horizontal = start_path.grid_y == end_path.grid_y;
				float scale = 0;
				// Adds half a tile for each run end that is a source, so the line reaches into the
				// source cell.
				float correction = (start_path.IsColorSource() ?  tile_size / 2 : 0) + (end_path.IsColorSource()? tile_size / 2 : 0);
				int diff_x = Mathf.Abs(start_path.grid_x - end_path.grid_x);
				int diff_y = Mathf.Abs(start_path.grid_y - end_path.grid_y);

				// Every run but the last gets a corner at its end block. The corner is oriented
				// from the run's start and the next run's last block.
				if (curve_blocks.Count > 1 && i != curve_blocks.Count - 1) {
					List<GameBlock> next_path = curve_blocks[i + 1];
					GameBlock curve_end = next_path [next_path.Count - 1];
					this.CreateTurn (end_path, start_path, curve_end);	
        }

				if (horizontal && diff_x > 0) {

					Vector3 middlePoint = FindMiddlePointHorizontal (start_path.transform.localPosition, end_path.transform.localPosition);

					// With tile_size 1, a run from x = 1 to x = 4 with no source ends is 2 * 1.05
					// = 2.1 long, plus 0.0125 of overlap.
					scale = (diff_x - 1) * (tile_size + 0.05f) + correction;
					float cor = 0;
              // Each source end shifts the run's center a quarter tile toward that source, keeping
              // the extra half tile on the source side. Two source ends cancel out.
              if (start_path.IsColorSource() && IsLeft(start_path, end_path)) {
                      cor -= (tile_size / 4);
              }

              if (start_path.IsColorSource() && !IsLeft(start_path, end_path)) {
                      cor += (tile_size / 4);
              }

              if (end_path.IsColorSource() && IsLeft(end_path, start_path)) {
                      cor -= (tile_size / 4);
              }

              if (end_path.IsColorSource() && !IsLeft(end_path, start_path)) {
                      cor += (tile_size / 4);
              }



					if (scale > 0)
						scale += 0.0125f;

          render.transform.localScale = new Vector3 (scale, tile_size + 0.05f);
					render.transform.localPosition = new Vector3 (middlePoint.x + cor, middlePoint.y, -0.15f);

					render.GetComponent<Renderer> ().material.mainTexture = this.GetTextureForPath (false, true);
				}

				if (!horizontal && diff_y > 0) {

          Vector3 middlePoint = FindMiddlePointVertical (start_path.transform.localPosition, end_path.transform.localPosition);

          scale = (diff_y - 1) * (tile_size + 0.05f) + correction;
          			float cor = 0;
          			// Smaller grid_y is higher on screen, so a source above the run moves the
          			// center up.
          			if (start_path.IsColorSource() && IsTop(start_path, end_path)) {
                      cor += (tile_size / 4);
              }

                  if (start_path.IsColorSource() && !IsTop(start_path, end_path)) {
                      cor -= (tile_size / 4);
                  }

                  if (end_path.IsColorSource() && IsTop(end_path, start_path)) {
                      cor += (tile_size / 4);
                  }

                  if (end_path.IsColorSource() && !IsTop(end_path, start_path)) {
                      cor -= (tile_size / 4);
                  }

                  if (scale > 0)
                        scale += 0.0125f;

                        render.transform.localScale = new Vector3 (tile_size + 0.05f, scale);
                        render.transform.localPosition = new Vector3 (middlePoint.x, middlePoint.y + cor, -0.15f);

                        render.GetComponent<Renderer> ().material.mainTexture = this.GetTextureForPath (true, false);
        }

        // The head sits on the last block, slightly in front, and faces the direction of the last
        // run.
        if (i == curve_blocks.Count - 1) {
          this.ApplyHead(start_path, end_path);
          this.path_head.SetActive(true);
          this.path_head.transform.localPosition = end_path.transform.localPosition + new Vector3(0, 0, -0.15f);
        }
      }
		}

		private bool IsLeft(GameBlock block_one, GameBlock block_two) {
			if (block_one.grid_x < block_two.grid_x)
				return true;
			return false;
		}

		/// <summary>
		/// A smaller grid_y means the block is higher on screen, because UpdateGrid negates y.
		/// </summary>
		private bool IsTop(GameBlock block_one, GameBlock block_two) {
			if (block_one.grid_y < block_two.grid_y)
				return true;
			return false;
		}

		/// <summary>
		/// Midpoint of x and y, keeping the first point's depth.
		/// </summary>
		private Vector3 FindMiddlePointHorizontal(Vector3 point_one, Vector3 point_two) {
			float x = (point_one.x + point_two.x) / 2;
			float y = (point_one.y + point_two.y) / 2;
			float z = point_one.z;  
			return new Vector3(x, y, z);
		}

		/// <summary>
		/// Keeps the first point's x, since both ends of a vertical run share it.
		/// </summary>
		private Vector3 FindMiddlePointVertical(Vector3 point_one, Vector3 point_two) {
			return new Vector3(point_one.x, point_one.y / 2 + point_two.y / 2, point_one.z);
		}

		/// <summary>
		/// The head texture is picked by color and by where the run's start lies relative to its
		/// end. For example, a start left of the end loads color_End_Left.
		/// </summary>
		private void ApplyHead(GameBlock start_path, GameBlock end_path)
		{
			string direction = this.CompareBlocks (start_path, end_path);

			this.path_head.GetComponent<Renderer> ().material.mainTexture = Resources.Load<Texture2D>("RalraNex/Materials/" + this.path_color + "_End_" + direction);
			this.path_head.GetComponent<Renderer> ().material.shader = Shader.Find ("Unlit/Transparent");
			this.path_head.GetComponent<Renderer> ().material.SetColor("_Color", Color.white);
		}

		/// <summary>
		/// Names a corner texture from two directions relative to the corner block: where the
		/// incoming run starts, and where the next run ends. The vertical direction always comes
		/// first. Coming from above and leaving to the right gives color_Top_Right_Corner.
		/// </summary>
		private void CreateTurn(GameBlock block_for_turn, GameBlock start_curve_path, GameBlock end_curve_path)
		{
			string previous_block = this.CompareBlocks (start_curve_path, block_for_turn);
			string next_block = this.CompareBlocks (end_curve_path, block_for_turn);
			// RemoveTurns finds corners only by this name.
			string name = "Round_corner_" + this.path_color + "_" + this.path_shape;

			string picture = string.Empty;

			if (previous_block == "Top" || previous_block == "Bottom") {
				picture = this.path_color + "_" + previous_block + "_" + next_block + "_Corner";	
			} else {
				picture = this.path_color + "_" + next_block + "_" + previous_block + "_Corner";	
			}
				

			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
			Vector3 scale = block_for_turn.transform.localScale;
			go.transform.localScale = new Vector3 (scale.x + 0.05f , scale.y + 0.05f, scale.z);
			go.name = name;

			Vector3 pos = block_for_turn.transform.localPosition;
			go.transform.localPosition = new Vector3 (pos.x, pos.y, -0.15f);
			this.path_turns.Add (go);

			go.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("RalraNex/Materials/" + picture);
			go.GetComponent<Renderer>().material.shader = Shader.Find ("Unlit/Transparent");

			go.GetComponent<Renderer> ().GetComponent<Collider> ().enabled = false;
      go.GetComponent<Renderer>().material.SetColor("_Color", Color.white);

		}

		/// <summary>
		/// Tells where one lies relative to two on the grid. Blocks not in one row or column give
		/// Undefined, and identical coordinates give Bottom.
		/// </summary>
		private string CompareBlocks(GameBlock one, GameBlock two)
		{
			if (one.grid_x == two.grid_x) {

				if (one.grid_y < two.grid_y) {
					return "Top";
				} else
					return "Bottom";
			} else if (one.grid_y == two.grid_y) {

				if (one.grid_x < two.grid_x) {
					return "Left";
				} else
					return "Right";
			}

			return "Undefined";
		}

		/// <summary>
		/// Only the horizontal flag is read. Horizontal runs use the _line_90 texture and all
		/// others use _line.
		/// </summary>
		private Texture2D GetTextureForPath(bool vertical, bool horizontal) {
			if (!horizontal)
				return Resources.Load<Texture2D>("RalraNex/Materials/" + this.path_color + "_line");
			else {
				return Resources.Load<Texture2D>("RalraNex/Materials/" + this.path_color + "_line_90");
			}
		}

		/// <summary>
		/// Matches are collected first and then removed, because the list cannot change while it is
		/// being enumerated.
		/// </summary>
		public void RemoveTurns(PositionColor color, PositionShape shape) {
			List<GameObject> to_remove = new List<GameObject>();

			foreach (GameObject turn in this.path_turns) {
				if (turn.name == "Round_corner_" + color + "_" + shape) {
					to_remove.Add (turn);
				}
			}

			foreach (GameObject remove in to_remove) {
				this.path_turns.Remove (remove);
				GameObject.Destroy (remove);
			}
		}

		/// <summary>
		/// Creates count quads named for the held line's pair when count is positive. When it is
		/// negative it hands off to RemovePath, which also clears this color's corners and
		/// backgrounds.
		/// </summary>
		public void AddRemovePathRenderers(int count) {
			if (count == 0) 
				return;

			if (count > 0) {
				for (int i = 0; i < count; ++i) {
					GameObject go = GameObject.CreatePrimitive (PrimitiveType.Quad);
					go.name = this.path_color + "_" + this.path_shape + "_path";
					go.transform.localScale = new Vector3 (tile_size, tile_size * 1f, 1);
					go.transform.position = new Vector3 (0, 0, -0.15f);

					go.GetComponent<Renderer> ().material.shader = Shader.Find ("Unlit/Transparent");
          			go.GetComponent<Renderer> ().material.SetColor("_Color", Color.white);
          			go.GetComponent<Renderer> ().GetComponent<Collider> ().enabled = false;

					this.path_renderers.Add (go);
				}
			} else {
				this.RemovePath (this.path_color, this.path_shape, Mathf.Abs(count));
			}
		}

		/// <summary>
		/// Maps each path color to an RGB value. Colors not listed fall back to grey.
		/// </summary>
		private Color getColorByCurrentPath() {

			switch (this.path_color) {
			case PositionColor.Blue:
				return new Color (103f / 255f, 191f / 255f, 244f / 255f);

			case PositionColor.Green:
				return new Color (141f / 255f, 222f / 255f, 54f / 255f);

			case PositionColor.Red:
				return Color.red;

			case PositionColor.Yellow:
				return Color.yellow;

			case PositionColor.Magenta:
				return new Color (245f / 255f, 54f / 255f, 132 / 255f);

			case PositionColor.Black:
				return Color.black;

			case PositionColor.Gray:
				return Color.gray;

			case PositionColor.Cyan:
				return Color.cyan;

			case PositionColor.Orange:
				return new Color (255f / 255f, 150f / 255f, 72f / 255f);

			case PositionColor.Purple:
				return new Color (185f / 255f, 63f / 255f, 199f / 255f);

			case PositionColor.Brown:
				return new Color (130f / 255f, 95f / 255f, 0);

			default:
				return Color.grey;
			}
		}

		/// <summary>
		/// Erases the drawing and model fills for the block's color and shape, then clears both of
		/// its sources.
		/// </summary>
		public void RemovePathAndSources(GameBlock gameBlock) {
			MapPosition pos = cLevel.GetPosition(gameBlock.grid_x, gameBlock.grid_y);

			this.RemovePath (pos.Color, pos.Shape);
			this.cLevel.RemoveAllFillsWithColorAndShape (pos.Color, pos.Shape);

			this.RemoveBothSources (gameBlock);
		}


		/// <summary>
		/// Uses the block's source pair if it is a source, and otherwise its fill pair. Every
		/// pooled block holding that pair as a source is then reset and blanked in the model.
		/// </summary>
		public void RemoveBothSources(GameBlock gameBlock) {
			MapPosition pos = cLevel.GetPosition(gameBlock.grid_x, gameBlock.grid_y);
			this.cLevel.RemoveAllFillsWithColorAndShape (pos.Color, pos.Shape);

			PositionColor color_search = PositionColor.None;
			PositionShape shape_search = PositionShape.None;

			if (gameBlock.IsColorSource ()) {
				color_search = gameBlock.color_shape.color;
				shape_search = gameBlock.color_shape.shape;
			} else {
				color_search = gameBlock.color_fill_path.color;
				shape_search = gameBlock.color_fill_path.shape;
			}

			foreach (GameBlock block in quads) {
        if (block.color_shape == null) {
          continue;
        }

				if (block.color_shape.color == color_search && block.color_shape.shape == shape_search) {
					block.SetColorBackground(PositionColor.None);
          block.RemoveColorSource();

					MapPosition cell = this.cLevel.GetPosition (block.grid_x, block.grid_y);
					cell.SetType (PositionType.Blank, PositionColor.None, PositionShape.None);

					block.color_fill_path = null;
					block.color_shape = null;


				}
			}
		}


		/// <summary>
		/// Looks up the first pooled block at the same coordinates. The result is true unless the
		/// model cell is a fill or source, and also true when no block matches.
		/// </summary>
		public bool IsEmpty(GameBlock gameBlock){
			foreach (GameBlock block in quads) {
				if (block.grid_x == gameBlock.grid_x && block.grid_y == gameBlock.grid_y) {
					MapPosition cell = this.cLevel.GetPosition(block.grid_x, block.grid_y);
					return (cell.Type != PositionType.ColorFill && cell.Type != PositionType.ColorSource);
				}
			}
			return true;
		}

		/// <summary>
		/// Clears this pair's corners and block backgrounds and destroys its line quads. A count of
		/// 0 destroys all of them, and otherwise only the first count in list order. For example,
		/// with 5 matches and count 2, the first two go.
		/// </summary>
		public void RemovePath(PositionColor color, PositionShape shape, int count = 0) {
      this.RemoveTurns(color, shape);

      foreach (GameBlock block in this.quads) {
        if (block.color_fill_path != null && block.color_fill_path.color == color && block.color_fill_path.shape == shape) {
          block.SetColorBackground(PositionColor.None);
        }
      }

			List<GameObject> to_remove = new List<GameObject> ();
			foreach (GameObject go in path_renderers) {
				if (go.name == color + "_" + shape + "_path") {
					to_remove.Add (go);
				}
			}

			int removed = 0;
			foreach (GameObject remove in to_remove) {
				if (count == 0 || removed < count) {
					GameObject.Destroy (remove);
					path_renderers.Remove (remove);
				}
				removed++;
			}
		}

    public void RemoveAllPaths() {
      // path_renderers is created only in UpdateGrid, so it can still be null here.
      if (this.path_renderers != null) {
        foreach(GameObject go in this.path_renderers) {
          GameObject.Destroy(go);
        }

        this.path_renderers.Clear();
      }

      foreach (GameObject renderer in this.path_turns) {
        GameObject.Destroy (renderer);
      }
      this.path_turns.Clear();

      foreach (GameBlock block in this.quads) {
        block.SetColorBackground(PositionColor.None);
      }
    }

    public void RemoveAllColorSources() {
      foreach (GameBlock block in this.quads) {
        block.RemoveColorSource();
      }
    }

		/// <summary>
		/// Returns the held line's quads in list order. RedrawPath pairs them with runs by that
		/// index.
		/// </summary>
		public List<GameObject> GetCurrentPathRenderers() {
			List<GameObject> current_path_renderers = new List<GameObject> ();
			foreach(GameObject go in this.path_renderers) {
				if (go.name == this.path_color + "_" + this.path_shape + "_path")
					current_path_renderers.Add (go);
			}

			return current_path_renderers;
		}

		/// <summary>
		/// Turns off clicking only on blocks that are currently active.
		/// </summary>
		public void DisableGrid() {
			foreach (GameBlock b in this.quads) {
				if (b.gameObject.activeSelf) {
					b.can_click = false; 
				}
			}
		}

		/// <summary>
		/// Stops a coroutine started by that name on this behaviour, then removes all drawing and
		/// sources.
		/// </summary>
		public void Terminate()
		{
			this.StopCoroutine ("EnableGrids");
			this.RemoveAllPaths ();
			this.RemoveAllColorSources ();
		}

		/// <summary>
		/// Deactivates every pooled block and the background, then removes the drawn lines and
		/// sources.
		/// </summary>
		public void HideAndDisable()
		{
			foreach (GameBlock b in this.quads)
				b.gameObject.SetActive (false);

			this.gridBackground.SetActive (false);
			this.RemoveAllPaths ();
			this.RemoveAllColorSources ();
		}

		/// <summary>
		/// A solution is exported only when no blank cells remain. The result goes into
		/// GameManager's static clipBoard.
		/// </summary>
		public void ExportSolutionToClipBoard() {
			
			if (this.cLevel.HasBlanks()){
				GameManager.message = "invalid solution";
				return;
			}
			GameManager.clipBoard = this.cLevel.ExportForServer();
			GameManager.message = "copied to clipboard";
		}

		/// <summary>
		/// At most two sources per color are allowed, with width - 1 colors. On a 6-wide map that
		/// is 10 sources, so 11 is invalid. The export is given the number of pairs, input_count /
		/// 2, rounded down.
		/// </summary>
		public void ExportToClipboard() {
			int colors_max = this.MaxColors();
			int input_count = this.GetColorSourceCount();

			int count = colors_max * 2 - input_count;

			if(count >= 0) {
				string export_level = this.cLevel.Export(input_count/2);
				GameManager.clipBoard = export_level;
				GameManager.message = "copied to clipboard";
			} else {
        		GameManager.message = "invalid level";
			}
		}

		/// <summary>
		/// Adds a source on the pressed block using the first predefined pair that does not yet
		/// have two sources. It returns early only when the source count is exactly at the limit,
		/// and skips placing if either chosen value is zero.
		/// </summary>
		public void RequestColorSourceInput(GameBlock gameBlock) {
			this.myGM.SoundSelectLine ();
			int colors_max = this.MaxColors();
			int input_count = this.GetColorSourceCount();

			int count = colors_max * 2 - input_count;
			Debug.Log (count);
			if (count == 0) {
				return;
			}

			PositionColor color = PositionColor.None;
			PositionShape shape = PositionShape.None;
			foreach (ColorShapePair pair in this.cLevel.predef_sequences) {
				if (!this.HasColorSourceStartAndEnd(pair)) {
					color = pair.color;
					shape = pair.shape;
					break;
				}
			}

			if (color != 0 && shape != 0) {
				gameBlock.SetColorSource (true, color, shape);
				this.cLevel.SetPosition (gameBlock.grid_x, gameBlock.grid_y, PositionType.ColorSource, color, shape);
			}

		}

		/// <summary>
		/// Acts only if the pressed block is in the held line, and then places the new source on
		/// the line's last block rather than on the pressed one.
		/// </summary>
		public void RequestColorSourceInputAtTheEnd(GameBlock gameBlock) {
			if (path == null)
				return;

			bool inPath = false;
			foreach (GameBlock b in path)
				if (b.grid_x == gameBlock.grid_x && b.grid_y == gameBlock.grid_y) {
					inPath = true;
					break;
				}
			if (!inPath)
				return;

				

			int colors_max = this.MaxColors();
			int input_count = this.GetColorSourceCount();

			int count = colors_max * 2 - input_count;
			Debug.Log (count);
			if (count == 0) {
				return;
			}

			PositionColor color = PositionColor.None;
			PositionShape shape = PositionShape.None;
			foreach (ColorShapePair pair in this.cLevel.predef_sequences) {
				if (!this.HasColorSourceStartAndEnd(pair)) {
					color = pair.color;
					shape = pair.shape;
					break;
				}
			}
			if (path == null)
				return;

			if (path.Count == 0)
				return;

			if (color != 0 && shape != 0) {
				GameBlock last_block = path[Mathf.Max(0, path.Count - 1)];
				last_block.SetColorSource (true, color, shape);
				this.cLevel.SetPosition (last_block.grid_x, last_block.grid_y, PositionType.ColorSource, color, shape);
			}
		}

		/// <summary>
		/// True only when exactly two pooled blocks are sources with this pair.
		/// </summary>
		public bool HasColorSourceStartAndEnd(ColorShapePair pair) {
			int count = 0;
			foreach (GameBlock block in this.quads) {
				if (block.IsColorSource() && block.color_shape.color == pair.color && block.color_shape.shape == pair.shape) { count ++; }
			}

			return count == 2;
		}

		/// <summary>
		/// The color limit is the map width minus one.
		/// </summary>
		private int MaxColors() {
			return this.cLevel.Map_width - 1;
		}

		private int GetColorSourceCount() {
			int count = 0;
			foreach (GameBlock b in this.quads) {
				if (b.IsColorSource ())
					count++;
			}

			return count;
		}

		/// <summary>
		/// Blanks only the model cell. The block's visuals are left unchanged.
		/// </summary>
		public void UpdateLevelState (GameBlock quad) {
			this.cLevel.SetPosition (quad.grid_x, quad.grid_y, PositionType.Blank, PositionColor.None, PositionShape.None);
		}

		/// <summary>
		/// Exports using the color limit rather than the number of sources actually placed.
		/// </summary>
		public string Save() {
			return this.cLevel.Export(MaxColors());
		}

		/// <summary>
		/// Removes all drawing and sources, then blanks the whole model.
		/// </summary>
		public void Clear() {
			this.RemoveAllPaths ();
			this.RemoveAllColorSources();
			this.cLevel.SetBlank ();
		}

		private void PrintGrid() {
			foreach (GameBlock q in this.quads) {
				if (q.gameObject.activeSelf) {
					Debug.Log (q.grid_x + "x" + q.grid_y + " =?" + q.blockType + " " + q.flipped);
				}
			}
		}

		/// <summary>
		/// Adds blocks to the end of the pool. Each gets a transparent shader, and its quad
		/// collider is swapped for a BoxCollider. Its GameBlock component starts disabled.
		/// </summary>
		private void BlockFactory(int to_create) {
			for (int i = 0; i < to_create; ++i) {
				GameObject q = GameObject.CreatePrimitive(PrimitiveType.Quad);

				q.GetComponent<Renderer>().material.shader = UnityEngine.Shader.Find("Unlit/Transparent");

				GameObject.Destroy(q.GetComponent<Collider>());
				q.AddComponent<BoxCollider>();

				GameBlock b = q.AddComponent<GameBlock>();
				b.GetComponent<Renderer>().material.color = new Color(255f,255f,255f,1f);
				b.myGrid = this;
				b.enabled = false;


				this.quads.Add(b);
			}
		}
	}
}
