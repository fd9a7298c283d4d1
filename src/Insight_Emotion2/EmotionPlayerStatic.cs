/*
 * Holds textures tagged with emotions. Play puts the texture at an index onto this object's
 * renderer material and sets playing. SetEmotionImage only returns the entry at that index.
 */
using UnityEngine;

namespace Insight_Emotion2
{
    public class EmotionPlayerStatic : MonoBehaviour
    {
        public bool playing = false;
        public EmotionObjectStatic[] emotions;

        public int imageIndex = 4;
        public int fps = 10;

        public enum Emotion {anger, compassion, disgusted, embarrassed, fear, flirtatious, hatred, happy, pain, pride, sad, shame, surprise}

        [System.Serializable]
        public class EmotionObjectStatic
        {
            public Texture emotionImage;
            public EmotionPlayerStatic.Emotion emotion;
        }

        public void Play(int indexIn)
        {
            // indexIn must be a valid index into emotions, or the array lookup throws.
            GetComponent<Renderer>().material.mainTexture = emotions[indexIn].emotionImage;
            
            playing = true;
        }

        public EmotionPlayerStatic.EmotionObjectStatic SetEmotionImage(int index)
        {
            return emotions[index];
        }

    }
}
