using UnityEngine;

namespace Games.CorrectCatch
{
    /// <summary>
    /// A ball fired from the machine ("WhiteBall" or "RedBall"). It flies down its lane spinning
    /// for ballCatchTimer seconds, scaled by its speed, and can be caught once on the way; at the
    /// end of the flight the manager spawns it again. A catch only raises flags; the manager
    /// turns them into score, lives and sounds.
    /// </summary>
    public class Ball : MonoBehaviour
    {
        // Text shown under the game after a miss.
        public static string feedback = string.Empty;

        public bool isWhite;

        public bool isLive;
        public bool hasBeenClicked;
        public bool hasScored;
        public bool canScore;

        // Raised by a catch or a miss for the manager, which clears them.
        public bool updateScoreWhite;
        public bool updateScoreRed;
        public bool removeScore;
        public bool playBoo;
        public bool playDing;
        public bool playLaunch;

        public float currentSpeed = 1f;
        public int consecutiveCatches;
        public float ballCatchTimer;
        public float targetTime;
        public Vector3 randRotation;

        private GameManager manager;

        void Start()
        {
            manager = FindObjectOfType<GameManager>();
        }

        void Update()
        {
            if (manager == null)
            {
                return;
            }
            // A ball that has never been launched, as in the demo and the tutorial, launches
            // itself.
            if (ballCatchTimer <= 0f)
            {
                manager.SpawnBall(this);
                return;
            }

            isLive = true;
            transform.Rotate(randRotation * Time.deltaTime * 60f);
            transform.position += new Vector3(0f, -(4.4f + 4.4f) / 3f, 0f) * currentSpeed * Time.deltaTime;
            ballCatchTimer -= Time.deltaTime * currentSpeed;

            if (ballCatchTimer <= 0f)
            {
                isLive = false;
                if (isWhite && !hasBeenClicked)
                {
                    // A white ball that passes uncaught costs points and breaks the catch run.
                    feedback = "Missed!";
                    removeScore = true;
                    consecutiveCatches = 0;
                }
                manager.SpawnBall(this);
            }
        }

        /// <summary>
        /// A tap on the ball while it flies: a white ball scores, a red one costs; either way it
        /// disappears until its next launch.
        /// </summary>
        public void CatchBall()
        {
            if (!isLive || hasBeenClicked)
            {
                return;
            }

            hasBeenClicked = true;
            hasScored = true;
            canScore = true;
            GetComponent<Renderer>().enabled = false;
            GetComponent<SphereCollider>().enabled = false;

            bool inGame = manager.currentGameState == GameManager.GameState.game;
            if (isWhite)
            {
                consecutiveCatches++;
                updateScoreWhite = true;
                playDing = inGame;
                if (inGame)
                {
                    manager.dataPointsInstance.clickTimesList.Add(manager.timeSinceBallSpawn);
                }
                else if (manager.currentGameState == GameManager.GameState.tutorial && manager.noOfTutBalls > 0)
                {
                    manager.noOfTutBalls--;
                }
            }
            else
            {
                updateScoreRed = true;
                playBoo = inGame;
                if (inGame)
                {
                    manager.dataPointsInstance.redBallsCaught++;
                }
            }
        }
    }
}
