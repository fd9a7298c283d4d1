using UnityEngine;
using Games.PuzzleSlider;

namespace Games.PuzzleSlider {
	public class PuzzleTile : MonoBehaviour
	{

		/// <summary>
		/// Shared by all tiles, so only one tile can slide at a time across the board.
		/// </summary>
		public static bool movingTile = false;//Used to check if a tile is moving (used to help with bad performance)
		
		public Vector2 puzzleDimension = new Vector2(1, 1);	//	Size of board
		public Transform emptyTile;		//	Reference to the empty (invisible) tile that we move regular tiles to 

		public AudioClip clip,clip2;	//Sound to be played when successfully moving a tile
		
		private float xTemp,zTemp;	//	Used to store old positions
		public int indexX,indexY;
		private Vector2 initialPosition;		//	This will be used to compare the tiles instial position to it's current position to see if it's in the correct position
		private bool isMoving;					//	Toggle to check if this tile is moving
		public bool correct;					//	True when the tile is in its correct position
		public static int moves;					//	Number of moves made by the player
		private float t;						//	Helper to Lerp the movement of the tile to move smoothly
		private Vector3 startPos, endPos;		//	Helper to Lerp the movement of the tile to move smoothly

		public void Init() {
			initialPosition = new Vector2(transform.position.x, transform.position.z);
			// Each tile shows one cell of the picture; e.g. on a 4x4 board the cell is 0.25 by
			// 0.25 of the texture.
			Vector2 size = new Vector2(1.0f/puzzleDimension.x, 1.0f/puzzleDimension.y);
			// The Y offset counts from the top of the texture, so indexY 0 is the top row; the
			// offset is the bottom edge of that row's strip.
			Vector2 index = new Vector2(indexX*size.x, 1.0f - (size.y * (indexY + 1)));

			GetComponent<Renderer>().material.SetTextureScale("_MainTex", size);
			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", index);
			// moves is static, so every tile's Init sets it back to zero for the whole board.
			moves = 0;
		}



		private void	OnMouseUp() {
			// This looks up the GameController on every click and needs exactly one object with
			// that tag holding a GameManager.
			if (GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().internalState == GameManager.GameStates.complete) return;
			if (enabled) {
				//If we have an empty tile adjacent to the current tile, we can move it.
				if (Vector3.Distance(emptyTile.position, transform.position) == 1) {
					if (MenuScreen.sndManager) {
						MenuScreen.sndManager.PlayOneShotSound(clip,true);
					}
					else {
						GetComponent<AudioSource>().PlayOneShot(clip);
					}
					// The click sound plays even when another tile is already moving, but then no
					// move starts and no move is counted.
					if (!movingTile) {
					
					isMoving = true;//Set helper to true
					movingTile = true;//Set general game movement to true to be able to stop all other movement for performance
					xTemp = transform.position.x;//Save current position for helping to switch places
					zTemp = transform.position.z;
					startPos = new Vector3(transform.position.x, 0, transform.position.z);
					endPos = new Vector3(emptyTile.position.x, 0, emptyTile.position.z);

					moves++;
				}
			}
			}
			
	
		}
		
		//When the tile is moving, we need to lerp movement, when done, we need to switch places with the empty tile
		//Also we need to see if the tile is in the correct position
		private void	Update() {
			//If moving, we lerp movement between points over time
			if (isMoving) {
				if(transform.position.x != endPos.x || transform.position.z != endPos.z)
				{
					// At 3.5 per second a slide takes about 0.29 seconds. Lerp clamps t at 1, so
					// the tile lands exactly on endPos and the exact float check on the line above
					// can end the move.
					t += Time.deltaTime * 3.5f;
					transform.position = new Vector3(Mathf.Lerp(startPos.x, endPos.x, t), 0, Mathf.Lerp(startPos.z, endPos.z, t));
				}
				else if (isMoving) {//When we reach the end position, we update the old/new positions for the tiles like so
					if (MenuScreen.sndManager) {
						MenuScreen.sndManager.PlayOneShotSound(clip2,true);
					}
					else {
						GetComponent<AudioSource>().PlayOneShot(clip2);
					}
					isMoving = false;
					movingTile = false;
					t = 0;
					// The empty tile takes the old spot only after the slide ends, so the
					// adjacency check cannot pick it up while the tile is still moving.
					emptyTile.position = new Vector3(xTemp, 0, zTemp);
				}
			}
			
			//See if the current position is the same as when initing the tile (which will mean that the tile is in the correct position)
			if ((initialPosition.x == transform.position.x) && (initialPosition.y == transform.position.z)) {
				correct = true;
			}
			else {
				correct = false;
			}
		}
	}
}
