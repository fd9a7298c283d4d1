/*
 * Represents one tile of a Sudoku grid, plus a separate shadow quad kept at z 0 behind it.
 * UpdateType sets the tile's material, kind and number, and that kind decides clickability:
 * clickable tiles get a gray shadow, and the rest get a white glow. A click on a clickable tile
 * goes to its GameGrid unless the grid is paused.
 */
using UnityEngine;

namespace Games.Sudoku {
    public class GameBlock : MonoBehaviour {
        public int blockNumber;
        public GameGrid myGrid;
        public int grid_x;
        public int grid_y;
        public NumType num_type;
        /// <summary>
        /// Set only by UpdateType; true just for NUM_ZERO and NUM_BUTTON tiles.
        /// </summary>
        bool can_click;

        public GameObject shadow;


        public GameBlock() {
        }

        void Awake() {
            if(shadow == null) {
                shadow = GameObject.CreatePrimitive(PrimitiveType.Quad);
                shadow.transform.localScale = new Vector3(0.945f, 0.945f, 0);
                string imageName = "Brain-Pairs/Textures/block_shadow";
                shadow.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(imageName);
                shadow.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
                shadow.GetComponent<Collider>().enabled = false;
                // If myGrid is not yet assigned here, the shadow stays a scene root until
                // ResetShadow or WhiteShadow parents it.
                if(myGrid) {
                    shadow.transform.parent = myGrid.transform;
                }
            }
        }

        public void ResetShadow() {
            if(shadow) {
                var _p = this.transform.position;
                // Copies only x and y from the tile; z 0 keeps the shadow at its own depth
                // whatever the tile's z is.
                shadow.transform.position = new Vector3(_p.x, _p.y, 0f);
                // 50/255 is about 0.2, which gives a dark gray at half opacity.
                shadow.GetComponent<Renderer>().material.color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 0.5f);
                if(myGrid) {
                    shadow.transform.parent = myGrid.transform;
                }
                shadow.gameObject.SetActive(true);
                string imageName = "Brain-Pairs/Textures/block_shadow";
                shadow.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(imageName);
                shadow.name = "shadow_gray_" + grid_x + "_" + grid_y;
            }
        }

        public void WhiteShadow() {
            if(shadow) {
                var _p = this.transform.position;
                shadow.transform.position = new Vector3(_p.x, _p.y, 0f);
                shadow.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.4f);
                if(myGrid) {
                    shadow.transform.parent = myGrid.transform;
                }
                shadow.gameObject.SetActive(true);
                shadow.name = "shadow_white_" + grid_x + "_" + grid_y;
                string imageName = "Brain-Pairs/Textures/block_glow";
                shadow.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(imageName);
                if(grid_x == 0 && grid_y == 0) {
                    shadow.name = "button_shadow_white";
                }
            }
        }

        // Use this for initialization
        void Start() {
        }

        public override string ToString() {
            return string.Format("[GameBlock] " + num_type);
        }

        // Update is called once per frame
        void Update() {
        }

        void OnMouseDown() {
            // myGrid must be assigned for clickable tiles, because it is dereferenced whenever
            // can_click is true; any other NumType falls through the switch and does nothing.
            if(can_click && myGrid.paused == false) {
                switch(num_type) {
                    case NumType.NUM_ZERO:
                    myGrid.SelectQuad(this);
                    break;
                    case NumType.NUM_BUTTON:
                    myGrid.ClickButtonNumber(blockNumber);
                    break;
                }
            }
        }

        public void UpdateType(Material m, NumType t, int number) {
            this.gameObject.GetComponent<Renderer>().material = m;
            num_type = t;
            blockNumber = number;

            // For example, a NUM_BUTTON tile with number 5 becomes clickable, gets the gray
            // shadow, and on a click sends 5 to ClickButtonNumber.
            can_click = (num_type == NumType.NUM_ZERO || num_type == NumType.NUM_BUTTON);
            if(can_click) {
                ResetShadow();
            }
            else {
                WhiteShadow();
            }
        }

        public void SetActive(bool b) {
            this.gameObject.SetActive(b);
            // The shadow is a separate object created in Awake, so it has to be hidden or shown
            // alongside the tile.
            shadow.SetActive(b);
        }
    }
}
