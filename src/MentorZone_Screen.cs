using UnityEngine;

public class MentorZone_Screen : MenuScreen 
{
	/// <summary>
	/// Width stays zero until the first DoGUI call, which is how that call knows to build the
	/// layout; only a width change rebuilds it.
	/// </summary>
	private Rect screenSize;
	private Rect middlePanelRect;
	
	private Texture myBankIcon;
	private Texture myTrainingIcon;
	private Texture myLegalsIcon;
	
	//Scaling our Today Button.
	private float todayButtonScale;
	
	// Use this for initialization
	private void Start () 
	{
		//This call bootstraps up our screen, checking for resolution, setting positions, etc.
		//It will need to be re-called if the device orientation changes to calculate positions and all that fun stuff again.
		Init();
		myTrainingIcon = Resources.Load("GUI/button_mytraining") as Texture;
		myLegalsIcon = Resources.Load("GUI/button_mylegals") as Texture;
	}
	
	private void Update () 
	{
		UpdateScreen(); // This updates all the current tweens we have set up for this screen.
	}
	
	//Drawing our GUI.
	public override void DoGUI()
	{
		//Draw our Screen Title.
		DoTitleBar("Mentor Zone");
		
		//Draw our little mentor guy (True means he's on the left, false means he's on the right)
		DoSideGizmo(true);
		
		//Set screen params.
		if(screenSize.width == 0 || Screen.width != screenSize.width)	//First time, or resize event.
		{
			screenSize = new Rect(0, 0, Screen.width, Screen.height);
			// Panel starts 11% in and a third down, spans 78% of the width and 51% of the height;
			// at 1000x800 that gives x 110, y 264, 780 wide, 408 tall.
			middlePanelRect = new Rect(screenSize.width * 0.11f, screenSize.height * 0.33f, screenSize.width * 0.78f, screenSize.height - (screenSize.height * 0.49f));
			
			//Set the button scales.
			todayButtonScale = (screenSize.width * 0.25f) * 0.75f;
		}
		
		//Middle Panel
		GUI.BeginGroup(middlePanelRect);
		//--- Bank Button ---\\
		if(DoButton(new Rect((middlePanelRect.width * 0.30f) - todayButtonScale, 0f, todayButtonScale, todayButtonScale), "My Bank", "GlassButton", true))
		{
		}
		
		//--- Training Button ---\\
		if(DoButton(new Rect((middlePanelRect.width * 0.60f) - todayButtonScale, 0f, todayButtonScale, todayButtonScale), myTrainingIcon, "GlassButton", true))
		{
			// Training is the only button here that opens another screen.
			LoadMenu("MentorTraining_Screen");
		}
		
		//--- Legals Button ---\\
		if(DoButton(new Rect((middlePanelRect.width * 0.90f) - todayButtonScale, 0f, todayButtonScale, todayButtonScale), myLegalsIcon, "GlassButton", true))
		{
		}
		
		// Must pair with BeginGroup above, or later GUI calls are clipped and offset to the panel.
		GUI.EndGroup();
	}
}
