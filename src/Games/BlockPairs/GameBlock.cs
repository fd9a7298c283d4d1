/*
 * A pairs-game cube that turns about its Y axis to show or hide its face. OnMouseDown checks that
 * both the block and its grid allow a click, counts the click, starts a turn to 180 degrees and
 * passes the block to the grid's StartPairCheck. The grid later calls FlipBack or Reset on it.
 * Update advances the angle each frame and, once a turn ends, places a dark half-transparent
 * shadow quad just below the block, parented to the grid.
 */
using UnityEngine;

namespace Games.BlockPairs
{
    /// <summary>
    /// One cube of the grid. A click turns it to show its cube type and hands it to the grid for
    /// the pair check; FlipBack turns it face down again, Reset does so at once.
    /// </summary>
    public class GameBlock : MonoBehaviour
    {
        public CubeType cube_type;

        public GameGrid myGrid;

        /// <summary>
        /// A click is accepted only while this is true and the block is not paired, flipped or
        /// turning, and the grid is not paused.
        /// </summary>
        public bool can_click;

        public bool paired;

        public bool flipped;

        // How many times this cube has been opened in the current level.
        public int clicks;

        public int grid_x;

        public int grid_y;

        public GameObject shadow;

        /// <summary>
        /// Stays true from Flip or FlipBack until angle reaches rotation_target. Clicks are refused
        /// in the meantime.
        /// </summary>
        private bool isRotating;

        private float rotation_target;

        private float angle;

        /// <summary>
        /// In degrees per second, so a 180-degree turn takes 0.45 s.
        /// </summary>
        private const float SPEED = 400f;

        void Awake()
        {
            // The shadow is built only when none is assigned. It starts hidden, with its collider
            // off so it cannot catch the block's clicks.
            if (shadow == null)
            {
                shadow = GameObject.CreatePrimitive(PrimitiveType.Quad);
                shadow.name = "block_shadow";
                shadow.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Brain-Pairs/Textures/block_shadow");
                shadow.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
                shadow.GetComponent<Collider>().enabled = false;
                shadow.SetActive(false);
            }
        }

        void Update()
        {
            if (isRotating)
            {
                // MoveTowards lands exactly on the target, so the equality test below does end the
                // turn.
                angle = Mathf.MoveTowards(angle, rotation_target, SPEED * Time.deltaTime);
                transform.localEulerAngles = new Vector3(0, angle, 0);
                if (angle == rotation_target)
                {
                    isRotating = false;
                    // The shadow reappears only when a turn finishes, because Flip and FlipBack
                    // hide it.
                    ResetShadow();
                }
            }
        }

        void OnMouseDown()
        {
            if (can_click && !paired && !flipped && !isRotating && !myGrid.paused)
            {
                clicks++;
                Flip();
                myGrid.StartPairCheck(this);
            }
        }

        void Flip()
        {
            if (shadow)
            {
                shadow.SetActive(false);
            }
            flipped = true;
            rotation_target = 180f;
            isRotating = true;
        }

        public void FlipBack()
        {
            if (shadow)
            {
                shadow.SetActive(false);
            }
            flipped = false;
            rotation_target = 0f;
            isRotating = true;
        }

        /// <summary>
        /// Shows the face-down state at once, without animation or shadow. paired and clicks are
        /// left unchanged.
        /// </summary>
        public void Reset()
        {
            isRotating = false;
            flipped = false;
            angle = 0f;
            transform.localEulerAngles = Vector3.zero;
            if (shadow)
            {
                shadow.SetActive(false);
            }
        }

        public void ResetShadow()
        {
            if (shadow)
            {
                Vector3 p = transform.position;
                shadow.transform.position = new Vector3(p.x, p.y - 0.05f, 0f);
                shadow.GetComponent<Renderer>().material.color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 0.5f);
                if (myGrid)
                {
                    shadow.transform.parent = myGrid.transform;
                }
                // Shown only if the block's own object is active.
                shadow.SetActive(gameObject.activeSelf);
            }
        }

        /// <summary>
        /// The shadow is a separate object under the grid, so it has to be hidden explicitly along
        /// with the block.
        /// </summary>
        void OnDisable()
        {
            if (shadow)
            {
                shadow.SetActive(false);
            }
        }

        public override string ToString()
        {
            return "[GameBlock] " + cube_type + " at " + grid_x + "x" + grid_y;
        }
    }
}
