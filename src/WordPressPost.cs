/*
 * Holds a blog post as plain public fields, with nested types for its author, categories, tags,
 * comments and image attachments, and no behavior of its own. The screen class below picks a
 * booster game from the user's day number and shows its name, description, preview image and a
 * countdown. It then either launches the game's scene or returns to the main screen. Start sets
 * the booster key, name, description and screenshot once, Update refreshes the countdown each
 * frame, and DoGUI draws from those shared fields.
 */
using UnityEngine;

public class WordPressPost
{
	public class Author
	{
		public int id;
		public string slug;
		public string name;
		public string first_name;
		public string last_name;
		public string nickname;
		public string url;
		public string description;
	}

	public class Category
	{
		public int id;
		public string slug;
		public string title;
		public string description;
		public int parent;
		public int post_count;
	}

	public class Tag
	{
		public int id;
		public string slug;
		public string title;
		public string description;
		public int post_count;
	}

	public class CustomField
	{
		public int id;
		public string slug;
		public string title;
		public string description;
		public int parent;
		public int post_count;
	}

	public class Comment
	{
		public int id;
		public string name;
		public string url;
		public System.DateTime date;
		public string content;
		public int parent;
		public Author author;
		public System.DateTime latestChildDate;
	}

	public class Attachment
	{
		/// <summary>
		/// The four size classes share one url, width and height layout but are separate types, so
		/// one cannot be assigned to another.
		/// </summary>
		public class Image
		{
			public class Thumbnail
			{
				public string url;
				public int width;
				public int height;
			}

			public class Medium
			{
				public string url;
				public int width;
				public int height;
			}

			public class Large
			{
				public string url;
				public int width;
				public int height;
			}

			public class Full
			{
				public string url;
				public int width;
				public int height;
			}

			public Thumbnail thumbnail;
			public Medium medium;
			public Large large;
			public Full full;
		}

		public int id;
		public string url;
		public string slug;
		public string title;
		public string description;
		public string caption;
		public int parent;
		public string mime_type;
		public Image image;
	}

	public int id;
	public string type;
	public string slug;
	public string url;
	public string status;
	public string title;
	public string title_plain;
	public string content;
	public string excerpt;
	/// <summary>
	/// Unset DateTime fields hold DateTime.MinValue, since the struct cannot be null.
	/// </summary>
	public System.DateTime date;
	public System.DateTime modified;
	public Category[] categories;
	public Tag[] tags;
	public Author author;
	public Comment[] comments;
	public Attachment[] attachments;
	public int comment_count;
	public string comment_status;
	public string thumbnail;
	/// <summary>
	/// Unlike categories, tags and attachments, this is one object rather than an array.
	/// </summary>
	public CustomField custom_fields;
}

/// <summary>
/// Relies on MenuScreen for Init, UpdateScreen, DoTitleBar, DoSideGizmo, DoButton and the
/// overridable DoGUI and Back.
/// </summary>
public class ZingBoosterAvailable_Screen : MenuScreen
{
	/// <summary>
	/// Caches the screen size used for the last layout; a zero width marks that no layout has been
	/// computed yet.
	/// </summary>
	private Rect screenSize;
	private Rect leftPanelGroup;
	private Rect rightPanelGroup;
	
	/// <summary>
	/// The key that GetBoosterScreenshot and StartBooster switch on; the name and description
	/// fields are display text only.
	/// </summary>
	private string currentBooster;
	private string currentBoosterName;
	private string currentBoosterDesc;
	private System.TimeSpan boosterTimeRemaining;
	
	private Texture gameScreenshot;
	
	// Use this for initialization
	void Start () {
		Init();
		
		// GetTodaysBooster must run first, because it both returns the key and sets the name and
		// description fields as a side effect.
		currentBooster = GetTodaysBooster();
		gameScreenshot = GetBoosterScreenshot(currentBooster);
	}
	
	/// <summary>
	/// Maps the last digit of the day number to a booster, two digits per game; for example day 13
	/// gives 3 and picks Cheeky Totems, while day 20 gives 0 and picks Water Fight. With no user
	/// info it falls back to Dance Fever.
	/// </summary>
	string GetTodaysBooster()
	{


        if (MCP.userInfo != null)
        {
	
			switch(MCP.userInfo.currentZingDay%10)
			{
				case 1:
				case 2:
					currentBoosterName = "Dance Fever";
					currentBoosterDesc = "Swipe in time with the music!";
					return "DanceFever";
				case 3:
				case 4:
					currentBoosterName = "Cheeky Totems";
					currentBoosterDesc = "Remember the fallen totem!";
					return "CheekyTotems";
				case 5:
				case 6:
		            currentBoosterName = "Paint Splat";
		            currentBoosterDesc = "Splat the correct colour!";
		            return "StroopFiring";
		        case 7:
				case 8:
		            currentBoosterName = "Correct Catch";
		            currentBoosterDesc = "Catch the ball!";
		            return "CorrectCatch";
				case 0:
				case 9:
		            currentBoosterName = "Water Fight";
		            currentBoosterDesc = "Don't soak Grandma!";
		            return "WetNeighbor";
				// A negative day number gives a negative remainder in C#, lands here, and leaves
				// the name and description unchanged.
				default:
				break;
			}
        }
        else
        {
            currentBoosterName = "Dance Fever";
            currentBoosterDesc = "Swipe in time with the music!";
            return "DanceFever";
        }
		
        // Reached only through the default case; an empty key makes StartBooster do nothing and
        // GetBoosterScreenshot return null.
        return string.Empty;
    }
	
	/// <summary>
	/// Counts down to the end of a two-day cycle: 48 hours on odd days, 24 on even days, minus the
	/// time since local midnight. On an odd day at 18:30 this gives 29:30:00; on an even day at
	/// 18:30 it gives 5:30:00.
	/// </summary>
	System.TimeSpan GetBoosterTime()
	{
		System.TimeSpan result = new System.TimeSpan(48,0,0);
		
		if(MCP.userInfo != null)
		{
			if(MCP.userInfo.currentZingDay%2 == 0)
			{
				result = result.Subtract(new System.TimeSpan(24,0,0));
			}
		}
		
		System.DateTime now = System.DateTime.Now;
		System.DateTime today = System.DateTime.Today;
		
		// Time elapsed since midnight, always under 24 hours, so the result stays positive.
		System.TimeSpan timeDiff = now.Subtract(today);
		
		
		result = result.Subtract(timeDiff);
		
		return result;
	}
	
	Texture GetBoosterScreenshot(string booster)
	{
		// Keys with no preview image return null, and DoGUI then skips the texture draw.
		switch(booster)
		{	
			case "DanceFever": 			return Resources.Load("Screenshots/preview_dancefever") as Texture;
		    case "CheekyTotems": 		return Resources.Load("Screenshots/preview_cheekytotems") as Texture;
			case "WetNeighbor": 		return Resources.Load("Screenshots/preview_waterfight") as Texture;
			case "TreasureHunter": 		return null;
			case "StroopFiring": 		return Resources.Load("Screenshots/preview_paintsplat") as Texture;
			case "MessyShop": 			return null;
			case "TravelTalk": 			return null;
			case "CorrectCatch": 		return Resources.Load("Screenshots/preview_correctcatch") as Texture;
			
			default: return null;
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdateScreen();
		
		// Recomputed every frame so the label drawn in DoGUI ticks down live.
		boosterTimeRemaining = GetBoosterTime();
	}
	
	void DrawTimer(Rect rect)
	{
	}
	
	void DrawAchievement(Rect rect)
	{
	}
	
	/// <summary>
	/// Scene names differ from the keys in several cases, such as WetNeighbor loading "Wet
	/// Neighbour". An unmatched key loads nothing.
	/// </summary>
	void StartBooster(string booster)
	{
		switch(booster)
		{
			case "DanceFever": 			Application.LoadLevel("DanceFever"); 		break;
		    case "CheekyTotems": 		Application.LoadLevel("CheekyTotemsDrop"); 	break;
			case "WetNeighbor": 		Application.LoadLevel("Wet Neighbour"); 	break;
			case "TreasureHunter": 		Application.LoadLevel("Treasure Hunter"); 	break;
			case "StroopFiring": 		Application.LoadLevel("Stroop Firing"); 	break;
			case "MessyShop": 			Application.LoadLevel("MessyShop"); 		break;
			case "TravelTalk": 			Application.LoadLevel("TravelTalk"); 		break;
			case "CorrectCatch": 		Application.LoadLevel("CorrectCatch"); 		break;
		}
	}
	
	public override void DoGUI()
	{
		// Recalculate Screen Partitions
	    if(screenSize.width == 0 || 
		   Screen.width != screenSize.width || 
		   Screen.height != screenSize.height)
		{
			screenSize = new Rect(0,0,Screen.width,Screen.height);
			
			// Left panel starts 2% in and is 30.67% wide, and the right panel starts at 34% and is
			// 63.33% wide. Both start 10% down and end a 2%-of-width margin above the bottom. At
			// 1000x600 the left panel is (20, 60, 306.7, 520) and the right is (340, 60, 633.3,
			// 520).
			leftPanelGroup = new Rect(	screenSize.width * 0.02f,
										screenSize.height * 0.10f,
										screenSize.width * 0.3067f,
										screenSize.height * 0.9f - (screenSize.width * 0.02f));
			
			rightPanelGroup = new Rect(	screenSize.width * 0.34f,
										screenSize.height * 0.10f,
										screenSize.width * 0.6333f,
										screenSize.height * 0.9f - (screenSize.width * 0.02f));
		}

		DoTitleBar("Zing Booster Available");
		
		DoSideGizmo(true);
				
		GUI.BeginGroup(leftPanelGroup);
		// An empty label in the BackPanel style draws only the panel background. Coordinates
		// inside a group are relative to its top-left corner.
		GUI.Label(new Rect(0,0,leftPanelGroup.width,leftPanelGroup.height),"","BackPanel");
		
		GUI.Label(new Rect(	
							screenSize.width * 0.02f,
							screenSize.width * 0.02f,
							leftPanelGroup.width - (screenSize.width * 0.04f),
							screenSize.height * 0.1f) ,"Booster: " + currentBoosterName ,"Heading1LeftCyan");
		
		GUI.Label(new Rect(	
							screenSize.width * 0.02f,
							(leftPanelGroup.height * 0.15f),
							leftPanelGroup.width - (screenSize.width * 0.04f),
							screenSize.height * 0.1f) ,"Time Remaining:" ,"Heading2Left");
		
		// Hours come from TotalHours, so they can exceed 24, while minutes and seconds are padded
		// to two digits; 29 hours, 5 minutes and 7 seconds shows as 29:05:07.
		string timeString = ((int)boosterTimeRemaining.TotalHours).ToString()+
							((boosterTimeRemaining.Minutes<10)?":0":":")+
							boosterTimeRemaining.Minutes.ToString()+
							((boosterTimeRemaining.Seconds<10)?":0":":")+
							boosterTimeRemaining.Seconds.ToString();
		
		GUI.Label(new Rect(	
							screenSize.width * 0.02f,
							(leftPanelGroup.height * 0.25f),
							leftPanelGroup.width - (screenSize.width * 0.04f),
							screenSize.height * 0.1f) , timeString ,"Heading2Left");
		
		// DrawTimer and DrawAchievement have empty bodies, so these areas draw nothing.
		DrawTimer(new Rect(	leftPanelGroup.width * 0.3f,
							leftPanelGroup.height * 0.35f,
							leftPanelGroup.width * 0.4f,
							leftPanelGroup.height * 0.4f));
		
		DrawAchievement(new Rect(	screenSize.width * 0.02f,
									leftPanelGroup.height * 0.8f,
									leftPanelGroup.width - (screenSize.width * 0.04f),
									(leftPanelGroup.height * 0.2f)));
		
		// Booster picker buttons appear only in debug builds or when the site URL equals a fixed
		// local address. They overlap the timer area in the left panel.
		if(MCP.siteURL == "http://192.168.1.146/" || Debug.isDebugBuild)
		{
			if(DoButton(new Rect(	screenSize.width * 0.02f,
								(leftPanelGroup.height * 0.4f),
								(leftPanelGroup.width * 0.5f),
								(leftPanelGroup.height * 0.1f)),"Dance Fever"))
			{
				// Only the key and name change here; the description and screenshot stay as set in
				// Start.
				currentBooster = "DanceFever";
				currentBoosterName = "Dance Fever";
			}
			
			if(DoButton(new Rect(	screenSize.width * 0.02f,
								(leftPanelGroup.height * 0.5f),
								(leftPanelGroup.width * 0.5f),
								(leftPanelGroup.height * 0.1f)),"Cheeky Totems"))
			{
				currentBooster = "CheekyTotems";
				currentBoosterName = "Cheeky Totems";	
			}
			
			if(DoButton(new Rect(	screenSize.width * 0.02f,
								(leftPanelGroup.height * 0.6f),
								(leftPanelGroup.width * 0.5f),
								(leftPanelGroup.height * 0.1f)),"Paint Splat"))
			{
				currentBooster = "StroopFiring";
				currentBoosterName = "Paint Splat";	
			}
			
			if(DoButton(new Rect(	screenSize.width * 0.02f,
								(leftPanelGroup.height * 0.7f),
								(leftPanelGroup.width * 0.5f),
								(leftPanelGroup.height * 0.1f)),"Correct Catch"))
			{
				currentBooster = "CorrectCatch";
				currentBoosterName = "Correct Catch";	
			}
			
			if(DoButton(new Rect(	screenSize.width * 0.02f,
								(leftPanelGroup.height * 0.8f),
								(leftPanelGroup.width * 0.5f),
								(leftPanelGroup.height * 0.1f)),"Water Fight"))
			{
				currentBooster = "WetNeighbor";
				currentBoosterName = "Water Fight";	
			}
	    }

		GUI.EndGroup();
		
		GUI.BeginGroup(rightPanelGroup);
		GUI.Label(new Rect(0,0,rightPanelGroup.width,rightPanelGroup.height),"","BackPanel");
		
		GUI.Label(new Rect(	screenSize.width * 0.02f,
							screenSize.width * 0.02f,
							rightPanelGroup.width - (screenSize.width * 0.04f),
							rightPanelGroup.height * 0.1f) ,currentBoosterDesc,"Heading1LeftCyan");
		
		if(gameScreenshot != null)
			GUI.DrawTexture(new Rect(	screenSize.width * 0.02f,
									rightPanelGroup.height * 0.175f,
									rightPanelGroup.width - (screenSize.width * 0.04f),
									rightPanelGroup.height * 0.65f),gameScreenshot, ScaleMode.StretchToFill);
		
		// Both buttons sit 8% of the panel height tall, one margin above the panel bottom, at the
		// left and right edges.
		if(DoButton(new Rect(	screenSize.width * 0.02f,
								rightPanelGroup.height - (rightPanelGroup.height * 0.08f) - (screenSize.width * 0.02f),
								rightPanelGroup.width * 0.3f,
								rightPanelGroup.height * 0.08f),"Play Now","MainButton", true))
		{
			StartBooster(currentBooster);
		}
		
		if(DoButton(new Rect(	rightPanelGroup.width - (rightPanelGroup.width * 0.3f) - (screenSize.width * 0.02f),
								rightPanelGroup.height - (rightPanelGroup.height * 0.08f) - (screenSize.width * 0.02f),
								rightPanelGroup.width * 0.3f,
								rightPanelGroup.height * 0.08f),"Play Later","MainButton", true))
		{
			Back();
		}
			
		
		GUI.EndGroup();
	}
	
	public override void Back()
	{
		// Leaves this screen by loading the main menu scene; the Play Later button calls this too.
		Application.LoadLevel("Main_Screen_Blank");
	}
}
