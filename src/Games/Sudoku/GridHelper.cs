/*
 * Tags one highlight quad with its type and row, column or quadrant position; Build sizes it and
 * places it at z -0.1.
 */
using UnityEngine;
using Games.Sudoku;

namespace Games.Sudoku {
	public class GridHelper : MonoBehaviour {
		public GridHelperType type;
		public int pos_x;
		public int pos_y;
		void Start() {
	
		}

		void Update () {
		}
		
		public void Build(float width, float height, float p_x, float p_y, GridHelperType t) {
			transform.localScale = new Vector3(width, height,0f);
			transform.localPosition = new Vector3(p_x, p_y, -.1f);
			type = t;
		}
	}
}
