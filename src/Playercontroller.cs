/*
 * Drives the map avatar and the map camera. Start sets the walk target currentDay from the user's
 * zing day and finds the camera and Main_Screen. Each Update scrolls the camera on single touches
 * and clamps it to the map, and handles debug shortcuts in debug builds. It then walks the avatar
 * along x to currentDay. Once there, the avatar turns and walks along z to the left, centre or
 * right stop chosen by goLeft, goCenter or goRight. Reaching the day clears MCP.isNewZingDay.
 * DOGUI shows the arrival message and turns the avatar back.
 */
using UnityEngine;

public class PlayerController : MenuScreen
{
	// Properties
	public Animator anim;
	public Transform avCapsule;
	public GameObject playerCam;
	public int currentDay = 0;
	/// <summary>
	/// The left walk moves toward +z until z exceeds leftOnDay. The right walk moves toward -z
	/// until z drops below rightOnDay.
	/// </summary>
	public float leftOnDay = 0.0f;
	public float rightOnDay = 0.0f;
	/// <summary>
	/// Set once the avatar has been rotated for the current move, so the rotation in Update is
	/// applied only on the first frame of the move.
	/// </summary>
	public bool hasTurned = false;
	public bool arrived = false;
	public bool goLeft = false;
	public bool goCenter = false;
	public bool goRight = false;
	public bool atZingDay = false;
	public bool triggeredMove = false;
	public bool isMoving = false;
	public bool hasTrippedMessage = false;
	public Main_Screen mainScreen;
	
	private GameObject camGo;	
	
	void Start()
	{
		Init();
		// For example, on zing day 2 the avatar walks until its x reaches 3 ×
		// World.tilesPerZingDayX.
		currentDay = (MCP.userInfo.currentZingDay + 1) * World.tilesPerZingDayX;
		if(camGo == null)
		{
			camGo = GameObject.FindGameObjectWithTag("Player");
		}
		
		if(mainScreen == null)
		{
			mainScreen = GameObject.FindGameObjectWithTag("MapCamera").GetComponent<Main_Screen>();
		}
	}
	
	/// <summary>
	/// Clears goLeft and goRight but not goCenter. It also clears hasTurned, so the next move
	/// rotates again. 90° on y is the facing also used after a centre arrival.
	/// </summary>
	public void ResetRotation()
	{
		goLeft = false;
		goRight = false;
		
		hasTurned = false;
		avCapsule.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
	}
	
	void Update()
	{		
		// Do Map Movement
		if(!MCP.isTutorial && !ArePopupsVisible())
		{
			if(Input.touchCount == 1 && !mainScreen.homeClicked)
			{
				HandleTouch();
				// Camera x is -0.005 × scrollPosition.x. For example, a scroll of 400 puts the
				// camera at x = -2.
				camGo.transform.localPosition = new Vector3(-(scrollPosition.x * 0.005f), 0.0f, 0.0f);
			}
		}
		//a float is an imprecise thing, so we don't want it going over the edge
		if(camGo.transform.localPosition.x > 0.0f)
		{
            camGo.transform.localPosition = new Vector3(0, camGo.transform.localPosition.y, camGo.transform.localPosition.z);
            // Keeps scrollPosition matching the clamped camera, so further scrolling starts from
            // the edge.
            scrollPosition.x = 0;
		}
		//if we're at the edge, set it to the edge and unseen
		if(camGo.transform.localPosition.x < -((MCP.userInfo.currentZingDay * World.tilesPerZingDayX) + 3))
		{
			Vector3 newLocalPosi = camGo.transform.localPosition;
			newLocalPosi.x = -((MCP.userInfo.currentZingDay * World.tilesPerZingDayX) + 3);
			camGo.transform.localPosition = newLocalPosi;
			// Converts back by the same 0.005 factor. For example, if day × tilesPerZingDayX is
			// 20, the limit is -23 and the scroll becomes 4600.
			scrollPosition.x = ((MCP.userInfo.currentZingDay * World.tilesPerZingDayX) + 3) / 0.005f;
		}
		if(mainScreen.homeClicked)
		{
			scrollPosition = Vector2.zero;
		}
	
		// Debug keys - press shift+t to start tutorial
		if(Debug.isDebugBuild)
		{
			// Left shift plus a letter jumps the tutorial to a fixed step, opens a scene, or marks
			// the current day's map achievement completed.
			if(Input.GetKey(KeyCode.LeftShift))
			{
				if(Input.GetKeyDown(KeyCode.T))
				{
					MCP.userInfo.memberProfile.tutorialStep = "1";
				}
			}
			if(Input.GetKey(KeyCode.LeftShift))
			{
					if(Input.GetKeyDown(KeyCode.Y))
					{
						MCP.userInfo.memberProfile.tutorialStep = "16";
	                    MCP.userInfo.firstLaunch = "1";
					}
			}
			if(Input.GetKey(KeyCode.LeftShift))
			{
				if(Input.GetKeyDown(KeyCode.U))
				{
					MCP.isTutorial = true;
					MCP.userInfo.memberProfile.tutorialStep = "21";
				}
			}
			if(Input.GetKey(KeyCode.LeftShift))
			{
				if(Input.GetKeyDown(KeyCode.R))
				{
					MCP.userInfo.memberProfile.tutorialStep = "5";
				}
			}
			if(Input.GetKey(KeyCode.LeftShift))
			{
					if(Input.GetKeyDown(KeyCode.I))
					{
						if(MCP.isJunior)
						{
							Application.LoadLevel("Insight_Launcher_Jr");
						}
						else
						{
                        Application.LoadLevel("Insight_Launcher");
						}
					}
				}
			if(Input.GetKey(KeyCode.LeftShift))
			{
				if(Input.GetKeyDown(KeyCode.B))
				{
					Application.LoadLevel("ZingBoosterAvailable_Screen");
				}
			}
			if(Input.GetKey(KeyCode.LeftShift))
			{
				if(Input.GetKeyDown(KeyCode.A))
				{
					for(int i = 0; i < MCP.userInfo.memberProfile.newMapAchievements.mapDays.Count; i++)
					{
						if(MCP.userInfo.memberProfile.newMapAchievements.mapDays[i].dayIndex ==
							MCP.userInfo.memberProfile.currentZingDay)
						{
							MCP.userInfo.memberProfile.newMapAchievements.mapDays[i].completed = "1";
						}
					}
				}
			}
		}
		
		// Animation and logic
		if(MCP.userInfo == null || MCP.userInfo.memberProfile == null || MCP.userInfo.memberProfile.tutorialStep == null || MCP.userInfo.memberProfile.tutorialStep == "0")
		{
			// Reached only with no user data or a tutorial step of null or "0". Until x reaches
			// currentDay, the else branch walks the avatar along +x at 0.75 units per second.
			if(transform.position.x >= currentDay)
			{
				// The idle animation and hiding the journey happen once, on the frame the day is
				// reached.
				if(!atZingDay)
				{
					anim.CrossFade("Idle-M", 0.0f);
					Main_Screen.journeyVisible = false;
				}
				
				atZingDay = true;
				
				if(goLeft || goRight || goCenter)
				{
					// The walk animation starts only on the first frame of a move, and not once
					// arrived.
					if(!isMoving)
					{
						if(!arrived)
						{
							anim.CrossFade("Walk", 0.0f);
						}
					}
					
					isMoving = true;
					
					if(!hasTurned)
					{
						if(goLeft)
						{
							avCapsule.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
						}
						else if(goRight)
						{
							avCapsule.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
						}
						else if (goCenter)
						{
							// put it between left and right activities so it almost always turns the right way
							// coming from above it will go backwards
							if (transform.position.z > 11.0f)
							{
								avCapsule.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
							}
							else
							{
								avCapsule.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
							}
						}
						
						hasTurned = true;
					}
					else
					{
						// From the second frame of a move, the avatar translates along its own z
						// at 0.75 units per second toward the chosen stop, then idles and sets
						// arrived.
						if(goLeft)
						{
							if(transform.position.z <= leftOnDay)
							{
								// Just move
								transform.Translate(new Vector3(0.0f, 0.0f, 0.75f * Time.deltaTime));
							}
							else
							{
								anim.CrossFade("Idle-M", 0.0f);
								arrived = true;
								isMoving = false;
							}
						}
						else if(goCenter)
						{
							// The centre stop is z = 11 within ±0.01. Above 11.01 the avatar steps
							// toward -z, between 10.99 and 11.01 it has arrived, and below 10.99
							// it steps toward +z.
							bool movingFromRight = false;
							if (transform.position.z > 11.01f)
							{
								transform.Translate(new Vector3(0.0f, 0.0f, -(0.75f * Time.deltaTime)));
								movingFromRight = true;
							}
							else if (transform.position.z > 10.99f)
							{
								anim.CrossFade("Idle-M", 0.0f);
								arrived = true;
								isMoving = false;
							}
							
							if (!movingFromRight)
							{
								if(transform.position.z < 10.99f)
								{
									transform.Translate(new Vector3(0.0f, 0.0f, 0.75f * Time.deltaTime));
								}
								else
								{
									anim.CrossFade("Idle-M", 0.0f);
									arrived = true;
									isMoving = false;
								}
							}
							if (arrived)
							{
								// After a centre arrival the avatar faces 90°, the same as
								// ResetRotation.
								avCapsule.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
							}
						}
						else if(goRight)
						{
							if(transform.position.z >= rightOnDay)
							{
								// Just move
								transform.Translate(new Vector3(0.0f, 0.0f, -(0.75f * Time.deltaTime)));
							}
							else
							{
								anim.CrossFade("Idle-M", 0.0f);
								arrived = true;
								isMoving = false;
							}
						}
					}
				}
			}
			else
			{
				transform.Translate(new Vector3(0.75f * Time.deltaTime, 0.0f, 0.0f));
			}
		}
		else
		{
			anim.CrossFade("Idle-M", 0.0f);
		}
		
		if(atZingDay)
		{
			// Clears the shared flag that PassivePopUpMessage.Start reads, once the avatar has
			// reached the day.
			MCP.isNewZingDay = false;
		}
	}

    /// <summary>
    /// Empty; the arrival popup is drawn by DOGUI, a separate method with a different name.
    /// </summary>
    public override void DoGUI()
    {
    }
	
	/// <summary>
	/// Once arrived, shows the arrival popup. On confirmation the avatar is turned 180° to face
	/// back, the walk restarts and goLeft is toggled; the left stop also opens DanceFever.
	/// hasTrippedMessage is set and cleared in the same block, so it ends false.
	/// </summary>
	public void DOGUI()
	{
		if(MCP.userInfo == null || MCP.userInfo.memberProfile == null || MCP.userInfo.memberProfile.tutorialStep == null || MCP.userInfo.memberProfile.tutorialStep == "0")
		{		
			if(!hasTrippedMessage)
			{
				// Yay! Conditional contrivances!
				if(arrived)
				{
					if(goLeft)
					{
						if(DoPopUpBox(MCP.Text(Message.ArriveTitle), "Do a mini-game.", PopUpType.notification))
						{
							hasTrippedMessage = true;
														
							if(goLeft)
							{
								avCapsule.Rotate(new Vector3(0.0f, -180.0f, 0.0f));
							}
							else
							{
								avCapsule.Rotate(new Vector3(0.0f, 180.0f, 0.0f));
							}
							
							anim.CrossFade("Walk", 0.0f);
							
							goLeft = !goLeft;
							arrived = false;
							hasTrippedMessage = false;
							
							LoadMenu("DanceFever");
						}
					}
					else
					{
						if(DoPopUpBox(MCP.Text(Message.ArriveTitle), "Collect an achievement.", PopUpType.notification))
						{
							hasTrippedMessage = true;
							
							if(goLeft)
							{
								avCapsule.Rotate(new Vector3(0.0f, -180.0f, 0.0f));
							}
							else
							{
								avCapsule.Rotate(new Vector3(0.0f, 180.0f, 0.0f));
							}
							
							anim.CrossFade("Walk", 0.0f);
							
							// After a right or centre stop this sets goLeft while the other flag
							// stays set. Update tests goLeft first, so the next walk heads toward
							// leftOnDay with hasTurned still true.
							goLeft = !goLeft;
							arrived = false;
							hasTrippedMessage = false;
						}
					}
				}
			}
		}		
	}
}
