/*
 * Builds a top bar at run time: a stretched translucent header quad, two text meshes for level and
 * score, and a clickable menu quad that carries PanelButton. Start creates every piece and then
 * shows or hides them all according to last_state. UpdateScores and UpdateLevel only rewrite text,
 * and SetActive toggles the four objects together, so all of these need Start to have run first.
 */
using UnityEngine;

namespace Games.Shared {
    public class TopPanel : MonoBehaviour {
        GameObject topBarQuad;
        GameObject quad_level;
        GameObject quad_scores;
        /// <summary>
        /// Visibility applied at the end of Start; false unless it is set in the inspector or
        /// before Start runs.
        /// </summary>
        public bool last_state;
        GameObject button_menu;

        public TopPanel() {
        }

        // Use this for initialization
        void Start() {

            // create the top bar quad
            topBarQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
            string imageName = "Shared/Textures/header_bg";
            topBarQuad.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(imageName);
            topBarQuad.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
            topBarQuad.transform.localScale = new Vector3(16.5f, 1.0f, 1);
            topBarQuad.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.75f);

            topBarQuad.transform.parent = this.transform;
            topBarQuad.name = "QuadBgPanel";

            quad_level = TextMeshFactory("Exo-MediumItalic", "quad_level_text");
            quad_scores = TextMeshFactory("Exo-Medium", "quad_scores_text");

            quad_level.transform.localPosition = new Vector3(-8.5f, 4.75f, -1);
            // These are set before parenting, so they act as world positions, which the
            // reparenting then preserves.
            quad_scores.transform.localPosition = new Vector3(5f, 0.28f, -1);
            quad_scores.transform.parent = this.transform;

            button_menu = GameObject.CreatePrimitive(PrimitiveType.Quad);
            // Adding PanelButton runs its Awake at once, which builds the icon and background
            // children under this quad.
            button_menu.AddComponent<PanelButton>();
            button_menu.name = "ButtonMenuTopRight";
            button_menu.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Shared/Textures/header_bg");
            button_menu.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");

            button_menu.transform.localPosition = new Vector3(9.15f, 0f, -1);
            button_menu.transform.parent = this.transform;

            // The quad primitive comes with a MeshCollider, and it must stay enabled for
            // PanelButton's OnMouseUp to receive clicks.
            button_menu.GetComponent<MeshCollider>().enabled = true;
            // end menu button


            InsertTextMesh(quad_level, "Level 3/12");
            InsertTextMesh(quad_scores, "Scores : 000000");
            SetActive(last_state);
        }

        // Update is called once per frame
        void Update() {

        }

        void OnGUI() {
        }

        public void UpdateScores(int s) {
            string pretty_scores = PrettyScores(s);
            InsertTextMesh(quad_scores, "Scores: " + pretty_scores);
        }

        public void UpdateLevel(int level_num, int total_levels) {
            InsertTextMesh(quad_level, "Level " + level_num + " / " + total_levels);
        }

        /// <summary>
        /// Pads on the left with zeros to at least six characters: 42 becomes "000042", and 1234567
        /// already has seven, so it is returned unchanged.
        /// </summary>
        string PrettyScores(int scores) {
            string ret = scores.ToString();
            while(ret.Length < 6) {
                ret = "0" + ret;
            }
            return ret;
        }

        /// <summary>
        /// Turns a quad primitive into a text label: the TextMesh draws through the quad's
        /// MeshRenderer, whose material is replaced by the font material stored under the same
        /// Resources name as the font.
        /// </summary>
        GameObject TextMeshFactory(string font, string name) {
            var new_text_mesh = GameObject.CreatePrimitive(PrimitiveType.Quad);
            new_text_mesh.name = name;
            var the_text = new_text_mesh.AddComponent<TextMesh>();
            var mesh_renderer = new_text_mesh.GetComponent<MeshRenderer>();
            mesh_renderer.material = Resources.Load<Material>("Shared/Fonts/" + font);

            the_text.text = "00000000";
            var my_font = Resources.Load<Font>("Shared/Fonts/" + font);
            the_text.font = my_font;
            the_text.fontSize = 35;
            // Glyphs at size 35 are scaled by 0.11 in world units; z scale is zero because the
            // text is flat.
            new_text_mesh.transform.localScale = new Vector3(0.11f, 0.11f, 0f);
            return new_text_mesh;
        }

        void InsertTextMesh(GameObject text, string val) {
            var the_text = text.GetComponent<TextMesh>();
            the_text.text = val;
        }

        public void SetActive(bool b) {
            topBarQuad.SetActive(b);
            quad_level.SetActive(b);
            quad_scores.SetActive(b);
            button_menu.SetActive(b);
        }
    }
}
