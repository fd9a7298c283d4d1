/*
 * Builds a totem-matching screen on a UI canvas. Start loads one sprite set for each of four totem
 * parts (colored base, eyes, mouth, border), and CreateGUI stacks three totems in a column with a
 * fourth to their right. Each totem is a Totem struct in the totems list plus a GameObject with
 * one child image per part, so any part change must be written both to the list entry and to the
 * child Image found by name. MakeTotemsDifferent rerolls the second and third totems until no part
 * repeats among the first three, HandleAfterClicked rerolls mouths and borders and then runs it
 * again, and SetState shows one of four object groups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheekyTotemsSpin : MenuScreen
{
	/// <summary>
	/// One group per screen phase; SetState shows one group and hides the other three.
	/// </summary>
	List<GameObject> menuObjects = new List<GameObject>();
	List<GameObject> tutorialObjects = new List<GameObject>();
	List<GameObject> gameplayObjects = new List<GameObject>();
	List<GameObject> scoreObjects = new List<GameObject>();

	GameObject localCanvas;

	/// <summary>
	/// Each array holds four sprites indexed 0 to 3; SetElementSprite chooses the array by part
	/// number: 0 base, 1 eyes, 2 mouth, 3 border.
	/// </summary>
	Sprite[] coloredTotemBaseSprites;
	Sprite[] totemEyesSprites;
	Sprite[] totemMouthSprites;
	Sprite[] totemBorderSprites;
	Sprite backgroundSprite;

	/// <summary>
	/// Used as exclusive upper bounds for Random.Range, so each must stay equal to the length of
	/// the sprite array it indexes.
	/// </summary>
	const int numberOfElements = 4;
	const int numberOfColors = 4;
	const int numberOfEyes = 4;
	const int numberOfMouths = 4;
	const int numberOfBorders = 4;

	List<Totem> totems;
	/// <summary>
	/// Rect for the left column; CreateGUI moves its y down one totem height per totem, then
	/// restores it.
	/// </summary>
	Rect totemSize;


	/// <summary>
	/// AddScore reads correctAnswers but does not change it.
	/// </summary>
	int score;
	int correctAnswers;

	/// <summary>
	/// A value type, so totems[i] returns a copy: edits take effect only once the copy is assigned
	/// back to totems[i].
	/// </summary>
	public struct Totem
	{
		public GameObject gameObject;
		public Rect rect;
		public Sprite color;
		public Sprite eyes;
		public Sprite mouth;
		public Sprite border;

		/// <summary>
		/// Copies every field of t into this struct.
		/// </summary>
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

	private enum State
	{
		Menu,
		Tutorial,
		Gameplay,
		Score
	}

	void Start()
	{
		Init ();

		// Seeds Unity's generator from the clock, truncating the long tick count to int, so each
		// run draws different totems.
		Random.seed = (int)System.DateTime.Now.Ticks;

		totems = new List<Totem> ();

		coloredTotemBaseSprites = new Sprite[4];
		totemEyesSprites = new Sprite[4];
		totemMouthSprites = new Sprite[4];
		totemBorderSprites = new Sprite[4];

		coloredTotemBaseSprites[0] = Resources.Load<Sprite> ("GUI/RedBoxSprite");
		coloredTotemBaseSprites[1] = Resources.Load<Sprite> ("GUI/GreenBoxSprite");
		coloredTotemBaseSprites[2] = Resources.Load<Sprite> ("GUI/BlueBoxSprite");
		coloredTotemBaseSprites[3] = Resources.Load<Sprite> ("GUI/YellowBoxSprite");

		totemEyesSprites[0] = Resources.Load<Sprite> ("GUI/TotemEyes1");
		totemEyesSprites[1] = Resources.Load<Sprite> ("GUI/TotemEyes2");
		totemEyesSprites[2] = Resources.Load<Sprite> ("GUI/TotemEyes3");
		totemEyesSprites[3] = Resources.Load<Sprite> ("GUI/TotemEyes4");

		totemMouthSprites[0] = Resources.Load<Sprite> ("GUI/TotemMouth1");
		totemMouthSprites[1] = Resources.Load<Sprite> ("GUI/TotemMouth2");
		totemMouthSprites[2] = Resources.Load<Sprite> ("GUI/TotemMouth3");
		totemMouthSprites[3] = Resources.Load<Sprite> ("GUI/TotemMouth4");

		totemBorderSprites[0] = Resources.Load<Sprite> ("GUI/TotemBorder1");
		totemBorderSprites[1] = Resources.Load<Sprite> ("GUI/TotemBorder2");
		totemBorderSprites[2] = Resources.Load<Sprite> ("GUI/TotemBorder3");
		totemBorderSprites[3] = Resources.Load<Sprite> ("GUI/TotemBorder4");

		backgroundSprite = Resources.Load<Sprite> ("GUI/appbg_tropical_sprite");


		// On a 1920x1080 screen this gives x -624, y 183.6, width 384, height 345.6.
		totemSize = new Rect(Screen.width * -0.325f, Screen.height * 0.17f, Screen.width*0.2f, Screen.height*0.32f);
		// Must run after the sprites and totemSize are set, since CreateTotem and
		// MakeTotemsDifferent read them.
		CreateGUI();
	}

	void CreateGUI()
	{
		// The canvas must exist before CreateTotem, which parents every totem to it.
		localCanvas = MakeCanvas(false);

		GameObject background = MakeImage(localCanvas, new Rect(0.0f, 0.0f, Screen.width, Screen.height), backgroundSprite, false);
		background.name = "BackgroundObject";

		CreateTotem(totemSize);

		// With the 1080-pixel example, y goes 183.6, then -162, then -507.6 for the third totem.
		totemSize.y -= totemSize.height;
		CreateTotem(totemSize);

		totemSize.y -= totemSize.height;
		CreateTotem(totemSize);

		// Adds two heights back, returning y to the first totem's 183.6.
		totemSize.y += totemSize.height*2.0f;

		// Runs while only three totems exist, so it fixes indexes 0 to 2; the fourth is added
		// afterwards and may share parts with them.
		MakeTotemsDifferent();

		// Becomes totems[3], the index that SetMatchTotem and HandleAfterClicked write to.
		CreateTotem (new Rect (Screen.width * 0.15f, Screen.height * 0.1175f, Screen.width * 0.18f, Screen.height * 0.3f));
	}

	/// <summary>
	/// In every case the other three groups are deactivated before the chosen group is activated,
	/// so an object listed in two groups ends up active.
	/// </summary>
	void SetState(State state)
	{
		switch(state)
		{
		case State.Menu:
			{
				for(int i = 0; i < tutorialObjects.Count; i++)
				{
					tutorialObjects[i].SetActive(false);
				}

				for(int i = 0; i < gameplayObjects.Count; i++)
				{
					gameplayObjects[i].SetActive(false);
				}

				for(int i = 0; i < scoreObjects.Count; i++)
				{
					scoreObjects[i].SetActive(false);
				}

				for(int i = 0; i < menuObjects.Count; i++)
				{
					menuObjects[i].SetActive(true);
				}
			} break;
		case State.Tutorial:
			{
				for(int i = 0; i < menuObjects.Count; i++)
				{
					menuObjects[i].SetActive(false);
				}

				for(int i = 0; i < gameplayObjects.Count; i++)
				{
					gameplayObjects[i].SetActive(false);
				}

				for(int i = 0; i < scoreObjects.Count; i++)
				{
					scoreObjects[i].SetActive(false);
				}

				for(int i = 0; i < tutorialObjects.Count; i++)
				{
					tutorialObjects[i].SetActive(true);
				}
			} break;
		case State.Gameplay:
			{
				for(int i = 0; i < menuObjects.Count; i++)
				{
					menuObjects[i].SetActive(false);
				}

				for(int i = 0; i < tutorialObjects.Count; i++)
				{
					tutorialObjects[i].SetActive(false);
				}

				for(int i = 0; i < scoreObjects.Count; i++)
				{
					scoreObjects[i].SetActive(false);
				}

				for(int i = 0; i < gameplayObjects.Count; i++)
				{
					gameplayObjects[i].SetActive(true);
				}
			} break;
		case State.Score:
			{
				for(int i = 0; i < menuObjects.Count; i++)
				{
					menuObjects[i].SetActive(false);
				}

				for(int i = 0; i < tutorialObjects.Count; i++)
				{
					tutorialObjects[i].SetActive(false);
				}

				for(int i = 0; i < gameplayObjects.Count; i++)
				{
					gameplayObjects[i].SetActive(false);
				}

				for(int i = 0; i < scoreObjects.Count; i++)
				{
					scoreObjects[i].SetActive(true);
				}
			} break;
		}
	}

	/// <summary>
	/// Adds 100 plus 50 for each correct answer beyond the first: with correctAnswers 3 it adds
	/// 200, and with 0 it adds 50.
	/// </summary>
	public void AddScore()
	{
		Debug.Log("Correct");
		score += 100 + (correctAnswers-1)*50;
	}

	/// <summary>
	/// A part number outside 0 to 3 returns null; an index outside 0 to 3 throws
	/// IndexOutOfRangeException.
	/// </summary>
	Sprite SetElementSprite(int selectedElement, int attributeNumber)
	{
		switch(selectedElement)
		{
		case 0:
			{
				return coloredTotemBaseSprites[attributeNumber];
			}
		case 1:
			{
				return totemEyesSprites[attributeNumber];
			}
		case 2:
			{
				return totemMouthSprites[attributeNumber];
			}
		case 3:
			{
				return totemBorderSprites[attributeNumber];
			}
		}

		return null;
	}

	/// <summary>
	/// Creates a parent object with four child images drawn in the order base, eyes, mouth, border,
	/// each with an independently random sprite; the child names set here are the ones FindChild
	/// looks up later.
	/// </summary>
	void CreateTotem(Rect rect)
	{
		Totem newTotem = new Totem();
		newTotem.gameObject = new GameObject ();
		newTotem.gameObject.transform.SetParent(localCanvas.transform);
		// Scale and position are reset after SetParent so the parent sits at the canvas origin at
		// unit scale, and the child rects alone decide placement.
		newTotem.gameObject.transform.localScale = Vector3.one;
		newTotem.gameObject.transform.localPosition = Vector3.zero;
		newTotem.gameObject.name = "Totem";

		newTotem.rect = rect;

		int randomColor = Random.Range (0, 4);
		newTotem.color = SetElementSprite (0, randomColor);
		GameObject totemColoredBackground = MakeImage (newTotem.gameObject, newTotem.rect, newTotem.color, false);
		totemColoredBackground.name = "TotemColoredBackground";

		int randomEye = Random.Range (0, 4);
		newTotem.eyes = SetElementSprite (1, randomEye);
		// Eyes are half the totem's width, inset a quarter from the left, starting 20% down and
		// 30% tall; for a 384-wide totem that is 96 in and 192 wide. The mouth below uses the same
		// box at 60% down.
		Rect eyesRect = new Rect (newTotem.rect.x + newTotem.rect.width * 0.25f, newTotem.rect.y + newTotem.rect.height * 0.2f, newTotem.rect.width * 0.5f, newTotem.rect.height * 0.3f);
		GameObject totemEyes = MakeImage (newTotem.gameObject, eyesRect, newTotem.eyes, false);
		totemEyes.name = "TotemEyes";

		int randomMouth = Random.Range (0, 4);
		newTotem.mouth = SetElementSprite (2, randomMouth);
		Rect mouthRect = new Rect (newTotem.rect.x + newTotem.rect.width * 0.25f, newTotem.rect.y + newTotem.rect.height * 0.6f, newTotem.rect.width * 0.5f, newTotem.rect.height * 0.3f);
		GameObject totemMouth = MakeImage (newTotem.gameObject, mouthRect, newTotem.mouth, false);
		totemMouth.name = "TotemMouth";

		int randomBorder = Random.Range (0, 4);
		newTotem.border = SetElementSprite (3, randomBorder);
		// Uses the same rect as the base and is created last, so it renders over the other three
		// parts.
		GameObject totemBorders = MakeImage (newTotem.gameObject, newTotem.rect, newTotem.border, false);
		totemBorders.name = "TotemBorders";

		totems.Add (newTotem);
	}

	/// <summary>
	/// Totem 0 is never changed; only totems 1 and 2 are rerolled. Sprites are loaded once and
	/// shared, so == here compares which asset is assigned.
	/// </summary>
	void MakeTotemsDifferent()
	{
		while (totems [0].color == totems [1].color)
		{
			int newColor = Random.Range (0, numberOfColors);
			// Read, change and write back, because the list holds struct copies.
			Totem newTotem = totems [1];
			newTotem.color = SetElementSprite (0, newColor);
			totems [1] = newTotem;
		}

		// The Image is updated once, after the loop has settled on a distinct sprite.
		totems[1].gameObject.transform.FindChild("TotemColoredBackground").gameObject.GetComponent<Image>().sprite = totems[1].color; 

		while (totems [0].eyes == totems [1].eyes)
		{
			int newColor = Random.Range (0, numberOfColors);
			Totem newTotem = totems [1];
			newTotem.eyes = SetElementSprite (1, newColor);
			totems [1] = newTotem;
		}

		totems[1].gameObject.transform.FindChild("TotemEyes").gameObject.GetComponent<Image>().sprite = totems[1].eyes; 

		while (totems [0].mouth == totems [1].mouth)
		{
			int newColor = Random.Range (0, numberOfColors);
			Totem newTotem = totems [1];
			newTotem.mouth = SetElementSprite (2, newColor);
			totems [1] = newTotem;
		}

		totems[1].gameObject.transform.FindChild("TotemMouth").gameObject.GetComponent<Image>().sprite = totems[1].mouth; 

		while (totems [0].border == totems [1].border)
		{
			int newColor = Random.Range (0, numberOfColors);
			Totem newTotem = totems [1];
			newTotem.border = SetElementSprite (3, newColor);
			totems [1] = newTotem;
		}

		totems[1].gameObject.transform.FindChild("TotemBorders").gameObject.GetComponent<Image>().sprite = totems[1].border; 


		// The third totem must differ from both others; at most two of the four values are taken,
		// so the loop stops once it draws one of the free ones.
		while ((totems [0].color == totems [2].color) || (totems [1].color == totems [2].color))
		{
			int newColor = Random.Range (0, numberOfColors);
			Totem newTotem = totems [2];
			newTotem.color = SetElementSprite (0, newColor);
			totems [2] = newTotem;
		}

		totems[2].gameObject.transform.FindChild("TotemColoredBackground").gameObject.GetComponent<Image>().sprite = totems[2].color; 

		while ((totems [0].eyes == totems [2].eyes) || (totems [1].eyes == totems [2].eyes))
		{
			int newColor = Random.Range (0, numberOfColors);
			Totem newTotem = totems [2];
			newTotem.eyes = SetElementSprite (1, newColor);
			totems [2] = newTotem;
		}

		totems[2].gameObject.transform.FindChild("TotemEyes").gameObject.GetComponent<Image>().sprite = totems[2].eyes; 

		while ((totems [0].mouth == totems [2].mouth) || (totems [1].mouth == totems [2].mouth))
		{
			int newColor = Random.Range (0, numberOfColors);
			Totem newTotem = totems [2];
			newTotem.mouth = SetElementSprite (2, newColor);
			totems [2] = newTotem;
		}

		totems[2].gameObject.transform.FindChild("TotemMouth").gameObject.GetComponent<Image>().sprite = totems[2].mouth; 

		while ((totems [0].border == totems [2].border) || (totems [1].border == totems [2].border))
		{
			int newColor = Random.Range (0, numberOfColors);
			Totem newTotem = totems [2];
			newTotem.border = SetElementSprite (3, newColor);
			totems [2] = newTotem;
		}

		totems[2].gameObject.transform.FindChild("TotemBorders").gameObject.GetComponent<Image>().sprite = totems[2].border; 

	}

	/// <summary>
	/// Copies one part, selected by element 0 to 3, from totems[totemNumber] into the fourth totem,
	/// then refreshes all four of its images. Any other element value changes no part but still
	/// refreshes the images.
	/// </summary>
	void SetMatchTotem(int element, int totemNumber)
	{
		Totem newTotem = totems [3];

		switch(element)
		{
		case 0:
			{
				newTotem.color = totems[totemNumber].color;
			} break;
		case 1:
			{
				newTotem.eyes = totems [totemNumber].eyes;
			} break;
		case 2:
			{
				newTotem.mouth = totems [totemNumber].mouth;
			} break;
		case 3:
			{
				newTotem.border = totems [totemNumber].border;
			} break;
		}	

		totems[3] = newTotem;

		totems[3].gameObject.transform.FindChild("TotemColoredBackground").gameObject.GetComponent<Image>().sprite = totems[3].color; 
		totems[3].gameObject.transform.FindChild("TotemEyes").gameObject.GetComponent<Image>().sprite = totems[3].eyes; 
		totems[3].gameObject.transform.FindChild("TotemMouth").gameObject.GetComponent<Image>().sprite = totems[3].mouth; 
		totems[3].gameObject.transform.FindChild("TotemBorders").gameObject.GetComponent<Image>().sprite = totems[3].border; 
	}

	/// <summary>
	/// Returns a copy with a new random mouth and border and leaves the child images alone; the
	/// caller must store the result and update the images.
	/// </summary>
	Totem ChangeTotems(Totem totem)
	{
		Totem newTotem = totem;

		int newMouth = Random.Range (0, numberOfMouths);
		newTotem.mouth = SetElementSprite (2, newMouth);

		int newBorder = Random.Range (0, numberOfBorders);
		newTotem.border = SetElementSprite (3, newBorder);

		return newTotem;
	}

	/// <summary>
	/// This changes the mouth and border sprites and images of the totems; MakeTotemsDifferent then
	/// redraws parts of the second and third.
	/// </summary>
	void HandleAfterClicked()
	{
		// Assumes four totems exist, as CreateGUI creates.
		for(int i = 0; i < 4; i++)
		{
			totems[i] = ChangeTotems(totems[i]);
			totems[i].gameObject.transform.FindChild("TotemMouth").gameObject.GetComponent<Image>().sprite = totems[i].mouth; 
			totems[i].gameObject.transform.FindChild("TotemBorders").gameObject.GetComponent<Image>().sprite = totems[i].border; 
		}

		// The first three totems' colors and eyes are unchanged and already distinct, so only the
		// mouth and border loops can reroll.
		MakeTotemsDifferent();
	}

	void Update()
	{

	}

	/// <summary>
	/// Draws nothing; the screen consists of the canvas images built in CreateGUI.
	/// </summary>
	public override void DoGUI()
	{

	}
}
