using UnityEngine;
using Common;

namespace Games.RalraNex {
	/// <summary>
	/// One tile of the grid. A press starts a line walk on the grid, moving over a tile extends
	/// it and the release ends it. A source tile carries a picture of its colour and shape; a
	/// tile on a finished line gets a coloured background.
	/// </summary>
	public class GameBlock : MonoBehaviour {

		public int blockType;
		public GameGrid myGrid;
		public bool flipped;
		public bool can_click;

		public int grid_x;
		public int grid_y;

		public ColorShapePair color_shape;
		public ColorShapePair color_fill_path;

		private GameObject colorSource;
		private GameObject bg_color;
		private GameObject mainCamera;

		public bool IsColorSource() {
			return colorSource != null;
		}

		/// <summary>
		/// With source true the tile shows the source picture of the given colour and shape;
		/// with false any picture is removed. color_shape keeps its last value either way.
		/// </summary>
		public void SetColorSource(bool source, PositionColor color, PositionShape shape) {
			if (source) {
				if (colorSource == null) {
					colorSource = GameObject.CreatePrimitive(PrimitiveType.Quad);
					// The picture's collider is off so mouse events reach the tile under it.
					colorSource.GetComponent<Collider>().enabled = false;
				}
				colorSource.name = "Source" + color + "_" + shape;
				colorSource.transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y);
				colorSource.transform.position = new Vector3(transform.position.x, transform.position.y, -.15f);
				colorSource.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("RalraNex/Materials/" + color + "_" + shape);
				colorSource.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
				color_shape = new ColorShapePair(color, shape);
			} else {
				RemoveColorSource();
			}
		}

		public void RemoveColorSource() {
			if (colorSource != null) {
				Destroy(colorSource);
				colorSource = null;
			}
		}

		/// <summary>
		/// None removes the background; any other colour shows that colour's finished-line fill
		/// behind the tile.
		/// </summary>
		public void SetColorBackground(PositionColor c) {
			if (c == PositionColor.None) {
				if (bg_color != null) {
					Destroy(bg_color);
					bg_color = null;
				}
				return;
			}
			if (bg_color == null) {
				bg_color = GameObject.CreatePrimitive(PrimitiveType.Quad);
				bg_color.GetComponent<Collider>().enabled = false;
			}
			bg_color.transform.position = new Vector3(transform.position.x, transform.position.y, 0.1f);
			bg_color.transform.localScale = new Vector3(transform.localScale.x + 0.05f, transform.localScale.y + 0.05f, 1f);
			bg_color.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("RalraNex/Materials/" + c + "_complete");
			bg_color.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
			bg_color.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, .5f);
			bg_color.name = c + "_complete_fill_at" + grid_x + "_" + grid_y;
		}

		/// <summary>
		/// A blank tile loses its fill; other types keep what the grid drew.
		/// </summary>
		public void UpdateVisuals(PositionColor color, PositionType type) {
			if (type == PositionType.Blank) {
				SetColorBackground(PositionColor.None);
			}
		}

		void OnMouseDown() {
			if (myGrid.paused) {
				return;
			}
			if (mainCamera == null) {
				mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
			}
			// In the level editor a press edits the sources instead of only starting a line.
			if (mainCamera.GetComponent<GameManager>().gameState == GS.LevelEditor) {
				if (!myGrid.IsEmpty(this)) {
					myGrid.RemovePathAndSources(this);
					myGrid.UpdateLevelState(this);
					return;
				} else if (IsColorSource()) {
					myGrid.RemoveBothSources(this);
					myGrid.UpdateLevelState(this);
					return;
				} else {
					myGrid.RequestColorSourceInput(this);
				}
			}
			myGrid.StartWalk(this);
		}

		void OnMouseOver() {
			// The grid gets every tile the pointer passes over and decides itself whether a walk
			// is in progress.
			if (!myGrid.paused) {
				myGrid.PathWalk(this);
			}
		}

		void OnMouseUp() {
			if (mainCamera != null && mainCamera.GetComponent<GameManager>().gameState == GS.LevelEditor && myGrid.path != null && myGrid.path.Count > 1) {
				myGrid.RequestColorSourceInputAtTheEnd(this);
			}
			myGrid.StopWalk(this);
		}
	}
}
