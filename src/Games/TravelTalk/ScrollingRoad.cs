using UnityEngine;

namespace Games.TravelTalk
{
    /// <summary>
    /// Scrolls the y offset of the texture over time
    /// </summary>
    public class ScrollingRoad : MonoBehaviour
    {
        public int materialIndex = 0;
        public string textureName = "_MainTex";

        public float scrollSpeed = 0.5f;

        // Use this for initialization
        void Start() { }

        // Update is called once per frame
        void LateUpdate()
        {
            // Derived from total time rather than accumulated, so it cannot drift. At 10 s with
            // speed 0.5 the offset is -5.
            float timeValue = Time.time * scrollSpeed;

            if (GetComponent<Renderer>().enabled)
            {
                GetComponent<Renderer>().materials[materialIndex].SetTextureOffset(textureName, new Vector2(0.0f, -timeValue));
            }
        }
    }
}
