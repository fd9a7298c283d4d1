/*
 * Drives one shape element from its generated data. Start sizes and colours it, swaps in a box
 * collider for squares, sets its starting rotation, and either launches it at the game manager's
 * speed or makes it kinematic. Each physics step keeps a moving element at that constant speed,
 * collisions mirror its direction off the contact normal, and clockwise or antiClockwise elements
 * spin every frame.
 */
using UnityEngine;

namespace Games.ShapeSeeker
{
    [System.Serializable]
    public class Element : MonoBehaviour
    {
        public GameManager.GeneratedElementData data;
        public int elementDiameter;
        public GameManager GM;

        /// <summary>
        /// Displacement between the last two physics steps, measured from the transform; collisions
        /// reflect this rather than the rigidbody velocity.
        /// </summary>
        private Vector2 velocity;
        private Vector2 lastPos;
        private void FixedUpdate()
        {
            if (GetComponent<Rigidbody2D>().isKinematic)
                return;

            Vector2 pos = new Vector2(transform.position.x, transform.position.y);
            // On the first step lastPos is still zero, so this equals the whole position.
            velocity = pos - lastPos;
            lastPos = pos;

            // A stalled body takes the measured displacement so normalising below has a direction
            // to keep.
            if (GetComponent<Rigidbody2D>().velocity.magnitude == 0)
                GetComponent<Rigidbody2D>().velocity = velocity;
            // Keeps direction but forces magnitude to movSpeed.
            GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity.normalized * GM.movSpeed;
        }
        private void OnCollisionEnter2D(Collision2D col)
        {
            // Contacts whose normal lies within 90 degrees of the measured movement, and kinematic
            // elements, are ignored.
            if (Vector2.Angle(col.contacts[0].normal, velocity) <= 90 || GetComponent<Rigidbody2D>().isKinematic)
                return;

            Vector3 norm = col.contacts[0].normal;
            Vector3 direction = velocity.normalized;
            Vector3 newDir = Vector3.Reflect(direction, norm).normalized;

            GetComponent<Rigidbody2D>().velocity = new Vector2(newDir.x, newDir.y) * GM.movSpeed;
        }
        private void Start()
        {
            // A quarter of the diameter, e.g. diameter 100 gives radius 25.
            GetComponent<CircleCollider2D>().radius = elementDiameter / 4f;

            switch (data.shape)
            {
                case GameManager.CircleShape.blueCircle:
                    GetComponent<SpriteRenderer>().color = GM.blueColour;
                    break;
                case GameManager.CircleShape.yellowCircle:
                    GetComponent<SpriteRenderer>().color = GM.yellowColour;
                    break;
                case GameManager.CircleShape.blueSquare:
                    GetComponent<SpriteRenderer>().color = GM.blueColour;
                    GetComponent<SpriteRenderer>().sprite = GM.squareSprite;
                    // Squares collide as a box of half the diameter per side instead of the
                    // circle.
                    gameObject.AddComponent<BoxCollider2D>();
                    GetComponent<BoxCollider2D>().size = new Vector2(elementDiameter / 2f, elementDiameter / 2f);
                    GetComponent<BoxCollider2D>().sharedMaterial = new PhysicsMaterial2D("bouncyMaterial");
                    GetComponent<CircleCollider2D>().enabled = false;
                    break;
            }

            switch (data.facingDirection)
            {
                case GameManager.Direction.right:
                    transform.Rotate(0, 0, -90);
                    break;
                case GameManager.Direction.left:
                    transform.Rotate(0, 0, 90);
                    break;
                case GameManager.Direction.down:
                    transform.Rotate(0, 0, 180);
                    break;
                case GameManager.Direction.clockwise:
                case GameManager.Direction.antiClockwise:
                    // Next(4) yields 0 to 3, so the start angle is 0, 90, 180 or 270 degrees.
                    transform.Rotate(0, 0, GM.r.Next(4) * 90);
                    break;
            }

            if (data.moving != Vector2.zero)
                GetComponent<Rigidbody2D>().velocity = data.moving * GM.movSpeed;
            else
                GetComponent<Rigidbody2D>().isKinematic = true;
        }
        private void Update()
        {
            // rotSpeed is scaled by frame time, so it spins in degrees per second.
            if (data.facingDirection == GameManager.Direction.antiClockwise)
                transform.Rotate(0, 0, Time.deltaTime * GM.rotSpeed);
            else if (data.facingDirection == GameManager.Direction.clockwise)
                transform.Rotate(0, 0, -Time.deltaTime * GM.rotSpeed);
        }
    }
}
