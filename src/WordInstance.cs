/*
 * Moves a word object straight down at speed units per second while not paused, and times how long
 * the word has been active. An optional splat object is dragged along at the same x and y, 0.1
 * lower on z. SetSpeed ties the drawn size to the speed, and DestroyWord removes both objects.
 */
using UnityEngine;

public class WordInstance : MonoBehaviour
{

    public bool isGamePaused = false;
    public bool isActive = false;
    private GameObject sprite;
    private float timeActive = 0;

    public float speed = 0.1f;
    public float scale = 1.0f;
    private float minScale = 0.2f;
    private float baseScale = 1;
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Sets the speed.
    /// </summary>
    /// <param name="speedSet">Speed set.</param>
    public void SetSpeed(float speedSet)
    {
        if (isActive)
        {
            scale = 1;
            speed = speedSet;
            scale *= baseScale - (speedSet * 0.25f);
            if (scale < minScale)
            {
                scale = minScale;
            }
            if (scale > baseScale)
            {
                scale = baseScale;
            }

            transform.localScale = new Vector3(scale, scale, transform.localScale.z);
        }
    }

    /// <summary>
    /// Attaches objectToEdit as the splat, turns it to Euler (90, 180, 0) and copies its y scale
    /// into x; Update then keeps it on this word's position.
    /// </summary>
    public void Splat(GameObject objectToEdit)
    {
        sprite = objectToEdit;
        sprite.transform.rotation = Quaternion.Euler(90, 180, 0);
        sprite.transform.localScale = new Vector3(sprite.transform.localScale.y, sprite.transform.localScale.y, sprite.transform.localScale.z);
    }
    // Update is called once per frame
    void Update()
    {
        if (!isGamePaused)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + ((Time.deltaTime) * -speed), transform.position.z);
            if (sprite)
            {
                sprite.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + -0.1f);
            }
            if (isActive)
            {
                // Counts only frames that are both unpaused and active.
                timeActive += Time.deltaTime;
            }
        }
    }

    public float GetTime()
    {
        return timeActive;
    }

    public void DestroyWord()
    {
        if (sprite)
        {
            Destroy(sprite);
        }
        Destroy(this.gameObject);
    }
}
