/*
 * Builds a menu button's look from two child quads, a translucent header background and a menu
 * icon drawn in front of it, and writes a debug log line when the mouse is released over its own
 * collider. Both child quads have their colliders switched off, so clicks reach only the object
 * that carries this component.
 */
using UnityEngine;

namespace Games.Shared {
    public class PanelButton : MonoBehaviour {
        GameObject button_menu;
        GameObject button_bg;

        public PanelButton() {
        }

        /// <summary>
        /// Awake runs as soon as AddComponent is called on an active object, so both child quads
        /// exist before the caller finishes setting up the parent quad.
        /// </summary>
        void Awake() {
            if(button_bg == null) {
                button_bg = GameObject.CreatePrimitive(PrimitiveType.Quad);
                button_bg.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Shared/Textures/header_bg");
                button_bg.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
                button_bg.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.81f);
                button_bg.transform.parent = this.transform;
                button_bg.GetComponent<Collider>().enabled = false;
            }

            if(button_menu == null) {
                button_menu = GameObject.CreatePrimitive(PrimitiveType.Quad);
                button_menu.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Shared/Textures/menuicon_normal");
                button_menu.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
                button_menu.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
                // A z of -1 puts the icon nearer a camera looking along +z than the background at
                // 0; it is set before parenting, so it acts as a world position that the
                // reparenting keeps.
                button_menu.transform.position = new Vector3(0, 0, -1);
                button_menu.transform.parent = this.transform;
                button_menu.GetComponent<Collider>().enabled = false;
            }
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        void OnMouseUp() {
            Debug.Log("call Robin->MCP");
        }
    }
}
