/*
 * Treats each child of this object as one avatar variant and shows just one of them. Awake gathers
 * the children, moves this object to the main camera's pose and publishes the component as
 * instance. SetAvatar builds a name from the ethnicity, gender and animation group, enables the
 * renderers of the child with that name and disables all others. Setting setNow makes Update apply
 * the current field values once, and each setter rebuilds only when its value really changes.
 */
using UnityEngine;

public class Avatar : MonoBehaviour 
{

	public enum Ethnicity {
		Caucasian,
		African,
		Oriental
	}

	public enum Gender  {
		Male,
		Female
	}

	public enum AnimationGroup {
		Focus,
		Static,
		Dynamic

	}

    /// <summary>
    /// Filled in Awake in hierarchy order. Children added later are not included.
    /// </summary>
    GameObject[] avatars;
    GameObject currentAvatar;//current avatar that is showing
    public GameObject CurrentAvatar{ get { return currentAvatar; } }	
    public bool setNow;
	public Gender gender;
	public Ethnicity ethnicity;
	public AnimationGroup animationGroup;

	
	public int numEthnicities;

	public string avatarName;

	GameObject mainCam;

	//added for singleton create an instance variable 
	public static Avatar instance=null;

	void Awake(){
		avatars= new GameObject[transform.childCount];
		for(int x=0;x<transform.childCount;x++){
			avatars[x] = transform.GetChild(x).gameObject;
		}


		mainCam=null;
	
		// If no object is tagged MainCamera, this object stays where it is and every later LookAt
		// step is skipped.
		mainCam = GameObject.FindGameObjectWithTag("MainCamera");
		
		if(mainCam != null){
		transform.position = mainCam.transform.position;
		transform.rotation = mainCam.transform.rotation;
		transform.localEulerAngles = mainCam.transform.localEulerAngles;
		}


		numEthnicities = System.Enum.GetNames(typeof(Ethnicity)).Length;
		// Holds whichever Avatar ran Awake last.
		instance = this;
	}

	void Start () 
	{
		currentAvatar = null;
		SetAvatar(Gender.Male, Ethnicity.Caucasian, AnimationGroup.Dynamic);
	}
	
	// Update is called once per frame
	public void Update () {
		if(setNow){
			setNow=false;
			SetAvatar(gender, ethnicity, animationGroup);
		}
	}


	/// <summary>
	/// Example: African, Female, Static gives "afric" + "_f" + "3_S" = "afric_f3_S". Child objects
	/// must be named exactly like this to be found.
	/// </summary>
	void BuildAvatarObjectName(){
		avatarName = string.Empty;
		switch(ethnicity){
		case Ethnicity.African:
			avatarName+="afric";
			break;
		case Ethnicity.Caucasian:
			avatarName+="cauc";	
			break;
		case Ethnicity.Oriental:
			avatarName+="asian";	
			break;
		}
		
		avatarName+=(gender == Gender.Male? "_m":"_f");
		
		switch(animationGroup){
		case AnimationGroup.Focus:
			avatarName+="1_F";
			break;
		case AnimationGroup.Dynamic:
			avatarName+="2_D";
			break;
		case AnimationGroup.Static:
			avatarName+="3_S";
			break;
		}
	}

	//method to Set the Avatar 
	public void SetAvatar(Gender gender , Ethnicity ethnicity , AnimationGroup anims)
	{
        Debug.Log("Setting avatar");
        this.gender = gender;
		this.ethnicity = ethnicity;
		this.animationGroup = anims;

		BuildAvatarObjectName();

		for(int x=0; x<avatars.Length; x++)
		{
            Renderer[] tempRenderers = avatars[x].GetComponentsInChildren<Renderer>() as Renderer[];

			bool enabled  = false;
			 
			// If no child matches, every avatar is hidden and currentAvatar keeps its previous
			// value.
			if(avatars[x].name == avatarName){
				Debug.Log ("Found avatar name...");
				enabled = true;
                currentAvatar = avatars[x];
            }

			for(int y = 0 ; y<tempRenderers.Length ; y++)
			{
				tempRenderers[y].enabled = enabled;
            }

            if (mainCam != null && currentAvatar != null)
            {
                currentAvatar.transform.LookAt(mainCam.transform.position);
            }
        }

    }

    public void MoveAvatar(Vector3 pos)
    {
        Debug.Log("Moving avatars");
        if (avatars != null && avatars.Length > 0)
        {
            for (int i = 0; i < avatars.Length; i++)
            {
                // Moves every variant, not just the visible one. The position is local to this
                // object.
                avatars[i].transform.localPosition = pos;
                if (mainCam != null)
                {
                    avatars[i].transform.LookAt(mainCam.transform.position);
                }
            }
        }
    }

    public void SetGender(Gender gender){
		// Compared before assigning, so changed reflects the old value. The same pattern is used
		// in the two setters below.
		bool changed = (gender != this.gender);
		this.gender = gender;
		if(changed)
			SetAvatar(this.gender, this.ethnicity, this.animationGroup);
	}
	
	public void SetEthnicity(Ethnicity ethnicity){
		bool changed = (ethnicity != this.ethnicity);
		this.ethnicity = ethnicity;
		if(changed)
			SetAvatar(this.gender, this.ethnicity, this.animationGroup);
	}
	
	public void SetAnimGroup(AnimationGroup anims){
		bool changed = (anims != this.animationGroup);
		this.animationGroup = anims;
		if(changed)
			SetAvatar(this.gender, this.ethnicity, this.animationGroup);
	}
}
