/*
 * Drives one flippable tile of a grid. Clicks, or grid calls to Flip and FlipBack, set isRotating
 * and a direction, and Update then spins the block about its up axis each frame until it snaps to
 * 0 or 180 degrees. The shadow is hidden while the block turns and shown again afterwards: dark
 * normally, or translucent white for a face-up blockType 0. A click reports blockType to the grid
 * through OpenTile and blocks further clicks until can_click is set again.
 */
using UnityEngine;

namespace Games.BrainBlocks
{
	public class GameBlock : MonoBehaviour {

		public int blockType;

		public GameGrid myGrid;

		public bool flipped;

		public bool can_click;

		private bool isRotating = false;

		private const int ROTATE_FORWARD = 1;

		private const int ROTATE_BACKWARD = 2;

		private int rotationType;

		private const int SPEED_FORWARD = 400;

		private const int SPEED_BACK = 400;

		public int grid_x;

		public int grid_y;

		public int[] rotations;

		public int c_rotation;

		public int rotation_value;

		public float rotation_target;

		public Vector3 gridCenter;

		public GameObject shadow;

	
		// Use this for initialization
		void Start () {
		}

		/// <summary>
		/// The shadow sits 0.05 below the block and is parented to the grid, so it does not spin
		/// along with the block.
		/// </summary>
		public void ResetShadow(){
			if(shadow){
				shadow.transform.position = new Vector3(this.transform.position.x, this.transform.position.y-0.05f, 0);
				shadow.GetComponent<Renderer>().material.color = new Color(50/255f,50/255f,50/255f,1);
				if(myGrid){
					shadow.transform.parent = myGrid.transform;
				}
				shadow.gameObject.SetActive(true);
			}
		}

		private void WhiteShadow(){
			if(shadow){
				shadow.transform.position = new Vector3(this.transform.position.x, this.transform.position.y-0.05f, -0.1f);
				shadow.GetComponent<Renderer>().material.color = new Color(1,1,1,0.3f);
				if(myGrid){
					shadow.transform.parent = myGrid.transform;
				}
				shadow.gameObject.SetActive(true);
			}
		}

		
		// Update is called once per frame
		void Update () {
			if(isRotating){
				switch (rotationType) {
				case ROTATE_BACKWARD:
					transform.Rotate(Vector3.up, SPEED_BACK * Time.deltaTime);
					// localRotation.y is a quaternion component, not an angle. Past a full turn
					// from 180 it drops below zero, so the block stops face down at 0.
					if (transform.localRotation.y < 0) {
						isRotating = false;
						transform.localEulerAngles = new Vector3(0, 0, 0);
						ResetShadow();
					}
					break;
				case ROTATE_FORWARD:
					transform.Rotate(Vector3.up, SPEED_FORWARD * Time.deltaTime);
					// The quaternion y reaches 0.99 near 164 degrees (sin 82° ≈ 0.99), so the
					// remaining few degrees are snapped to 180.
					if ((transform.localRotation.y )>= 0.99) {
						isRotating = false;
						transform.localEulerAngles = new Vector3(0, 180, 0);
						if(blockType == 0){
							WhiteShadow();
						}else{
							ResetShadow();
						}

					}
					break;	
				}
			}
		}

		void OnMouseDown(){
			if (can_click && !myGrid.paused) {
								if (!isRotating) {
										isRotating = true;
					// rotationType starts at 0, so the first click turns the block forward and
					// later clicks alternate direction.
					if(rotationType == (int)ROTATE_FORWARD){
										rotationType = ROTATE_BACKWARD;
									}else{
										rotationType = ROTATE_FORWARD;
									}


					if(myGrid){
					
						myGrid.OpenTile(blockType);
					}
					

										flipped = true;

										can_click = false;
								}
						}
		}

		public void StartShowAnimation(float seconds){

			StartCoroutine("ShowAnimation", seconds);
		}

		public void ShowAnimation(float seconds){
			isRotating = true;
			rotationType = ROTATE_FORWARD;

		}

		public void Flip(){
			if(shadow){
				shadow.gameObject.SetActive(false);
			}
			isRotating = true;
			rotationType = ROTATE_FORWARD;
			flipped = true;
		}

		public void FlipBack(){
			if(shadow){
				shadow.gameObject.SetActive(false);
			}
			isRotating = true;
			rotationType = ROTATE_BACKWARD;
			flipped = false;
		}

		public void Reset(){

			StopCoroutine("ShowAnimation");

			this.isRotating = false;

			flipped = false;

			transform.localEulerAngles = new Vector3(0,0,0);

			if(shadow){
				shadow.gameObject.SetActive(false);
			}


		}

		/// <summary>
		/// The shadow is toggled too, because ResetShadow may parent it to the grid rather than to
		/// this block.
		/// </summary>
		public void SetActive(bool b)
		{
			gameObject.SetActive (b);


			if(shadow != null){
				shadow.gameObject.SetActive (b);
			}

		}

	}

}
