/*
 * Once started, grows the sprite's x and y scale by speed units per second until x reaches 2.5
 * times its starting value, fading it out on the way, and then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex {
    public class DarkRune : MonoBehaviour
    {
        public float speed = 40.0f;
        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(Disappear(transform.localScale.x));
        }

        IEnumerator Disappear(float defaultScale)
        {
            float targetScale = defaultScale * 2.5f;
            float rest = targetScale - transform.localScale.x;

            while (rest > 0)
            {
                float offset = speed * Time.deltaTime;
                // The last step is clipped to the remaining amount so that x lands exactly on the
                // target.
                if (rest > offset)
                    rest = targetScale - (transform.localScale.x + offset);
                else
                {
                    offset = rest;
                    rest = 0;
                }

                transform.localScale = new Vector3(transform.localScale.x + offset, transform.localScale.y + offset, transform.localScale.z);
                // Alpha is 1.2 times the fraction of growth still left: with a default of 1 and a
                // target of 2.5, x = 1.75 gives 0.6.
                GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, ((targetScale - transform.localScale.x) * 1.2f) / (targetScale - defaultScale));
                yield return null;
            }


            GameObject.Destroy(gameObject);
        }
    }
}
