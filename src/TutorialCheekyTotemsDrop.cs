/*
 * Plays a self-running demo of a totem memory round drawn with immediate-mode GUI. Start loads six
 * totem sprites and stacks four totems inside groupSize. Update counts down rememberTimer, then
 * adds a random totem above the stack and raises every target y by one totem height so the stack
 * slides down; after that it counts down clickTimer until SimClick fakes a Yes or No answer with a
 * random green or red tint and starts the next round. DoGUI draws the background, the answer
 * labels, the hint boxes and the last four totems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialCheekyTotemsDrop : MenuScreen {
	Sprite[] totemSprites;

	Sprite backgroundSprite;
	
	const int numberOfElements = 4;
	const int numberOfColors = 4;
	const int numberOfEyes = 4;
	const int numberOfMouths = 4;
	const int numberOfBorders = 4;
	const int numberOfTotems = 6;

	Sprite rightArrowSprite;
	Sprite leftArrowSprite;

	public enum InternalState
	{
		Menu,
		Tutorial,
		Ready,
		Gameplay,
		End,
		Score
	}

	public InternalState internalState = InternalState.Menu;

	/// <summary>
	/// Here border is an index into totemSprites, from 0 to 5; CreateTotem sets only rect,
	/// yToLerpTo and border.
	/// </summary>
	public struct Totem
	{
		public GameObject gameObject;
		public Rect rect;
		public float yToLerpTo;
		public Sprite color;
		public Sprite eyes;
		public Sprite mouth;
		public int border;
		
		public void SetTotem(Totem t)
		{
			gameObject = t.gameObject;
			rect = t.rect;
			color = t.color;
			eyes = t.eyes;
			mouth = t.mouth;
			border = t.border;
		}
	}

	/// <summary>
	/// Grows by one totem each round; DoGUI draws only its last four entries.
	/// </summary>
	public List<Totem> totemList;
	
	bool moving = false;

	bool showElementLabel = false;

	bool yesTinted = false;
	bool noTinted = false;
	/// <summary>
	/// rememberTimer runs first; only once it is negative does clickTimer count down, and SimClick
	/// resets both.
	/// </summary>
	float moveTimer = 0.0f;
	float rememberTimer = 1.0f;
	float rememberTimeMax = 1.0f;
	float clickTimer = 3.0f;

	Rect totemSize;
	Rect groupSize;
	int currentTotem = 2;

	string elementTypeText = "";
	
	Color newColorTint = Color.white;

	public void Disable()
	{
		enabled = false;
	}
	
	void Start()
	{
		Init ();

		Random.seed = (int)System.DateTime.Now.Ticks;

		totemList = new List<Totem> ();
		
		totemSprites = new Sprite[6];

		totemSprites [0] = Resources.Load<Sprite> ("CheekyTotems/totem01");
		totemSprites [1] = Resources.Load<Sprite> ("CheekyTotems/totem02");
		totemSprites [2] = Resources.Load<Sprite> ("CheekyTotems/totem03");
		totemSprites [3] = Resources.Load<Sprite> ("CheekyTotems/totem04");
		totemSprites [4] = Resources.Load<Sprite> ("CheekyTotems/totem05");
		totemSprites [5] = Resources.Load<Sprite> ("CheekyTotems/totem06");

		backgroundSprite = Resources.Load<Sprite> ("CheekyTotems/cheekyTotems_bg");

		rightArrowSprite = Resources.Load<Sprite> ("right_arrow_sprite");
		leftArrowSprite = Resources.Load<Sprite> ("left_arrow_sprite");

		internalState = InternalState.Menu;

		// Totem rects are relative to this area, because DoGUI draws them between BeginGroup and
		// EndGroup.
		groupSize = new Rect (Screen.width * 0.4033f, Screen.height * 0.15f, Screen.width * 0.53335f, Screen.height * 0.60f);

		totemSize = new Rect(groupSize.width*0.4f, groupSize.height*0.35f, groupSize.width*0.20f, groupSize.height*0.33f);

		// With a group height of 648, totems 0 to 3 sit at y 641.52, 427.68, 213.84 and 0, each
		// using the sprite whose index matches its position.
		for (int i = 0; i < 4; i++)
		{
			Rect size = totemSize;
			size.y = groupSize.height * 0.99f - groupSize.height * 0.33f * i;
			CreateTotem (size, i);
		}
	}

	/// <summary>
	/// Restarts the remember phase, draws the next click delay from 2 to 4 seconds and hides the
	/// prompt.
	/// </summary>
	void HandleAfterClicked()
	{
		rememberTimer = rememberTimeMax;

		clickTimer = Random.Range(2.0f, 4.0f);

		showElementLabel = false;
	}

	public void SimClick()
	{
		// The integer Random.Range excludes its upper bound, so both values are 0 or 1.
		int yesOrNo = Random.Range(0, 2);
		int greenOrRed = Random.Range(0, 2);

		if(yesOrNo == 0)
		{
			yesTinted = true;
		}
		else if(yesOrNo == 1)
		{
			noTinted = true;
		}

		if(greenOrRed == 0)
		{
			newColorTint = Color.green;
		}
		else if(greenOrRed == 1)
		{
			newColorTint = Color.red;
		}

		HandleAfterClicked();
	}

	Sprite SetElementSprite(int selectedElement, int attributeNumber)
	{
		return null;
	}

	void CreateTotem(Rect rect)
	{
		Totem newTotem = new Totem();

		newTotem.rect = rect;

		// The target starts equal to y, so the totem stays put until Update raises every target.
		newTotem.yToLerpTo = rect.y;

		int randomBorder = Random.Range (0, numberOfTotems);
		newTotem.border = randomBorder;

		totemList.Add (newTotem);
	}

	void CreateTotem(Rect rect, int index)
	{
		Totem newTotem = new Totem();

		newTotem.rect = rect;

		newTotem.yToLerpTo = rect.y;

		int randomBorder = index;
		newTotem.border = randomBorder;
		
		totemList.Add (newTotem);
	}
	
	void Update()
	{
		if(moving)
		{
			// moveTimer grows by 0.75 per second and passes 1 after about 1.33 seconds. Because
			// Lerp starts each frame from the current y, the totems ease toward their targets.
			moveTimer += Time.deltaTime * 0.75f;

			for(int i = 0; i < totemList.Count; i++)
			{
				Totem currentTotem = totemList[i];
				currentTotem.rect.y = Mathf.Lerp(currentTotem.rect.y, totemList[i].yToLerpTo, moveTimer);
				totemList[i] 		= currentTotem;
			}
		}
		else
		{
			// When not moving, every totem snaps to its target.
			for(int i = 0; i < totemList.Count; i++)
			{
				Totem currentTotem = totemList[i];
				currentTotem.rect.y = totemList[i].yToLerpTo;
				totemList[i] 		= currentTotem;
			}
		}

		if(moveTimer > 1.0f)
		{
			moving = false;
		}

		if(rememberTimer >= 0.0f)
		{
			rememberTimer -= Time.deltaTime;

			if(rememberTimer < 0.0f)
			{
					Rect size = totemSize;
					// 0.66h minus 0.99h places the new totem at -0.33h, one slot above the group.
					// Since totemSize.height is 0.33h, raising every target by that amount lands
					// it at 0.
					size.y = groupSize.height * 0.66f - groupSize.height * 0.33f * 3;
					CreateTotem(size);

					for(int i = 0; i < totemList.Count; i++)
					{
						Totem currentTotem = totemList[i];
						currentTotem.yToLerpTo += totemSize.height;
						totemList[i] 		= currentTotem;
					}

					currentTotem++;

					moving = true;
					moveTimer = 0.0f;

					yesTinted = false;
					noTinted = false;

					showElementLabel = true;
			}
		}
		else
		{
			clickTimer -= Time.deltaTime;
		}

		elementTypeText = "Does this totem match the previous totem?";

		// clickTimer counts down only while rememberTimer is negative, and SimClick restarts
		// rememberTimer, so there is one simulated click per round.
		if(clickTimer < 0)
		{
			SimClick();
		}
	}	

	public override void DoGUI() 
	{
		// Saves the shared style's color, alignment and wrapping, which are restored after the
		// labels so later users of the skin see them unchanged.
		Color previous 		= skin.GetStyle ("SmallLabelLeft").normal.textColor;
		TextAnchor previous2 = skin.GetStyle ("SmallLabelLeft").alignment;
		skin.GetStyle ("SmallLabelLeft").alignment = TextAnchor.MiddleCenter;
		bool previous3 		= skin.GetStyle ("SmallLabelLeft").wordWrap;
		skin.GetStyle ("SmallLabelLeft").wordWrap = true;
		
		GUI.BeginGroup (groupSize);

		GUI.DrawTexture(new Rect(0.0f, 0.0f, groupSize.width, groupSize.height), backgroundSprite.texture);

		if(yesTinted)
		{
			GUI.color = newColorTint;
		}
		
		GUI.Label (new Rect (groupSize.width * -0.02f, groupSize.height * 0.475f, groupSize.width * 0.12f, groupSize.height * 0.16f), "Yes", "MainButton");

		GUI.color = Color.white;

		if(noTinted)
		{
			GUI.color = newColorTint;
		}
		
		GUI.Label (new Rect (groupSize.width * 0.90f, groupSize.height * 0.475f, groupSize.width * 0.12f, groupSize.height * 0.16f), "No", "MainButton");

		GUI.color = Color.white;
		
		skin.GetStyle ("SmallLabelLeft").normal.textColor = colorZingCyan;
		skin.GetStyle ("SmallLabelLeft").alignment = TextAnchor.UpperCenter;
		
		GUI.Label (new Rect (groupSize.width * 0.04f, groupSize.height * 0.655f, groupSize.width * 0.32f, groupSize.height * 0.335f), string.Empty, "MainButton");
		GUI.Label (new Rect (groupSize.width * 0.05f, groupSize.height * 0.675f, groupSize.width * 0.30f, groupSize.height * 0.35f), "Remember the totem in this position", "SmallLabelLeft");

		GUI.color = new Color(242.0f/256.0f, 0.0f, 99.0f/256.0f);
		
		GUI.DrawTexture (new Rect (groupSize.width * 0.15f, groupSize.height * 0.78f, groupSize.width * 0.175f, groupSize.height * 0.20f), rightArrowSprite.texture);

		GUI.color = Color.white;

		if(showElementLabel)
		{
			GUI.Label (new Rect (groupSize.width * 0.595f, groupSize.height * 0.015f, groupSize.width * 0.33f, groupSize.height * 0.375f), string.Empty, "MainButton");
			GUI.Label (new Rect (groupSize.width * 0.61f, groupSize.height * 0.025f, groupSize.width * 0.32f, groupSize.height * 0.20f), elementTypeText, "SmallLabelLeft");

			GUI.color = new Color(242.0f/256.0f, 0.0f, 99.0f/256.0f);

			GUI.DrawTexture (new Rect (groupSize.width * 0.63f, groupSize.height * 0.2f, groupSize.width * 0.175f, groupSize.height * 0.175f), leftArrowSprite.texture);

			GUI.color = Color.white;
		}

		skin.GetStyle ("SmallLabelLeft").normal.textColor = previous;
		skin.GetStyle ("SmallLabelLeft").alignment = previous2;
		skin.GetStyle ("SmallLabelLeft").wordWrap = previous3;
		
		// Requires at least four entries, which Start creates; older totems are left undrawn.
		for(int i = totemList.Count-4; i < totemList.Count; i++)
		{
			GUI.DrawTexture(totemList[i].rect, totemSprites[totemList[i].border].texture);
		}
		GUI.EndGroup ();
	}
}
