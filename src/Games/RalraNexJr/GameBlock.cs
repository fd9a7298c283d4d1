/*
 * Runs one cell of a puzzle grid: it draws optional overlay quads on itself and passes mouse input
 * on to its owning GameGrid. The source overlay is a textured quad loaded by shape name. The
 * background overlay is a half-transparent quad chosen by color. Both quads are created on first
 * use, reused afterwards, and destroyed when cleared. Mouse down starts a path walk, mouse over
 * extends it and mouse up stops it; in debug builds, while the GameManager is in the LevelEditor
 * state, clicks also remove or request sources. mainCamera is only looked up in an unpaused
 * OnMouseDown, and OnMouseUp reads it, so a mouse down must come before a mouse up.
 */
using UnityEngine;
using System.Collections.Generic;
using Hive.Common;
using UnityEngine.UI;

namespace Games.RalraNexJr
{
    public class GameBlock : MonoBehaviour
    {

        public int blockType;
        public GameGrid myGrid;
        public bool flipped;
        public bool can_click;

        public int grid_x;
        public int grid_y;
        public Vector3 gridCenter;

        public GameObject colorSource;
        public GameObject colorFill;
        public ColorShapePair color_shape;
        public ColorShapePair color_fill_path;

        /// <summary>
        /// Static caches shared by every block; each is filled on the first call to AllowedColors
        /// or AllowedShapes.
        /// </summary>
        private static List<PositionColor> all_allowed_colors = null;
        private static List<PositionShape> all_allowed_shapes = null;

        private GameObject bg_color;
        private GameObject mainCamera;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
        }

        
        /// <summary>
        /// Builds the five-color list once, then returns that same instance on each later call, so
        /// any change made through the returned list is seen by all blocks.
        /// </summary>
        public static List<PositionColor> AllowedColors() {
            if (all_allowed_colors == null) {
                List<PositionColor> all = new List<PositionColor>();
                all.Add(PositionColor.Blue);
                all.Add(PositionColor.Green);
                all.Add(PositionColor.Red);
                all.Add(PositionColor.Orange);
                all.Add(PositionColor.Purple);
                all_allowed_colors = all;
            }
            return all_allowed_colors;
        }

        /// <summary>
        /// Works like AllowedColors: the five shapes are built once and the same list instance is
        /// returned afterwards.
        /// </summary>
        public static List<PositionShape> AllowedShapes() {
            if (all_allowed_shapes == null) {
                List<PositionShape> all = new List<PositionShape>();
                all.Add(PositionShape.monster_barry);
                all.Add(PositionShape.monster_bernard);
                all.Add(PositionShape.monster_brian);
                all.Add(PositionShape.monster_colin_white);
                all.Add(PositionShape.monster_dave);
                all_allowed_shapes = all;
            }
            return all_allowed_shapes;
        }

        /// <summary>
        /// With source true, the quad is created only if missing, and its x/y scale copies the
        /// block's scale only at that moment. A later call renames it, moves it and re-textures it,
        /// but does not rescale it. With source false, any existing quad is removed.
        /// </summary>
        public void SetColorSource(bool source, PositionColor color, PositionShape shape) {
            if (source) {
                if (colorSource == null)
                {
                    colorSource = GameObject.CreatePrimitive(PrimitiveType.Quad);
                    colorSource.transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y);
                }

                colorSource.name = "Source"+ color + "_" + shape;
                // Sets world z to -0.15 whatever the block's own z is, while x and y follow the
                // block.
                colorSource.transform.position = new Vector3(transform.position.x, transform.position.y, -.15f);

                color_shape = new ColorShapePair(color, shape);

                // With its collider off, the overlay quad does not receive mouse events, so clicks
                // on this cell still reach the block's own OnMouse handlers.
                colorSource.GetComponent<Collider>().enabled = false;
                Debug.Log("FIlename=" + shape);
                string prefix = "JR Insight Monsters/";
                // The texture path is the prefix plus the enum name, e.g. monster_dave gives "JR
                // Insight Monsters/monster_dave".
                string file_name = prefix + shape.ToString();
                colorSource.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(file_name);
                colorSource.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
                colorSource.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
            } else {
                if (colorSource != null) {
                    RemoveColorSource();
                }
            }
        }


        /// <summary>
        /// Positions the quad on the block and makes it 0.05 larger in x and y, so a 1 x 1 block
        /// gets a 1.05 x 1.05 quad.
        /// </summary>
        public void SetColorBackground(PositionColor c) {
            if(bg_color == null) {
                bg_color = GameObject.CreatePrimitive(PrimitiveType.Quad);
                bg_color.GetComponent<Collider>().enabled = false;
            }
            bg_color.transform.position = transform.position;
            Vector3 pv=transform.localScale;
            Vector3 new_scale = new Vector3(pv.x+0.05f, pv.y+0.05f, -.16f);
            bg_color.transform.localScale = new_scale;

            // Colors with no case here, such as Yellow, still create and place the quad but leave
            // its default material. None destroys it.
            switch (c) {
                case PositionColor.Blue:
                case PositionColor.Green:
                case PositionColor.Red:
                case PositionColor.Magenta:
                case PositionColor.Purple:
                case PositionColor.Orange:
                        // For example, Red loads "RalraNex/Materials/Red_complete", tinted white
                        // at half alpha.
                        string file_name = "RalraNex/Materials/" +c.ToString() +"_complete";
                        bg_color.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(file_name);
                        bg_color.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
                        bg_color.GetComponent<Renderer>().material.SetColor("_Color", new Color(1f,1f,1f,.5f));
                        // The name carries the grid coordinates, e.g. Blue at (2,3) becomes
                        // "Blue_complete_fill_at2_3".
                        bg_color.name = c.ToString() + "_complete_fill_at" + grid_x + "_" + grid_y;
                    break;
                case PositionColor.None:
                    Destroy(bg_color);
                    bg_color = null;
                    break;
            }
        }

        /// <summary>
        /// Nulls the field right after Destroy. Unity only destroys the object at the end of the
        /// frame, so without this IsColorSource would still report true until then.
        /// </summary>
        public void RemoveColorSource()
        {
            if (colorSource != null)
            {
                Destroy(colorSource);
                colorSource = null;
            }
        }

        public bool IsColorSource()
        {
            return colorSource != null;
        }

        /// <summary>
        /// Colors without a case, such as None, return the default Color, which is transparent
        /// black (0,0,0,0).
        /// </summary>
        private Color GetColorByPositionColor(PositionColor color)
        {
            Color original = new Color();

            switch (color)
            {
                case PositionColor.Blue:
                    original = Color.blue;
                    break;

                case PositionColor.Green:
                    original = Color.green;
                    break;

                case PositionColor.Red:
                    original = Color.red;
                    break;

                case PositionColor.Yellow:
                    original = Color.yellow;
                    break;

                case PositionColor.Magenta:
                    original = Color.magenta;
                    break;

                case PositionColor.Black:
                    original = Color.black;
                    break;

                case PositionColor.Gray:
                    original = Color.gray;
                    break;

                case PositionColor.Cyan:
                    original = Color.cyan;
                    break;

                case PositionColor.Orange:
                    // Orange works out to about (1, 0.47, 0).
                    original = new Color(255f / 255, 120f / 255, 0f);
                    break;

                case PositionColor.Purple:
                    original = new Color(108f / 255, 42f / 255, 132f / 255);
                    break;

                case PositionColor.Brown:
                    original = new Color(130f / 255, 95f / 255, 0f);
                    break;
            }

            return original;
        }

        /// <summary>
        /// Only the Blank type changes anything: it destroys the assigned colorFill object, if one
        /// exists.
        /// </summary>
        public void UpdateVisuals(PositionColor color, PositionType type)
        {

            switch (type)
            {
                case PositionType.Blank:
                    if (colorFill)
                    {
                        GameObject.Destroy(colorFill);
                    }
                    break;

                case PositionType.ColorFill:
                    break;
            }
        }

        /// <summary>
        /// Unity calls this every frame while the cursor is over the block's collider, so PathWalk
        /// receives the cell under the cursor each frame.
        /// </summary>
        void OnMouseOver()
        {
            myGrid.PathWalk(this);
        }

        /// <summary>
        /// Unity sends OnMouseUp to the block that received the mouse down, even if the button is
        /// released over another cell, so this is the block where the drag began.
        /// </summary>
        void OnMouseUp()
        {
            // In the editor, a path longer than one cell asks the grid for a source at its end. A
            // single-cell or empty path on a source cell removes both sources.
            if (Debug.isDebugBuild && mainCamera.GetComponent<GameManager>().gameState == GS.LevelEditor && myGrid.path != null)
            {
                if (myGrid.path.Count > 1)
                {
                    myGrid.RequestColorSourceInputAtTheEnd(this);
                }
                else if (IsColorSource())
                {
                    myGrid.RemoveBothSources(this);
                }
            }

            // Runs even when the grid is paused, unlike StartWalk, which OnMouseDown skips while
            // paused.
            myGrid.StopWalk(this);
            Debug.Log("MouseUp : "+grid_x+" "+grid_y);
        }

        void OnMouseDown()
        {
            Debug.Log(Input.GetMouseButton(0)+" "+Input.GetMouseButton(1));
            // While paused, neither editor actions nor a walk begin.
            if(myGrid.paused) {
                return;
            }
            if(mainCamera == null)
                mainCamera=GameObject.FindGameObjectWithTag("MainCamera");

            if (Debug.isDebugBuild && mainCamera.GetComponent<GameManager>().gameState == GS.LevelEditor)
            {
                // The order of checks matters. A non-empty cell clears its path and sources and
                // returns without walking. A source cell removes both sources and returns. An
                // empty non-source cell requests a source and then falls through to StartWalk.
                if (!myGrid.IsEmpty(this))
                {
                    Debug.Log("Remove path and sources");
                    myGrid.RemovePathAndSources(this);
                    myGrid.UpdateLevelState(this);
                    return;
                }
                else if (IsColorSource())
                {
                    Debug.Log("Remove sources");
                    myGrid.RemoveBothSources(this);
                    myGrid.UpdateLevelState(this);
                    return;
                }
                else
                {
                    Debug.Log("Request color source");
                    myGrid.RequestColorSourceInput(this);
                }
            }
            myGrid.StartWalk(this);
        }

        /// <summary>
        /// Starts the method named "ShowAnimation" through StartCoroutine by name, passing seconds
        /// as its one argument.
        /// </summary>
        public void StartShowAnimation(float seconds)
        {
            StartCoroutine("ShowAnimation", seconds);
        }

        public void ShowAnimation(float seconds)
        {
            return;
        }



    }
}
