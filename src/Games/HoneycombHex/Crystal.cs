/*
 * Drives one hexagonal crystal piece on a physics-driven honeycomb board: each FixedUpdate, Settle
 * nudges and snaps the Rigidbody2D onto a column/row grid whose cube coordinate is kept in
 * hexPosition, while OnCollisionEnter2D and IsTouching keep a six-slot neighbour array used for
 * support and ground checks. Rock covers, ice covers, glowing and the timed mono and rock-on
 * effects started by dark runes are driven by comparing this crystal's recorded times with
 * timestamps on the shared GameManager. Pointer handlers build a tap or drag selection in the
 * manager's shared lists. That selection either crushes a chain through Crush or exchanges two
 * neighbours via AlterScale phase 1 and the Swap coroutine, whose follow-up phases release freezes
 * and trigger chain crushing. The manager's numberOfUnsnapped counter is adjusted here whenever
 * snapped changes, so every path that flips snapped or removes a crystal keeps it in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Games.HoneycombHex
{

public class Crystal : MonoBehaviour 
{

	public bool printOut = false;

	/// <summary>
	/// Zero marks a playable crystal; any positive value makes it a static boundary piece that
	/// sleeps, ignores input and counts as ground, and the value 2 also skips the initial Settle in
	/// Start.
	/// </summary>
	public int boundaryType = 0;


	/// <summary>
	/// Compared between crystals to decide whether a selection is a same-colour chain or a swap of
	/// two different colours; boundary crystals overwrite it with the camera background colour in
	/// Start.
	/// </summary>
	public Color color;

	[HideInInspector]
	public Vector3 hexPosition;


    [HideInInspector]
    public int rockLevel = 0;

    [HideInInspector]
    public Type type;


    [HideInInspector]
    public int isActive = 0;

    [HideInInspector]
    public bool isPartOfActiveCrystals = false;

    [HideInInspector]
    public Vector3 lastHexPosition;

    [HideInInspector]
    public bool snapped = false;

    [HideInInspector]
    public Vector2 velocity;

    /// <summary>
    /// Set when Settle reverses a leftward roll while sitting on a lower neighbour, so the reversal
    /// happens only once until the crystal snaps again.
    /// </summary>
    private bool adjusted = false;
    private Vector2 lastPos;

    [HideInInspector]
    public Crystal[] neighbours = new Crystal[6];


    [HideInInspector]
    public bool colorDrained = false;

    [HideInInspector]
    public float timeOfLastRockOn = 0f;

    [HideInInspector]
    public bool rockAdded = false;

    /// <summary>
    /// Which dark rune effect this crystal started, if any; with glowingStartTime it drives the
    /// pulsing tint until the manager's activation time changes.
    /// </summary>
    private Type glowing = Type.normal;
    private float glowingStartTime;



    [HideInInspector]
    public bool causedGameOver = false;

    [HideInInspector]
    public List<Vector3> chainRoots;
    [HideInInspector]
    public bool crushingFromBeginning = false;

    [HideInInspector]
    public bool destroyed = false;

    /// <summary>
    /// Child overlay created while manager.freezeON is set and destroyed when it clears.
    /// </summary>
    private GameObject iceCover = null;

    [HideInInspector]
    public bool fallingDown;

    /// <summary>
    /// Partner of a pending swap; while set, this crystal refuses new selection and drag extension.
    /// </summary>
    private Crystal crystalToSwap;


    /// <summary>
    /// Frame number of the newest forced AlterScale; older animation loops stop once it moves past
    /// their own frame.
    /// </summary>
    private int lastCoroutineTime = 0;

    private GameManager manager;

    /// <summary>
    /// Becomes true at the first snap where hexPosition.y - hexPosition.z is at most 21; before
    /// that, landing starts no chain crush unless crushingFromBeginning is set.
    /// </summary>
    private bool snappedFirstTime = false;

    /// <summary>
    /// Index into manager.hexSprites, restored by CoverByRock when the rock is gone.
    /// </summary>
    public int hexSpriteIndex;

    public SpriteRenderer spriteRenderer;




    /// <summary>
    /// A darkMono or darkRockOn crystal fires its effect through ActivateDarkRune when its rock
    /// cover drops to zero, and then becomes normal.
    /// </summary>
    public enum Type
    {
        normal,
        darkMono,
        darkRockOn
    }


	/// <summary>
	/// Learns neighbours from contacts: only a crystal at or below this one is recorded, placed
	/// into the below, lower-left or lower-right slot by its horizontal offset, and the other
	/// crystal gets this one in the opposite slot.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll) 
	{
        if (boundaryType > 0)
            return;

		if (coll.gameObject.GetComponent<Crystal>() == null)
			return;


		//gestione gravita dopo esplosioni...
		if (GetComponent<Rigidbody2D>().gravityScale != manager.normalGravityScale) 
		{
			// Changed gravity goes back to normal as soon as one of the three lower slots is
			// empty, so the crystal falls normally into a gap.
			if (neighbours[1] == null || neighbours[0] == null || neighbours[2] == null)
				GetComponent<Rigidbody2D>().gravityScale = manager.normalGravityScale;
		}

        // Tolerance for testing whether the crystal already in a slot still fits a diagonal slot
        // before it is displaced.
        float epsilon = 0.15f;

		if (coll.gameObject.transform.localPosition.y <= this.transform.localPosition.y)
		{
			if (Mathf.Abs(coll.gameObject.transform.localPosition.x - this.transform.localPosition.x) <= manager.longestHexagonRadius)
			{
				// A new crystal directly below takes slot 1; the old occupant moves to slot 0 or 2
				// only if it really touches on that side, otherwise it is simply overwritten.
				if (neighbours[1] != null && IsTouching(neighbours[1], 0, epsilon))
				{
					neighbours[0] = neighbours[1];
					neighbours[0].GetComponent<Crystal>().neighbours[5] = this;
				}
				else if (neighbours[1] != null && IsTouching(neighbours[1], 2, epsilon))
				{
					neighbours[2] = neighbours[1];
					neighbours[2].GetComponent<Crystal>().neighbours[3] = this;
				}
				neighbours[1] = coll.gameObject.GetComponent<Crystal>();
				coll.gameObject.GetComponent<Crystal>().neighbours[4] = this;
			}
			else if (coll.gameObject.transform.localPosition.x < this.transform.localPosition.x - manager.longestHexagonRadius)
			{
				if (neighbours[0] != null && IsTouching(neighbours[0], 3, epsilon))
				{
					neighbours[3] = neighbours[0];
					neighbours[3].GetComponent<Crystal>().neighbours[2] = this;
				}
				else if (neighbours[0] != null && IsTouching(neighbours[0], 1, epsilon))
				{
					neighbours[1] = neighbours[0];
					neighbours[1].GetComponent<Crystal>().neighbours[4] = this;
				}
				neighbours[0] = coll.gameObject.GetComponent<Crystal>();
				coll.gameObject.GetComponent<Crystal>().neighbours[5] = this;
			}
			else if (coll.gameObject.transform.localPosition.x > this.transform.localPosition.x + manager.longestHexagonRadius)
			{
				if (neighbours[2] != null && IsTouching(neighbours[2], 1, epsilon))
				{
					neighbours[1] = neighbours[2];
					neighbours[1].GetComponent<Crystal>().neighbours[4] = this;
				}
				else if (neighbours[2] != null && IsTouching(neighbours[2], 5, epsilon))
				{
					neighbours[5] = neighbours[2];
					neighbours[5].GetComponent<Crystal>().neighbours[0] = this;
				}
				neighbours[2] = coll.gameObject.GetComponent<Crystal>();
				coll.gameObject.GetComponent<Crystal>().neighbours[3] = this;
			}
		}


		// Random.Range with int bounds excludes the upper bound, so one of clink sounds 0, 1 or 2
		// plays for impacts faster than 25 units per second.
		if (coll.relativeVelocity.magnitude > 25)
			manager.PlayCrystalClinkSound(Random.Range(0, 3));
	}


	/// <summary>
	/// Tests contact in direction index relative to this crystal, comparing distances with the
	/// hexagon radii plus epsilon; for index 3..5 it asks the other crystal about the opposite
	/// direction, so index 4 (above) becomes c.IsTouching(this, 1).
	/// </summary>
	public bool IsTouching(Crystal c, int index, float epsilon) //epsilon bassa=collisione corretta in piu' casi, collisione finta piu' rara
	{
		if (destroyed || c.destroyed)
			return false;

		if (index > 2)
			return (c.IsTouching(this, 5 - index, epsilon));

		// Index 1 holds when c is lower than this crystal, at most the longest radius plus epsilon
		// off horizontally and at most two shortest radii (one cell height) plus epsilon apart
		// vertically.
		if (index == 1)                                                  //up 
		{
			if (this.transform.localPosition.y - c.transform.localPosition.y > 0 && Mathf.Abs(this.transform.localPosition.x - c.transform.localPosition.x) <= manager.longestHexagonRadius + epsilon)
				return Mathf.Abs(this.transform.localPosition.y - c.transform.localPosition.y) <= manager.shortestHexagonRadius * 2f + epsilon;
			return false;
		}
		else if (index == 0)                                             //left 
		{
			// Rotating both positions by 60 degrees turns the lower-left direction into straight
			// down, so the same below test as index 1 applies; index 2 rotates by -60 degrees for
			// lower-right.
			Vector2 realPos = Quaternion.Euler(0, 0, 60f) * this.transform.localPosition;
			Vector2 realOtherPos = Quaternion.Euler(0, 0, 60f) * c.transform.localPosition;

			return (realPos.y - realOtherPos.y > 0 && Mathf.Abs(realPos.x - realOtherPos.x) <= manager.longestHexagonRadius + epsilon && Mathf.Abs(realPos.y - realOtherPos.y) <= manager.shortestHexagonRadius * 2f + epsilon);
		}
		else if (index == 2)                                              //right 
		{
			Vector2 realPos = Quaternion.Euler(0, 0, -60f) * this.transform.localPosition;
			Vector2 realOtherPos = Quaternion.Euler(0, 0, -60f) * c.transform.localPosition;

			return (realPos.y - realOtherPos.y > 0 && Mathf.Abs(realPos.x - realOtherPos.x) <= manager.longestHexagonRadius + epsilon && Mathf.Abs(realPos.y - realOtherPos.y) <= manager.shortestHexagonRadius * 2f + epsilon);
		}
		return false;
	}



	/// <summary>
	/// Follows support downward recursively: a crystal is grounded if it is a boundary, its grid
	/// row from TransformFromHexCoord is negative, it rests on a touching grounded crystal below,
	/// or it rests on touching grounded crystals at both lower diagonals.
	/// </summary>
	public bool IsConnectedToTheGround()
	{
		// The Unity null check catches a crystal whose GameObject is already destroyed but is
		// still referenced from a neighbour slot.
		if (this == null || destroyed)
			return false;


		if (boundaryType > 0)
			return true;

		if (manager.TransformFromHexCoord(hexPosition).y < 0)
			return true;

		if (neighbours[1] != null && IsTouching(neighbours[1], 1, 0.14f))
			return neighbours[1].IsConnectedToTheGround();


		// One diagonal alone is not enough support; both lower diagonals must touch and both must
		// be grounded.
		if (neighbours[0] != null && neighbours[2] != null && IsTouching(neighbours[0], 0, 0.14f) && IsTouching(neighbours[2], 2, 0.14f))
			return neighbours[0].IsConnectedToTheGround() && neighbours[2].IsConnectedToTheGround();

		return false;
	}


    void FixedUpdate()
    {
        if (destroyed)
            return;



		if (manager.gameOver)
		{
			// On game over every crystal is held still on each physics step.
			this.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			return;
		}


		if (boundaryType > 0)
		{
			if (!this.GetComponent<Rigidbody2D>().IsSleeping())
				this.GetComponent<Rigidbody2D>().Sleep();

			return;
		}

		// Once the manager reports everything snapped and more than five physics steps have passed
		// since the last change, bodies are put to sleep; at any other time they are kept awake.
		if (manager.allSnapped && Time.time > manager.timeOfLastChange + Time.fixedDeltaTime * 5)
		{
			if (!this.GetComponent<Rigidbody2D>().IsSleeping())
				this.GetComponent<Rigidbody2D>().Sleep();
		}
		else if (!this.GetComponent<Rigidbody2D>().IsAwake())
		{
			this.GetComponent<Rigidbody2D>().WakeUp();
		}



        // Ice overlays follow manager.freezeON only for visible crystals and do not change while
        // paused or after game over.
        if (spriteRenderer.enabled == true)
		{
			if (iceCover == null && manager.freezeON == true && manager.gameOver == false && manager.gamePaused == false)
			{
				iceCover = (GameObject)Instantiate(manager.icePrefab);
				iceCover.transform.SetParent(transform);

				iceCover.transform.localPosition = new Vector3(0, 0, -0.1f);
			}
			else if (iceCover != null && manager.freezeON == false && manager.gameOver == false && manager.gamePaused == false)
			{
				Destroy(iceCover);
			}
        }


        // Pulsing tint for a rune crystal: |round(t) - t| runs between 0 and 0.5 and is doubled to
        // 0..1, so the colour swings between (0.7, 0, 1) and (0.2, 0, 0.5); at t = 1.25 the factor
        // is 0.5, giving (0.45, 0, 0.75).
        if (glowing != Type.normal)
            spriteRenderer.color = new Color(0.7f, 0f, 1f) - (new Color(0.5f, 0f, 0.5f, 0f) * Mathf.Abs(Mathf.Round(Time.time * Time.timeScale) - Time.time * Time.timeScale) * 2);



        if (fallingDown)
		{
			// Above grid row 25 the speed of a falling crystal is capped to a value based on
			// cGravityMagnitude * 50, keeping its direction.
			if (transform.localPosition.y > manager.TransformToRealPosition(new Vector2(0, 25)).y)
			{
       			if (this.GetComponent<Rigidbody2D>().velocity.magnitude > manager.cGravityMagnitude * 50f)
       				this.GetComponent<Rigidbody2D>().velocity = (this.GetComponent<Rigidbody2D>().velocity / this.GetComponent<Rigidbody2D>().velocity.magnitude) * manager.cGravityMagnitude * Time.timeScale * 50f;
			}
		}

		if (fallingDown)
		{
			// Falling ends below grid row 19, or 1.5 seconds after manager.dynamiteUsedTime for a
			// crystal that has snapped once; collisions with the object tagged Finish are then
			// turned back on.
			if (transform.localPosition.y < manager.TransformToRealPosition(new Vector2(0, 19)).y || (snappedFirstTime == true && Time.time > manager.dynamiteUsedTime + 1.5f))
			{
				fallingDown = false;
				Physics2D.IgnoreCollision(GameObject.FindGameObjectWithTag("Finish").GetComponent<Collider2D>(), this.GetComponent<Collider2D>(), false);
			}
		}



		if (fallingDown)
		{
			// While falling, hexPosition moves down one cell (two grid rows) each time the real
			// position drifts more than one cell height from it, so the stored cell follows the
			// drop.
			if ((manager.TransformToRealPosition(manager.TransformFromHexCoord(hexPosition)) - transform.position).magnitude > manager.shortestHexagonRadius * 2)
				hexPosition = manager.TransformToHexCoord(manager.TransformFromHexCoord(hexPosition) + new Vector2(0, -2));


			// Falling crystals are kept between grid columns 0 and 10 and lose their horizontal
			// speed when clamped.
			if (GetComponent<Rigidbody2D>().position.x < manager.TransformToRealPosition(new Vector2(0, 0)).x)
			{
				GetComponent<Rigidbody2D>().position = new Vector2(manager.TransformToRealPosition(new Vector2(0, 0)).x, GetComponent<Rigidbody2D>().position.y);
				GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
			}
			else if (GetComponent<Rigidbody2D>().position.x > manager.TransformToRealPosition(new Vector2(10, 0)).x)
			{
				GetComponent<Rigidbody2D>().position = new Vector2(manager.TransformToRealPosition(new Vector2(10, 0)).x, GetComponent<Rigidbody2D>().position.y);
				GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
			}
		}



        // Snapping and rolling run only when no manager action holds the board frozen and the body
        // is dynamic; swapping and destroyed crystals are kinematic.
        if (manager.actionsCausingFreeze == 0 && !this.GetComponent<Rigidbody2D>().isKinematic)
            Settle();



        if (!manager.gameOver && !manager.gamePaused)
        {
            // The mono effect applies only inside the window from monoTimeActivated to
            // monoTimeActivated + monoDuration; outside it a drained crystal gets its colour back.
            if (manager.monoTimeActivated > 0 && Time.time > manager.monoTimeActivated && Time.time < manager.monoTimeActivated + manager.monoDuration)
            {
                if (colorDrained == false)
                    DrainColor(true);
            }
            else if (colorDrained == true)
                DrainColor(false);



            // A rock-on activation this crystal has not reacted to yet adds a rock; after
            // rockOnDuration the added level is taken away again.
            if (manager.rockOnTimeActivated > 0 && Time.time > manager.rockOnTimeActivated && timeOfLastRockOn != manager.rockOnTimeActivated)
                RockOn(true);
            else if (rockAdded == true && Time.time > manager.rockOnTimeActivated + manager.rockOnDuration)
                RockOn(false);



            // A glow ends as soon as the manager's activation time differs from the one recorded
            // when the rune fired, including when it is reset to 0.
            if (glowing == Type.darkMono && glowingStartTime != manager.monoTimeActivated)
            {
                glowing = Type.normal;
                spriteRenderer.color = Color.white;
            }
            if (glowing == Type.darkRockOn && glowingStartTime != manager.rockOnTimeActivated)
            {
                glowing = Type.normal;
                spriteRenderer.color = Color.white;
            }
        }
    }



    void Awake()
    {
        // The GameManager comes from the main camera; the sprite sits on a child named
        // SpriteChild, which AlterScale also resizes.
        manager = Camera.main.GetComponent<GameManager>();

        spriteRenderer = transform.FindChild("SpriteChild").GetComponent<SpriteRenderer>();
    }


    void Start()
    {
        // Boundary pieces take the camera's background colour and the manager's boundary sprite.
        if (boundaryType > 0)
        {
            color = manager.GetComponent<Camera>().backgroundColor;
            spriteRenderer.color = color;
            spriteRenderer.sprite = manager.boundarySprite;
        }

        // An initial Settle snaps pieces placed near a cell at once; boundaryType 2 pieces are
        // skipped.
        if (boundaryType != 2)
            Settle();
    }



    /// <summary>
    /// Applies or removes the mono tint as a spreading wave: a crystal turns once Time.time passes
    /// monoTimeActivated plus its distance from the mono source in shortest radii times
    /// darkRunePulseDelay, so a crystal two cells away (4 shortest radii) turns 4 *
    /// darkRunePulseDelay after activation.
    /// </summary>
    void DrainColor(bool drain)
    {
        if (drain)
        {
            if (spriteRenderer.color != manager.monoColor && Time.time > Vector3.Distance(manager.monoSource.transform.localPosition, transform.localPosition) / manager.shortestHexagonRadius * manager.darkRunePulseDelay + manager.monoTimeActivated)
            {
                // Rock-covered crystals keep their rock look but are still marked drained, so
                // CoverByRock tints them once the rock is gone.
                if (rockLevel == 0)
                    spriteRenderer.color = manager.monoColor;

                colorDrained = true;
            }
        }
        else
        {
            // Ending the effect also ends the rune crystal's own glow.
            if (glowing == Type.darkMono)
            {
                glowing = Type.normal;
                spriteRenderer.color = Color.white;
            }

            if (rockLevel == 0)
                spriteRenderer.color = Color.white;

            colorDrained = false;
        }
    }

    /// <summary>
    /// Adds or takes back the temporary rock of a rock-on activation, spreading outward with the
    /// same distance-based delay as DrainColor.
    /// </summary>
    public void RockOn(bool rock)
    {
        if (rock)
        {
            if (Time.time > Vector3.Distance(manager.rockOnSource.transform.localPosition, transform.localPosition) / manager.shortestHexagonRadius * manager.darkRunePulseDelay + manager.rockOnTimeActivated)
            {
                // The manager's roll decides the level; a roll of 0, or a crystal already at
                // maxRockLevel, leaves rockAdded false and the level unchanged.
                int level = manager.RockOnRockLevelProbability();
                if (level > 0 && rockLevel < manager.maxRockLevel)
                {
                    rockAdded = true;

                    // New rocks are counted only where hexPosition.y - hexPosition.z is
                    // non-negative; every 1 + 6 * dynamiteRadius of them (7 for radius 1) award a
                    // dynamite bomb at this crystal and restart the count.
                    if (hexPosition.y - hexPosition.z >= 0)
                    {
                        manager.newRocks++;

                        if (manager.newRocks == 1 + 6 * manager.dynamiteRadius)
                        {
                            manager.newRocks = 0;
                            manager.AddNewSmartBombToSlot(GameManager.SmartBombType.Dynamite, transform.position);
                        }
                    }
                }
                else
                    rockAdded = false;

                AddRockLevel(level);

                // Recording the activation time stops FixedUpdate from calling RockOn(true) again
                // for the same activation.
                timeOfLastRockOn = manager.rockOnTimeActivated;
            }
        }
        else
        {
            if (rockAdded)
            {
                // The rune crystal gets a level back first, so the removal below leaves its rock
                // in place unless it is already at maxRockLevel.
                if (glowing == Type.darkRockOn)
                {
                    glowing = Type.normal;
                    spriteRenderer.color = Color.white;

                    AddRockLevel(1);
                }
                // RemoveRockLevel runs while rockAdded is still true, so this temporary rock gives
                // no smart bomb and cancels no rune effect.
                if (rockLevel > 0)
                    RemoveRockLevel(1);

                rockAdded = false;
            }
        }
    }


    /// <summary>
    /// Snaps at once to the nearest cell whatever the speed or snap threshold, using the same
    /// column and row rounding as Settle, and stops the body.
    /// </summary>
    public void BruteForceSettle()
    {
        if (boundaryType > 0 || destroyed)
            return;


        float temp = Mathf.Round(transform.position.x / (manager.longestHexagonRadius * 1.5f));

        Vector2 stationaryPosition = new Vector2(temp, Mathf.Round((((temp % 2f) * manager.shortestHexagonRadius + transform.position.y) / (manager.shortestHexagonRadius * 2f))) * 2 - (temp % 2));

        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        transform.position = new Vector2(stationaryPosition.x * manager.longestHexagonRadius * 1.5f, stationaryPosition.y * manager.shortestHexagonRadius);

        // Counts down only if it was unsnapped; boundary crystals have already returned.
        if (!snapped)
            manager.numberOfUnsnapped--;
        snapped = true;
        hexPosition = manager.TransformToHexCoord(stationaryPosition);

        lastHexPosition = hexPosition;
    }


    /// <summary>
    /// Runs each FixedUpdate and once from Start. It damps vertical motion on support, decides
    /// whether the crystal is close and slow enough to lock to its cell, and otherwise keeps it
    /// rolling. snapped is cleared and the unsnapped count raised first, then undone if the crystal
    /// settles, so the counter stays balanced across calls.
    /// </summary>
    public void Settle()
    {
		if (destroyed)
			return;
		
        // Nearest column index, columns being 1.5 longest radii apart; with a longest radius of 1,
        // x = 1.4 gives round(0.93) = 1.
        float temp = Mathf.Round(transform.position.x / (manager.longestHexagonRadius * 1.5f));

		float epsilon = 0.3f;
		// Within half a longest radius of the column centre, and resting on a crystal below or on
		// both lower diagonals, the vertical speed is cleared so the crystal can settle.
		if (Mathf.Abs(transform.position.x - temp * manager.longestHexagonRadius * 1.5f) < manager.longestHexagonRadius * 0.5f)
		{
			if ((neighbours[1] != null && IsTouching(neighbours[1], 1, epsilon)) || (neighbours[0] != null && neighbours[2] != null && IsTouching(neighbours[0], 0, epsilon) && IsTouching(neighbours[2], 2, epsilon)))
	   			GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0f);
		}



        if (snapped == true && boundaryType == 0)
            manager.numberOfUnsnapped++;

        snapped = false;



        // Divides the transform displacement since the last call by Time.deltaTime; lastPos is
        // updated at the end of this method.
        velocity = ((Vector2)transform.position - lastPos) / Time.deltaTime;


        bool settled = false;

        // Locking is tried when the body is slower than cVelocityTreshold scaled by timeScale, has
        // no vertical speed, or falls straight down slower than cGravityMagnitude * timeScale *
        // gravityScale / 15.
        if (GetComponent<Rigidbody2D>().velocity.magnitude < manager.cVelocityTreshold * Time.timeScale || GetComponent<Rigidbody2D>().velocity.y == 0 || (GetComponent<Rigidbody2D>().velocity.x == 0 && GetComponent<Rigidbody2D>().velocity.y > -manager.cGravityMagnitude * Time.timeScale * (GetComponent<Rigidbody2D>().gravityScale * 0.066666f) && GetComponent<Rigidbody2D>().velocity.y < 0))
        {
            // Odd columns are offset by one shortest radius, so their rows are odd and rows in
            // even columns are even; with shortest radius 0.866, column 1 and y = 0.9 give
            // round((0.866 + 0.9) / 1.732) = 1, times 2 minus 1 = row 1, real y 0.866.
            Vector2 stationaryPosition = new Vector2(temp, Mathf.Round((((temp % 2f) * manager.shortestHexagonRadius + transform.position.y) / (manager.shortestHexagonRadius * 2f))) * 2 - (temp % 2));
            Vector2 realPosition = new Vector2(stationaryPosition.x * manager.longestHexagonRadius * 1.5f, stationaryPosition.y * manager.shortestHexagonRadius);

            // Locks only within cSnapTreshold of the cell centre, and not while the manager is
            // generating a line, except for boundary pieces.
            settled = ((Vector3)realPosition - transform.position).magnitude < manager.cSnapTreshold && (!manager.lineGenerationInProgress || boundaryType > 0);

            if (settled)
            {
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;

                // The transform is moved only when an unsnapped crystal lands in a cell other than
                // the one it had.
                if (!snapped && hexPosition != manager.TransformToHexCoord(stationaryPosition))
                    transform.position = new Vector2(stationaryPosition.x * manager.longestHexagonRadius * 1.5f, stationaryPosition.y * manager.shortestHexagonRadius);

                if (!snapped && boundaryType == 0)
                    manager.numberOfUnsnapped--;
                snapped = true;
                adjusted = false;



                hexPosition = manager.TransformToHexCoord(stationaryPosition);

                // Landing can crush a chain, but only for active, uncovered crystals while chain
                // reactions are on, the board is not frozen and the game is ready.
                if (manager.chainReactions && isPartOfActiveCrystals && !manager.freezeON && manager.gameReady && rockLevel == 0)
                {
                    // The move must be sideways (x changed) or toward a smaller y, and the crystal
                    // must already have snapped once or be flagged to crush from the start.
                    if ((hexPosition - lastHexPosition).x != 0 || (hexPosition - lastHexPosition).y < 0)
                    {
                        if (lastHexPosition != new Vector3(0, 0, 0))
                        {
                            if (snappedFirstTime == true || crushingFromBeginning == true)
                            {
                                manager.CrushChain(manager.FindChain(this, hexPosition), hexPosition, true);
                            }
                        }
                    }
                }


				if (snappedFirstTime == false && hexPosition.y - hexPosition.z <= 21)
					snappedFirstTime = true;
            }
        }

        if (!settled)
        {
			//ROTOLAMENTO
            if (GetComponent<Rigidbody2D>().velocity.y <= 0)
            {
                if (GetComponent<Rigidbody2D>().velocity.magnitude < manager.cMinMagnitude && !manager.gamePaused && !manager.lineGenerationInProgress)
                {
                    if (GetComponent<Rigidbody2D>().velocity.magnitude > 0)
                    {
						if (!manager.lineGenerationInProgress)
						{
							// Raises horizontal speed so the total equals cMinMagnitude, keeping
							// vy and the sign of vx: with cMinMagnitude 2 and velocity (0.5, -1),
							// vx becomes sqrt(4 - 1) = 1.732. A zero vx is divided by 1 instead
							// and stays zero.
							GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sqrt(manager.cMinMagnitude * manager.cMinMagnitude - GetComponent<Rigidbody2D>().velocity.y * GetComponent<Rigidbody2D>().velocity.y) * (GetComponent<Rigidbody2D>().velocity.x / (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) != 0 ? Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) : 1)), GetComponent<Rigidbody2D>().velocity.y);
							// A crystal resting on one below while rolling left is sent right once
							// with no vertical speed; adjusted is cleared again when it snaps.
							if (neighbours[1] != null && IsTouching(neighbours[1], 1, 0.2f) && adjusted == false)
							{
								if (GetComponent<Rigidbody2D>().velocity.x < 0)
								{
									GetComponent<Rigidbody2D>().velocity = new Vector2(-GetComponent<Rigidbody2D>().velocity.x, 0);
									adjusted = true;
								}
							}
						}
                    }
					else if (GetComponent<Rigidbody2D>().velocity.magnitude == 0 && !snapped)
					{
						// A fully stopped, unsnapped crystal is nudged right at the minimum speed.
						GetComponent<Rigidbody2D>().velocity = new Vector2(manager.cMinMagnitude, 0);
					}
                }
            }
        }



		// Kept for the movement checks and the velocity calculation of the next call.
		lastHexPosition = hexPosition;
		lastPos = transform.position;
	}




    /// <summary>
    /// Fires a dark rune once its cover is cleared: spawns the rune effect at this crystal's x and
    /// y, keeping the prefab's z, covers the crystal with one rock level, turns it normal so it
    /// cannot fire again, starts its glow, and lets the manager start the effect and its timer.
    /// </summary>
    void ActivateDarkRune()
    {

        GameObject rune = (GameObject)Instantiate(manager.darkRunePrefab);
        rune.transform.position = new Vector3(transform.position.x, transform.position.y, rune.transform.position.z);

        if (type == Type.darkMono)
        {
            // AddRockLevel runs before type is reset, and the new level is nonzero, so CoverByRock
            // does not call back into this method.
            AddRockLevel(1);

            glowing = Type.darkMono;
            type = Type.normal;

            manager.DrainColors(this);
            manager.containsMono = false;
            manager.AddTimer(manager.monoDuration, new Color(0.5f, 0.5f, 0.5f), manager.darkRunePrefab.GetComponent<SpriteRenderer>().sprite, Timer.Type.Mono);
            colorDrained = true;
            // Must match the manager's activation time checked in FixedUpdate, otherwise the glow
            // is cleared on the next step.
            glowingStartTime = manager.monoTimeActivated;
        }
        else if (type == Type.darkRockOn)
        {
            AddRockLevel(1);

            glowing = Type.darkRockOn;
            type = Type.normal;

            manager.RockOn(this);
            manager.containsRockOn = false;
            manager.AddTimer(manager.rockOnDuration, new Color(0.7f, 0.3f, 0.3f), manager.darkRunePrefab.GetComponent<SpriteRenderer>().sprite, Timer.Type.RockOn);
            // Marking this crystal as handled and rock-added keeps FixedUpdate from adding another
            // rock, and lets the end of the effect remove the level again.
            timeOfLastRockOn = manager.rockOnTimeActivated;
            rockAdded = true;
            glowingStartTime = manager.rockOnTimeActivated;
        }
    }

    /// <summary>
    /// Relative changes go through CoverByRock, which clamps the result.
    /// </summary>
    public void AddRockLevel(int level)
    {
        CoverByRock(rockLevel + level);
    }
    public void RemoveRockLevel(int level)
    {
        // A permanent rock (rockAdded false) rolls for a smart bomb; a nonzero roll n awards
        // SmartBombType n - 1 at this crystal.
        int temp = manager.SmartBombOccurenceProbability();
        if (rockLevel > 0 && rockAdded == false && temp != 0)
        {
            manager.AddNewSmartBombToSlot((GameManager.SmartBombType)temp - 1, transform.position);
        }


        // Breaking the permanent rock of a glowing rune crystal ends its effect early: mono by
        // resetting its activation time and zeroing its timer; rock-on first removes the temporary
        // rock from every active crystal of the current activation.
        if (rockAdded == false)
        {
            if (glowing == Type.darkMono)
            {
                manager.monoTimeActivated = 0;

                Timer mono = manager.timers.Find(x => x.type == Timer.Type.Mono);
                if (mono != null)
                    mono.SetCountDown(0);
            }
            else if (glowing == Type.darkRockOn)
            {
                List<Crystal> find = manager.activeCrystals.FindAll(x => x.timeOfLastRockOn == manager.rockOnTimeActivated && x.rockAdded == true);
                foreach (Crystal c in find)
                {
                    if (c == null || c.destroyed) { continue; }
                    c.RockOn(false);
                }


                manager.rockOnTimeActivated = 0;

                Timer rock = manager.timers.Find(x => x.type == Timer.Type.RockOn);
                if (rock != null)
                    rock.SetCountDown(0);
            }

            glowing = Type.normal;
        }

        CoverByRock(rockLevel - level);
    }


    /// <summary>
    /// Sets an absolute rock level clamped to 0..maxRockLevel (with a maximum of 3, 2 + 2 gives 3
    /// and -1 gives 0) and updates the sprite; rockSprites is indexed by the level itself.
    /// </summary>
    public void CoverByRock(int i)
    {
        if (i > manager.maxRockLevel)
            i = manager.maxRockLevel;

        if (i < 0)
            i = 0;


        rockLevel = i;

        if (rockLevel == 0)
        {
            // Clearing the last level of a rune crystal fires its effect.
            if (type == Type.darkMono || type == Type.darkRockOn)
            {
                ActivateDarkRune();
            }

            if (colorDrained == true)
                spriteRenderer.color = manager.monoColor;
            else
                spriteRenderer.color = Color.white;

            spriteRenderer.sprite = manager.hexSprites[hexSpriteIndex];

            return;
        }


        spriteRenderer.sprite = manager.rockSprites[rockLevel];


        // A glowing crystal keeps its pulsing tint instead of white.
        if (glowing == Type.normal)
            spriteRenderer.color = Color.white;
    }

    /// <summary>
    /// A covered crystal loses one rock level instead of being destroyed; otherwise it is destroyed
    /// once, the destroyed flag guarding against repeated calls.
    /// </summary>
    public void Crush()
    {
        manager.timeOfLastChange = Time.time;

        if (rockLevel > 0)
        {
            // Clearing rockAdded first makes the removal count as a permanent rock, so it can give
            // a smart bomb or end a rune effect.
            rockAdded = false;
            RemoveRockLevel(1);
        }
        else
        {
            if (destroyed == true)
                return;

            destroyed = true;

            if (snapped == false)
                manager.numberOfUnsnapped--;



            // If it was the pending first pick of a tap swap, the swap is cancelled and the board
            // unfrozen; the check reads the last entry, so the list is expected to be non-empty
            // while a switch is in progress.
            if (manager.switchControlInProgress == true && manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1] == this)
            {
                manager.switchControlInProgress = false;
                manager.switchControlFirstSelected.Remove(this);

                if (manager.waitToRest == true)
                    manager.FreezeCrystals(false);
            }

            if (manager.smartBombDraggingInProgress && manager.smartBombDragTarget == this)
                manager.smartBombDragTarget = null;


            // Taken out of the active list at once; in puzzle mode, removing the last crystal ends
            // the game.
            manager.activeCrystals.Remove(this);

            if (manager.puzzleModeEnabled == true && manager.activeCrystals.Count == 0)
                manager.GameOver();


            // The GameObject itself is removed later by the Destroy coroutine.
            StartCoroutine(Destroy());
        }
    }

    /// <summary>
    /// Starts a selection on this crystal. An unsnapped board is forced to settle first. The press
    /// is ignored while a wait-to-rest board is still moving, and for unsnapped, animating, covered
    /// or already swapping crystals, during another drag, or while a tap swap is being finished.
    /// </summary>
    public void OnPointerDown()
    {
		if (manager.gameOver || manager.gamePaused)
			return;

        if (boundaryType > 0)
            return;


		if (!snapped || (!manager.allSnapped && manager.waitToRest)) 
		{
 			manager.TryBruteForceSettle();
		}

		if (manager.waitToRest && !manager.allSnapped)
			return;



        if (!snapped || isActive > 0)
            return;

        if (rockLevel > 0)
            return;

        if (manager.drawControlInProgress == true)
            return;

        if (crystalToSwap != null)
            return;

        if (manager.waitToRest == true && manager.switchControlFirstSelected.Count > 0 && manager.switchControlInProgress == false)
            return;


        // The shrink size shows which kind of selection started: switch modes use
        // cSwitchMiniatureFactor and draw mode cDrawMiniatureFactor; phase 0 has no follow-up.
        if (manager.controlMode == GameManager.ControlMode.drawAndSwitch || manager.controlMode == GameManager.ControlMode.switchMode)
            StartCoroutine(AlterScale(manager.cSwitchMiniatureFactor, 0, true));
        else if (manager.controlMode == GameManager.ControlMode.drawMode)
            StartCoroutine(AlterScale(manager.cDrawMiniatureFactor, 0, true));



        if (manager.waitToRest == true)
            manager.FreezeCrystals(true);


        // The drag lives in the manager's shared list, which OnPointerEnter extends and
        // OnPointerUp resolves.
        manager.drawControlInProgress = true;
        manager.controlChainSelected.Add(this);
    }
    /// <summary>
    /// Resolves the gesture in manager.controlChainSelected: one crystal is a tap, two crystals of
    /// different colours a swap, more than two a crush attempt; the list is cleared at the end in
    /// every case.
    /// </summary>
    public void OnPointerUp()
    {
		if (manager.gameOver || manager.gamePaused)
			return;



        manager.ActionAfterUserInput();







        // On a tap in a switch mode, the first tap picks this crystal, and the second either swaps
        // it with the first pick or moves the pick.
        if (manager.controlChainSelected.Count == 1 && destroyed == false)
        {
            if (manager.controlMode == GameManager.ControlMode.drawAndSwitch || manager.controlMode == GameManager.ControlMode.switchMode)
            {
				if (manager.switchControlInProgress == false)
				{
                    if (manager.waitToRest == true)
                        manager.FreezeCrystals(true);


					manager.switchControlInProgress = true;
					manager.switchControlFirstSelected.Add(this);
					

					if (manager.controlMode == GameManager.ControlMode.switchMode)
						StartCoroutine(AlterScale(manager.cSwitchMiniatureFactor, 0, true));
				}
				else
				{
					manager.switchControlInProgress = false;

					// The second tap swaps only with an adjacent crystal of another colour;
					// AlterScale phase 1 then starts Swap with this crystal as c1.
					if (manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1].DistanceToCrystal(this) == 1 && manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1].color != this.color && crystalToSwap == null)
					{
						crystalToSwap = manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1];
						manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1].crystalToSwap = this;
						StartCoroutine(AlterScale(manager.cSwitchMiniatureFactor, 1, true));
					}
					else
					{
						// Otherwise the first pick is scaled back and removed from the queue by
						// phase 2; tapping a different crystal makes it the new first pick, while
						// tapping the same one only deselects.
						StartCoroutine(manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1].AlterScale(1, 2, true));

                        if (manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1].DistanceToCrystal(this) != 0)
                        {
                            if (manager.waitToRest == true)
                                manager.FreezeCrystals(true);


                            manager.switchControlInProgress = true;
                            manager.switchControlFirstSelected.Add(this);
                        }
					}
				}
            }
            else
            {
                if (manager.waitToRest == true)
                    manager.FreezeCrystals(true);

                // In draw mode a tap only undoes the shrink, and phase 3 unfreezes the board.
                StartCoroutine(AlterScale(1, 3, false));
			}
        }
        if (manager.drawControlInProgress == true)
        {
            if (manager.controlMode == GameManager.ControlMode.drawAndSwitch || manager.controlMode == GameManager.ControlMode.switchMode)
            {
                // A dragged pair of different colours swaps only if the two are at hex distance 1
                // and the manager confirms they touch by position; the first is queued so that
                // phase 4 can remove it after the swap.
                if (manager.controlChainSelected.Count == 2 && manager.controlChainSelected[0].color != manager.controlChainSelected[1].color)
                {
                    if (!manager.controlChainSelected[0].destroyed && !manager.controlChainSelected[1].destroyed && manager.controlChainSelected[0].DistanceToCrystal(manager.controlChainSelected[1]) == 1 && manager.AreTheyRealNeighboursByPosition(manager.controlChainSelected[0], manager.controlChainSelected[1]))
                    {
                        if (manager.waitToRest == true)
                            manager.FreezeCrystals(true);


                        manager.switchControlFirstSelected.Add(manager.controlChainSelected[0]);

                        manager.controlChainSelected[0].crystalToSwap = manager.controlChainSelected[1];
                        manager.controlChainSelected[1].crystalToSwap = manager.controlChainSelected[0];


                        // Phase 1 runs on the second crystal, so Swap moves it as c1 and it later
                        // receives phase 4.
                        StartCoroutine(manager.controlChainSelected[1].AlterScale(manager.cSwitchMiniatureFactor, 1, true));
                    }
                    else
                    {
                        if (manager.waitToRest == true)
                            manager.FreezeCrystals(true);


                        StartCoroutine(manager.controlChainSelected[0].AlterScale(1, 3, false));
                        StartCoroutine(manager.controlChainSelected[1].AlterScale(1, 0, false));
                    }
                }
            }


            // Two crystals of one colour, or a pair in draw mode, are too short to crush and are
            // scaled back.
            if ((manager.controlChainSelected.Count == 2 && manager.controlChainSelected[0].color == manager.controlChainSelected[1].color) || manager.controlMode == GameManager.ControlMode.drawMode)
            {
                if (manager.controlChainSelected.Count == 2)
                {
                    if (manager.waitToRest == true)
                        manager.FreezeCrystals(true);


                    StartCoroutine(manager.controlChainSelected[0].AlterScale(1, 3, false));
                    StartCoroutine(manager.controlChainSelected[1].AlterScale(1, 0, false));
                }
            }


            // A longer chain is crushed only if each consecutive pair touches by position and none
            // is destroyed; the manager is told about the whole chain before each crystal is
            // crushed.
            if (manager.controlChainSelected.Count > 2)
            {
                bool flag = true;

                for (int temp = 0; temp < manager.controlChainSelected.Count - 1; temp++)
                {
                    if (manager.AreTheyRealNeighboursByPosition(manager.controlChainSelected[temp], manager.controlChainSelected[temp + 1]) == false || manager.controlChainSelected[temp].destroyed == true)
                    {
                        flag = false;
                        break;
                    }
                }

                if (manager.controlChainSelected[manager.controlChainSelected.Count - 1].destroyed == true)
                    flag = false;



                if (flag == true)
                {
                    manager.ActionAfterCrushingSeveralCrystals(manager.controlChainSelected, true);

                    foreach (Crystal c in manager.controlChainSelected)
                    {
                        c.Crush();
                    }
                }
                else
                {
                    if (manager.waitToRest == true)
                        manager.FreezeCrystals(true);


                    // A rejected chain is scaled back, the first crystal with phase 3 so the board
                    // is unfrozen.
                    StartCoroutine(manager.controlChainSelected[0].AlterScale(1, 3, false));
                    foreach (Crystal c in manager.controlChainSelected.GetRange(1, manager.controlChainSelected.Count - 1))
                    {
                        StartCoroutine(c.AlterScale(1, 0, false));
                    }
                }
            }

            if (manager.waitToRest == true)
                manager.FreezeCrystals(false);


            manager.drawControlInProgress = false;
        }
        manager.controlChainSelected.Clear();
    }


    /// <summary>
    /// Leaving a crystal drops it as the smart bomb drag target.
    /// </summary>
    public void OnPointerExit()
    {
		if (manager.gameOver || manager.gamePaused)
			return;

        if (manager.smartBombDraggingInProgress && manager.smartBombDragTarget == this)
            manager.smartBombDragTarget = null;
    }

    /// <summary>
    /// Extends or trims the drag chain as the pointer moves over this crystal; the selection
    /// changes only while a drag is in progress.
    /// </summary>
    public void OnPointerEnter()
    {
		if (manager.gameOver || manager.gamePaused)
			return;



        if (boundaryType > 0)
            return;

        if (rockLevel > 0)
            return;


        int temp = manager.controlChainSelected.FindIndex(x => x == this);
        // An animating crystal can be entered only if it is already in the chain.
        if (isActive > 0 && temp == -1)
            return;



        if (manager.drawControlInProgress == true)
        {
            //aggiusta il tutto
            if (manager.switchControlInProgress == true)
            {
                // Dragging cancels a pending tap-swap pick and scales it back through phase 2.
                manager.switchControlInProgress = false;

                StartCoroutine(manager.switchControlFirstSelected[manager.switchControlFirstSelected.Count - 1].AlterScale(1, 2, false));
            }




            // Coming back to a crystal already in the chain cuts everything after it: with chain
            // A, B, C, D, re-entering B shrinks C and D back and leaves A, B.
            if (temp != -1)
            {
                foreach (Crystal c in manager.controlChainSelected.GetRange(temp + 1, manager.controlChainSelected.Count - temp - 1))
                {
                    StartCoroutine(c.AlterScale(1, 0, false));
                }

                manager.controlChainSelected.RemoveRange(temp + 1, manager.controlChainSelected.Count - temp - 1);
            }



            // A crystal is appended only at hex distance 1 from the end of the chain.
            if (manager.controlChainSelected[manager.controlChainSelected.Count - 1].DistanceToCrystal(this) == 1)
            {
                if (crystalToSwap != null)
                    return;

                // Once the chain has two crystals, new ones must match both, so a pair of
                // different colours cannot grow; in switch modes a second crystal of another
                // colour is still allowed, forming a swap pair.
                if (manager.controlChainSelected.Count > 1 && (color != manager.controlChainSelected[0].color || color != manager.controlChainSelected[1].color))
                    return;

                if (manager.controlMode == GameManager.ControlMode.drawMode && color != manager.controlChainSelected[0].color)
                    return;

                // Switch mode allows at most a pair.
                if (manager.controlMode == GameManager.ControlMode.switchMode && manager.controlChainSelected.Count == 2)
                    return;



                manager.controlChainSelected.Add(this);
                manager.PlayPathLinkSound();
            }


            // In switch modes a single crystal or a different-coloured pair is shown at the switch
            // size; anything else at the draw size.
            if (((manager.controlChainSelected.Count == 2 && manager.controlChainSelected[0].color != manager.controlChainSelected[1].color) || manager.controlChainSelected.Count == 1) && (manager.controlMode == GameManager.ControlMode.switchMode || manager.controlMode == GameManager.ControlMode.drawAndSwitch))
            {
                foreach (Crystal c in manager.controlChainSelected)
                {
                    StartCoroutine(c.AlterScale(manager.cSwitchMiniatureFactor, 0, true));
                }
            }
            else
            {
                foreach (Crystal c in manager.controlChainSelected)
                {
                    StartCoroutine(c.AlterScale(manager.cDrawMiniatureFactor, 0, true));
                }
            }





        }
    }


    /// <summary>
    /// Cube-coordinate hex distance: half the sum of the absolute component differences, so (0,0,0)
    /// to (2,-1,-1) gives 4 / 2 = 2; the int cast truncates any fraction.
    /// </summary>
    public int DistanceToCrystal(Crystal c)
    {
        return (int)((Mathf.Abs(c.hexPosition.x - this.hexPosition.x) + Mathf.Abs(c.hexPosition.y - this.hexPosition.y) + Mathf.Abs(c.hexPosition.z - this.hexPosition.z)) / 2f);
    }
    public int DistanceToCrystal(Vector3 v)
    {
        return (int)((Mathf.Abs(v.x - this.hexPosition.x) + Mathf.Abs(v.y - this.hexPosition.y) + Mathf.Abs(v.z - this.hexPosition.z)) / 2f);
    }


    /// <summary>
    /// Rebuilds the polygon collider as a hexagon with vertices at left and right, using cColliderA
    /// as its longest radius scaled by cColliderThreshold; with 1 and 0.9 the vertices lie at
    /// (±0.9, 0) and (±0.45, ±0.779).
    /// </summary>
    public void FixCollider()
    {
        float hexagonRadius = manager.cColliderA;
        float thresHold = manager.cColliderThreshold;


        PolygonCollider2D col = GetComponent<PolygonCollider2D>();

        Vector2[] points = new Vector2[6];

        float cosHalf = hexagonRadius * 0.5f;
        float sin = Mathf.Sqrt(3f);
        float sinHalf = sin * thresHold;

        points[0] = new Vector2(cosHalf * thresHold, cosHalf * sinHalf);
        points[1] = new Vector2(hexagonRadius * thresHold, 0 * thresHold);
        points[2] = new Vector2(cosHalf * thresHold, -cosHalf * sinHalf);
        points[3] = new Vector2(-cosHalf * thresHold, -cosHalf * sinHalf);
        points[4] = new Vector2(-hexagonRadius * thresHold, 0 * thresHold);
        points[5] = new Vector2(-cosHalf * thresHold, cosHalf * sinHalf);

        col.points = points;
    }
    /// <summary>
    /// Places the crystal at grid column x and row y: sqrt(3)·R/2·sqrt(3) is 1.5 R per column and
    /// sqrt(3)·R/2 per row, so with R = 1, (2, 3) lands at (3, 2.598).
    /// </summary>
    public void SetPosition(int x, int y)
    {
        GameManager manager = Camera.main.GetComponent<GameManager>();
        float sin = Mathf.Sqrt(3);
        transform.position = new Vector2(x * (manager.longestHexagonRadius * 0.5f * sin) * sin, y * (manager.longestHexagonRadius * 0.5f * sin));
    }



    /// <summary>
    /// Hides the crystal and takes it out of physics at once, but keeps the GameObject for five
    /// seconds before destroying it.
    /// </summary>
    IEnumerator Destroy()
    {
		if (iceCover != null)
			Destroy(iceCover);

		spriteRenderer.enabled = false;
        GetComponent<Collider2D>().enabled = false;
        GetComponent<Rigidbody2D>().Sleep();
		GetComponent<Rigidbody2D>().isKinematic = true;


		yield return new WaitForSeconds(5f);


		// A drag still open with this crystal at its start is cancelled.
		if (manager.drawControlInProgress && manager.controlChainSelected[0] == this)
		{
			manager.drawControlInProgress = false;
			manager.controlChainSelected.Clear();
		}

        Destroy(gameObject);
    }

    /// <summary>
    /// Animates the uniform scale of the sprite child toward requiredScale at 3 units per second,
    /// then runs a follow-up chosen by phase: 1 starts Swap, 2 dequeues the oldest switch pick and
    /// unfreezes, 3 unfreezes, 4 dequeues, unfreezes and auto-crushes, 5 auto-crushes. The
    /// follow-up runs even when the crystal is destroyed and the animation is skipped.
    /// </summary>
    public IEnumerator AlterScale(float requiredScale, int phase, bool force)
    {
        if (this != null && destroyed == false)
        {
            // A forced call stamps the current frame, while unforced calls reuse the last stamp,
            // so a forced call in a later frame makes earlier loops stop at their next check.
            if (force)
                lastCoroutineTime = Time.frameCount;

            int frameCount = lastCoroutineTime;


            // Waits for other forced animations or a swap on this crystal to end before reading
            // the start scale.
            while (isActive > 0) { yield return null; }

            float defaultScale = 1;
            float speed = 3;
            float initialScale = transform.FindChild("SpriteChild").transform.localScale.x / defaultScale;
            float currentScale = initialScale;



            // A forced animation blocks other calls and pointer input until it ends.
            if (force)
                isActive++;


            while (Mathf.Abs(currentScale - initialScale) < Mathf.Abs(requiredScale - initialScale) && (requiredScale - initialScale) != 0 && lastCoroutineTime <= frameCount)
            {
                float offset = speed * Time.deltaTime;
                // Dividing by manager.slowMotionTimeScale makes each step larger while slow motion
                // is on.
                if (manager.slowMotionON == true)
                    offset /= manager.slowMotionTimeScale;

                // Steps toward the target: from 1 toward 0.8 at 60 frames per second, each step is
                // 0.05, so it reaches 0.8 after about four frames, with any overshoot clamped to
                // the target.
                currentScale += offset * ((requiredScale - initialScale) / Mathf.Abs((requiredScale - initialScale)));


                if (Mathf.Abs(currentScale - initialScale) > Mathf.Abs(requiredScale - initialScale))
                    currentScale = requiredScale;


                gameObject.transform.FindChild("SpriteChild").transform.localScale = new Vector3(currentScale * defaultScale, currentScale * defaultScale, 1);
                if (iceCover != null)
                    iceCover.transform.localScale = new Vector3(currentScale * defaultScale, currentScale * defaultScale, 1);

                yield return null;

                if (destroyed == true)
                    break;
            }



            if (force)
                isActive--;
        }


        switch (phase)
        {
            // Phase 1 adds the isActive level that Swap removes as its second decrement of c1.
            case 1:

                this.isActive++;
                StartCoroutine(Swap(this, crystalToSwap));

                break;



            case 2:

                // Removes the oldest queued pick, which the tap and drag paths add before a swap
                // or reselection.
                manager.switchControlFirstSelected.RemoveAt(0);

                if (manager.waitToRest == true)
                    manager.FreezeCrystals(false);
                break;

            case 3:
                if (manager.waitToRest == true)
                    manager.FreezeCrystals(false);
                break;

            case 4:

                manager.switchControlFirstSelected.RemoveAt(0);

                if (manager.waitToRest == true)
                    manager.FreezeCrystals(false);

                // After a swap, the moved crystal looks for a chain at its new cell when autoCrush
                // is on and the board is not frozen.
                if (manager.autoCrush == true && manager.freezeON == false && destroyed == false)
                    manager.CrushChain(manager.FindChain(this.GetComponent<Crystal>(), hexPosition), hexPosition, true);

                break;

            case 5:
                if (manager.autoCrush == true && manager.freezeON == false && destroyed == false)
                    manager.CrushChain(manager.FindChain(this.GetComponent<Crystal>(), hexPosition), hexPosition, true);

                break;
        }
    }

    /// <summary>
    /// Exchanges two crystals: hidden placeholder crystals hold both cells while the real ones,
    /// made kinematic and without colliders, slide toward each other; then cells, velocities and
    /// neighbour arrays are exchanged and the two crystals run scale phases 4 and 5.
    /// </summary>
    IEnumerator Swap(Crystal c1, Crystal c2)
    {
        manager.PlaySwapSound();


        Vector2 v1 = c1.GetComponent<Rigidbody2D>().velocity;
        Vector2 v2 = c2.GetComponent<Rigidbody2D>().velocity;

        // Placeholders are marked active and snapped, so they take no input and are not counted as
        // unsnapped at the start.
        GameObject inv1 = (GameObject)Instantiate(manager.crystalPrefab);
        inv1.transform.position = c1.transform.position;
        inv1.GetComponent<Crystal>().FixCollider();
        inv1.transform.FindChild("SpriteChild").GetComponent<SpriteRenderer>().enabled = false;
        inv1.GetComponent<Crystal>().isActive = 1;
        inv1.GetComponent<Crystal>().snapped = true;

        GameObject inv2 = (GameObject)Instantiate(manager.crystalPrefab);
        inv2.transform.position = c2.transform.position;
        inv2.GetComponent<Crystal>().FixCollider();
        inv2.transform.FindChild("SpriteChild").GetComponent<SpriteRenderer>().enabled = false;
        inv2.GetComponent<Crystal>().isActive = 1;
        inv2.GetComponent<Crystal>().snapped = true;

        manager.invisibleSwappingCrystals.Add(inv1);
        manager.invisibleSwappingCrystals.Add(inv2);



        c1.isActive++;
        c2.isActive++;

        c1.GetComponent<Collider2D>().enabled = false;
        c2.GetComponent<Collider2D>().enabled = false;

        c1.GetComponent<Rigidbody2D>().isKinematic = true;
        c2.GetComponent<Rigidbody2D>().isKinematic = true;



        // Both slide at 40 units per second, the last step cut to the remaining distance: a gap of
        // 1.732 at 60 frames per second moves 0.667, then 0.667, then 0.399.
        float speed = 40;
        Vector3 direction1 = (c2.gameObject.transform.position - c1.gameObject.transform.position).normalized;
        Vector3 direction2 = (c1.gameObject.transform.position - c2.gameObject.transform.position).normalized;
        float restDist = (c1.gameObject.transform.position - c2.gameObject.transform.position).magnitude;
        while (restDist > 0)
        {
            float offset = speed * Time.deltaTime;
            if (manager.slowMotionON == true)
                offset /= manager.slowMotionTimeScale;


            if (restDist > offset)
                restDist -= offset;
            else
            {
                offset = restDist;
                restDist = 0;
            }

            c1.gameObject.transform.position = c1.gameObject.transform.position + direction1 * offset;
            c2.gameObject.transform.position = c2.gameObject.transform.position + direction2 * offset;

            yield return null;
        }



        // Exchanges the two cube coordinates without a temporary: with a and b, c1 becomes a+b, c2
        // becomes (a+b)-b = a, and c1 becomes (a+b)-a = b. The last positions are set to match, so
        // Settle does not see the exchange as a move.
        c1.hexPosition += c2.hexPosition;
        c2.hexPosition = c1.hexPosition - c2.hexPosition;
        c2.lastHexPosition = c2.hexPosition;
        c1.hexPosition = c1.hexPosition - c2.hexPosition;
        c1.lastHexPosition = c1.hexPosition;



        c1.GetComponent<Rigidbody2D>().isKinematic = false;
        c2.GetComponent<Rigidbody2D>().isKinematic = false;

        // Each crystal continues with the other's velocity from before the swap.
        c1.GetComponent<Rigidbody2D>().velocity = v2;
        c2.GetComponent<Rigidbody2D>().velocity = v1;



        if (!c1.destroyed)
            c1.GetComponent<Collider2D>().enabled = true;
        if (!c2.destroyed)
            c2.GetComponent<Collider2D>().enabled = true;



        // c1 gives back two levels: the one taken above and the one added by AlterScale phase 1
        // before this coroutine started.
        c1.isActive--;
        c1.isActive--;
        c2.isActive--;

        manager.invisibleSwappingCrystals.Remove(inv1);
        manager.invisibleSwappingCrystals.Remove(inv2);


        // A placeholder that became unsnapped while in place was counted in numberOfUnsnapped, so
        // the count is corrected before it is destroyed.
        if (inv1.GetComponent<Crystal>().snapped == false)
            manager.numberOfUnsnapped--;
        if (inv2.GetComponent<Crystal>().snapped == false)
            manager.numberOfUnsnapped--;


        Destroy(inv1);
        Destroy(inv2);





        // The array references themselves are exchanged, to match the exchanged cells.
        Crystal[] tempArray = c1.neighbours;
        c1.neighbours = c2.neighbours;
        c2.neighbours = tempArray;

		c1.crystalToSwap = null;
		c2.crystalToSwap = null;


		// c1 gets phase 4, which also removes the queued swap pick; c2 gets phase 5.
		StartCoroutine(c1.AlterScale(1, 4, false));
        StartCoroutine(c2.AlterScale(1, 5, false));
    }
}

}
