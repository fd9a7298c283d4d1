/*
 * Spawns falling colour-word objects for a Stroop-style game, tracks them in one list, and judges
 * typed answers against the lowest word that is still active. The creation methods build a
 * TextMesh object with a WordInstance component, place it at this object's position plus an x
 * offset, and append it to allCreatedWords. Each frame, Update retires words that come near or
 * pass the "PlayerPlane" object and pushes pause changes to every word. CheckSubmittedAnswer,
 * GetCorrectAnswer and GetLowestWordPosition all pick the active word with the smallest y. Start
 * must run before any creation call, because it fills the name and colour lists that spawning
 * indexes into.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StroopWordFactory : MonoBehaviour {

    public GameObject wordInstance;
    /// <summary>
    /// A separate store of words and answers; of the methods here, only ClearWords uses it.
    /// </summary>
    StroopWordModule stroopModule = new StroopWordModule();
    /// <summary>
    /// The list the rest of the class works on; entries leave it only in CheckWordHeight and
    /// ClearAll.
    /// </summary>
    List<GameObject> allCreatedWords = new List<GameObject>();
    /// <summary>
    /// colourOptions and colourPallette are parallel by index: 0 red, 1 green, 2 blue, 3 purple, 4
    /// orange. The int arguments of CreateSpecificWord index into both lists, so they must be 0 to
    /// 4.
    /// </summary>
    List<string> colourOptions = new List<string>();
    List<Color> colourPallette = new List<Color>();
    public Font mainFont;
    Texture splatRed;
    Texture splatBlue;
    Texture splatGreen;
    Texture splatPurple;
    Texture splatOrange;
    /// <summary>
    /// Set by CheckWordHeight and read-and-reset by CheckForMissedAnswer.
    /// </summary>
    bool missedAnswer;
    /// <summary>
    /// The two flags together let Update push the pause state to the words only on frames where it
    /// changed.
    /// </summary>
    bool hasStroopFiringPaused;
    bool hasStroopFiringPausedLastFrame;
    GameObject wordToDisable;
    /// <summary>
    /// Written only when an answer is correct, so it keeps the previous value after a wrong one.
    /// </summary>
    float timeToAnswer;


    // Use this for initialization
    void Start () {
        //Store some assets
        splatRed = Resources.Load("Stroop Firing Assets/Splats/splat_red") as Texture;
        splatBlue = Resources.Load("Stroop Firing Assets/Splats/splat_blue") as Texture;
        splatGreen = Resources.Load("Stroop Firing Assets/Splats/splat_green") as Texture;
        splatOrange = Resources.Load("Stroop Firing Assets/Splats/splat_orange") as Texture;
        splatPurple = Resources.Load("Stroop Firing Assets/Splats/splat_purple") as Texture;

        // The order here must match colourPallette so that one index names and paints the same
        // colour.
        colourOptions.Add("RED");
        colourOptions.Add("GREEN");
        colourOptions.Add("BLUE");
        colourOptions.Add("PURPLE");
        colourOptions.Add("ORANGE");

        // Each channel is divided by 255 to reach Unity's 0–1 range; for example, 236/255 ≈ 0.925.
        colourPallette.Add(new Color(236f / 255f, 28f / 255f, 36f / 255f)); //red
        colourPallette.Add(new Color(110f / 255f, 214f / 255f, 0f / 255f)); //green
        colourPallette.Add(new Color(51f / 255f, 168f / 255f, 255f / 255f)); //blue
        colourPallette.Add(new Color(196f / 255f, 23f / 255f, 221f / 255f)); //purple
        colourPallette.Add(new Color(1f, 122f / 255f, 23f / 255f)); //orange
    }

    //Builds a word
    public GameObject CreateWord(string colourText, Color chosenColour)
    {
        GameObject word = new GameObject();
        // isActive true marks the word as answerable and as able to count as a miss.
        WordInstance wordIns = word.AddComponent<WordInstance>();
        wordIns.isActive = true;
        TextMesh wordMesh = word.AddComponent<TextMesh>();
        wordMesh.anchor = TextAnchor.MiddleCenter;
        wordMesh.text = colourText;
        wordMesh.color = chosenColour;
        wordMesh.font =  Resources.Load("GUI/Exo/Exo-MediumItalic") as Font;
        // A large font size with a small character size renders a big glyph texture and scales it
        // down, which keeps the text sharp.
        wordMesh.fontSize = 256;
        wordMesh.characterSize = 0.1f;

        // TextMesh brings a MeshRenderer with it, and that renderer is given the font's material
        // so glyphs draw from the font texture.
        MeshRenderer renderer = word.GetComponent<MeshRenderer>();
        renderer.material = wordMesh.font.material;

        return word;
    }

    //Creates a splat with the given texture
    public GameObject CreateSplat(Texture tex)
    {
        GameObject splat = GameObject.CreatePrimitive(PrimitiveType.Cube);
        splat.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

        MeshRenderer renderer = splat.GetComponent<MeshRenderer>();
        // An unlit transparent shader lets the texture's alpha shape the splat, whatever the scene
        // lighting.
        renderer.material.shader = Shader.Find("Unlit/Transparent");
        renderer.material.mainTexture = tex;

        return splat;
    }

    //Clears words out of the list (when player loses for example)
    public void ClearWords()
    {
        // Only the module's list is cleared; allCreatedWords is emptied by ClearAll instead.
        stroopModule.ClearAllElements();
    }

    // Update is called once per frame
    void Update ()
    {
        // CheckWordHeight runs first, so words it retires this frame are caught by the speed loop
        // below.
        CheckWordHeight();

        if (hasStroopFiringPaused != hasStroopFiringPausedLastFrame)
        {
            for (int i = 0; i < allCreatedWords.Count; i++)
            {
                allCreatedWords[i].GetComponent<WordInstance>().isGamePaused = hasStroopFiringPaused;
            }

            hasStroopFiringPausedLastFrame = hasStroopFiringPaused;
        }

        for (int i = 0; i < allCreatedWords.Count; i++)
        {
            if (allCreatedWords[i].GetComponent<WordInstance>().isActive == false)
            {
                // Inactive words, answered or missed, have their speed field set to 10 every
                // frame, written directly rather than through SetSpeed.
                allCreatedWords[i].GetComponent<WordInstance>().speed = 10f;
            }
        }
    }

    //Check and submitted answer
    public bool CheckSubmittedAnswer(string submittedWord)
    {
        // An empty firstWord serves as "nothing chosen yet", so the first active word is always
        // taken, and each later one replaces it only when it has a lower y.
        string firstWord = string.Empty;
        float firstWordPos = 0;

        GameObject objToDestroy = null;

        for (int i = 0; i < allCreatedWords.Count; i++)
        {
            if (allCreatedWords[i].GetComponent<WordInstance>().isActive)
            {
                if (firstWord == string.Empty || allCreatedWords[i].transform.position.y < firstWordPos)
                {
                    objToDestroy = allCreatedWords[i];
                    firstWord = allCreatedWords[i].gameObject.GetComponent<TextMesh>().text;
                    firstWordPos = allCreatedWords[i].transform.position.y;
                }
            }
        }

        if (firstWord != string.Empty)
        {
            if (allCreatedWords.Count > 0)
            {
                // The submitted colour chooses the splat texture. A string outside the five names
                // gets no splat, but the word is still disabled and sped up below.
                if (submittedWord == "BLUE")
                {
                    allCreatedWords[allCreatedWords.IndexOf(objToDestroy)].GetComponent<WordInstance>().Splat(CreateSplat(splatBlue));
                }

                if (submittedWord == "RED")
                {
                    allCreatedWords[allCreatedWords.IndexOf(objToDestroy)].GetComponent<WordInstance>().Splat(CreateSplat(splatRed));
                }

                if (submittedWord == "GREEN")
                {
                    allCreatedWords[allCreatedWords.IndexOf(objToDestroy)].GetComponent<WordInstance>().Splat(CreateSplat(splatGreen));
                }

                if (submittedWord == "PURPLE")
                {
                    allCreatedWords[allCreatedWords.IndexOf(objToDestroy)].GetComponent<WordInstance>().Splat(CreateSplat(splatPurple));
                }

                if (submittedWord == "ORANGE")
                {
                    allCreatedWords[allCreatedWords.IndexOf(objToDestroy)].GetComponent<WordInstance>().Splat(CreateSplat(splatOrange));
                }

                // The target word is disabled whether the answer is right or wrong, so a wrong
                // answer still uses up that word.
                DisableLastWord(allCreatedWords[allCreatedWords.IndexOf(objToDestroy)]);
                allCreatedWords[allCreatedWords.IndexOf(objToDestroy)].GetComponent<WordInstance>().SetSpeed(100f);
            }
        }

        // The comparison is against the word's text, not its ink; for example, "RED" drawn in blue
        // is matched by the answer "RED".
        if (firstWord == submittedWord)
        {
            //Return the time taken to answer
            timeToAnswer = allCreatedWords[allCreatedWords.IndexOf(objToDestroy)].GetComponent<WordInstance>().GetTime();
            return true;
        }

        else
        {
            return false;
        }
    }

    //Checks how close words are to the player and destroys them if past a certain point
    void CheckWordHeight()
    {
        for (int i = 0; i < allCreatedWords.Count; i++)
        {
            // A word that comes within 3 units above the plane stops being answerable. Only active
            // words can raise a miss, so answered words never do.
            if (allCreatedWords[i].transform.position.y < GameObject.Find("PlayerPlane").transform.position.y + 3 && allCreatedWords[i].GetComponent<WordInstance>().isActive)
            {
                allCreatedWords[i].GetComponent<WordInstance>().isActive = false;
                missedAnswer = true;
            }

            // Words that have fallen below the plane are destroyed and dropped from the list.
            if (allCreatedWords[i].transform.position.y < GameObject.Find("PlayerPlane").transform.position.y)
            {
                allCreatedWords[i].GetComponent<WordInstance>().DestroyWord();
                allCreatedWords.Remove(allCreatedWords[i]);
            }
        }
    }

    //Disabled the last word created
    public void DisableLastWord(GameObject wordToDisable)
    {
        // Clearing isActive also stops CheckWordHeight from counting this word as missed.
        wordToDisable.GetComponent<WordInstance>().isActive = false;
    }

    //Creates a random word
    public void CreateRandomWord(float currentSpeed)
    {
        // Random.Range with int arguments excludes the upper bound, giving 0–4. Text and colour
        // are drawn separately, so a word such as "GREEN" can come out orange.
        GameObject prop = CreateWord(colourOptions[UnityEngine.Random.Range(0, 5)], colourPallette[UnityEngine.Random.Range(0, 5)]);
        // x falls anywhere in [-3, 3], and z is 0.5 in front of the spawner.
        Vector3 pos = transform.position + new Vector3(UnityEngine.Random.Range(-3f, 3f), 0, 0.5f);
        prop.transform.position = pos;
        prop.GetComponent<WordInstance>().SetSpeed(currentSpeed);

        allCreatedWords.Add(prop);
    }

    //Creates a specific word at a random position above the player
    public void CreateSpecificWord(int colourWord, int colourColour, float currentSpeed)
    {
        GameObject prop = CreateWord(colourOptions[colourWord], colourPallette[colourColour]);
        Vector3 pos = transform.position + new Vector3(UnityEngine.Random.Range(-3f, 3f), 0, 0.5f);
        prop.transform.position = pos;
        prop.GetComponent<WordInstance>().SetSpeed(currentSpeed);

        allCreatedWords.Add(prop);
    }

    //Creates a specific word at a specific position above the player
    public void CreateSpecificWord(int colourWord, int colourColour, float currentSpeed, int position)
    {
        GameObject prop = CreateWord(colourOptions[colourWord], colourPallette[colourColour]);
        Vector3 pos;

        float xPos = 0;

        // Positions 0–4 map to five lanes 1.5 apart, from -3 to 3. Any other value leaves xPos at
        // 0, the centre.
        switch(position)
        {
            case 0:
                xPos = -3;
                break;

            case 1:
                xPos = -1.5f;
                break;

            case 2:
                xPos = 0;
                break;

            case 3:
                xPos = 1.5f;
                break;

            case 4:
                xPos = 3;
                break;
        }

        pos = transform.position + new Vector3(xPos, 0, 0.5f);

        prop.transform.position = pos;
        prop.GetComponent<WordInstance>().SetSpeed(currentSpeed);

        allCreatedWords.Add(prop);
    }

    //Was an answer missed?
    public bool CheckForMissedAnswer()
    {
        // The flag is cleared as it is read, so each call reports misses since the last call, and
        // several misses collapse into one true.
        bool currMissedAnswer = missedAnswer;
        missedAnswer = false;
        return currMissedAnswer;
    }

    //Pause Stroop
    public void SetPauseState(bool pause)
    {
        hasStroopFiringPaused = pause;
    }

    //Get the position of the word closest to the player
    public float GetLowestWordPosition()
    {
        // Uses the same lowest-active-word search; with no active word it returns 0, which looks
        // the same as a word at y = 0.
        string firstWord = string.Empty;
        float firstWordPos = 0;

        for (int i = 0; i < allCreatedWords.Count; i++)
        {
            if (allCreatedWords[i].GetComponent<WordInstance>().isActive)
            {
                if (firstWord == string.Empty || allCreatedWords[i].transform.position.y < firstWordPos)
                {
                    firstWord = allCreatedWords[i].gameObject.GetComponent<TextMesh>().text;
                    firstWordPos = allCreatedWords[i].transform.position.y;
                }
            }
        }

        return firstWordPos;
    }

    //Get the mid point between the player and the hover platform
    public float GetMidPoint()
    {
        // Averages this object's y and the plane's y; for example, 20 and 0 give 10.
        float newPosY = (this.transform.position.y + GameObject.Find("PlayerPlane").transform.position.y) / 2;

        return newPosY;
    }

    //Clears all created words
    public void ClearAll()
    {
        // The loop runs backwards so that removing an entry does not shift any entry not yet
        // visited.
        for (int i = allCreatedWords.Count - 1; i >= 0; i--)
        {
            allCreatedWords[i].GetComponent<WordInstance>().DestroyWord();
            allCreatedWords.Remove(allCreatedWords[i]);
        }
    }

    //Gets the colour of the word closest to the player
    public string GetCorrectAnswer()
    {
        // Returns the text of the lowest active word, which CheckSubmittedAnswer treats as
        // correct, or an empty string when no word is active.
        string firstWord = string.Empty;
        float firstWordPos = 0;
        GameObject objToDestroy = null;

        for (int i = 0; i < allCreatedWords.Count; i++)
        {
            if (allCreatedWords[i].GetComponent<WordInstance>().isActive)
            {
                if (firstWord == string.Empty || allCreatedWords[i].transform.position.y < firstWordPos)
                {
                    objToDestroy = allCreatedWords[i];
                    firstWord = allCreatedWords[i].gameObject.GetComponent<TextMesh>().text;
                    firstWordPos = allCreatedWords[i].transform.position.y;
                }
            }
        }

        string correctAnswer = string.Empty;

        if (objToDestroy != null)
        {
            correctAnswer = objToDestroy.GetComponent<TextMesh>().text;
        }

        return correctAnswer;
    }

    //Change the speed of all words
    public void ChangeAllWordsSpeed(float speedToChange)
    {
        for (int i = 0; i < allCreatedWords.Count; i++)
        {
            // Applied to every tracked word, inactive ones included.
            allCreatedWords[i].GetComponent<WordInstance>().SetSpeed(speedToChange);
        }
    }

    //All words gone?
    public bool HasWordCacheCleared()
    {
        // Inactive words still count here until CheckWordHeight or ClearAll removes them.
        if (allCreatedWords.Count <= 0)
        {
            return true;
        }

        else
        {
            return false;
        }
    }

    public int NumberOfWordsActive()
    {
        int numbOfWords = 0;

        for (int i = 0; i < allCreatedWords.Count; i++)
        {
            // Only answerable words are counted, not ones already answered or missed.
            if (allCreatedWords[i].GetComponent<WordInstance>().isActive)
            {
                numbOfWords++;
            }
        }

        return numbOfWords;
    }

    //Get the time needed to answer the last question correctly
    public float GetTimeToCorrectAnswer()
    {
        // The value stored by the most recent correct CheckSubmittedAnswer.
        return timeToAnswer;
    }

    /// <summary>
    /// A module that stores shown words and their answers
    /// </summary>
    class StroopWordModule
    {
        /// <summary>
        /// Parallel lists: the answer at an index belongs to the word at the same index.
        /// </summary>
        List<GameObject> stroopWords = new List<GameObject>();
        List<string> answer = new List<string>();

        //Constructs the Module
        public StroopWordModule () 
		{

		}

        //Adds an element to the Module
        public void AddElement(GameObject wordShown, string correctAnswer)
        {
            stroopWords.Add(wordShown);
            answer.Add(correctAnswer);
        }

        //Clears all elements from the Module
        public void ClearAllElements()
        {
            for (int i = 0; i < stroopWords.Count; i++)
            {
                stroopWords[i].GetComponent<WordInstance>().DestroyWord();
            }
            
            // Fresh lists replace the old ones once every stored word has had DestroyWord called.
            stroopWords = new List<GameObject>();
            answer = new List<string>();
        }

        //Generates a word
        public GameObject GenerateWord()
        {
            int randomNumber = -1;
            // Picks a uniform index over the stored words, so at least one must be stored.
            randomNumber = UnityEngine.Random.Range(0, stroopWords.Count);
            return stroopWords[randomNumber];
        }

        //Gets the answer associated with the word
        public string GetAnswer(GameObject wordShown)
        {
            int randomNumber = -1;
            // Looks the word up by position, so it must have been added through AddElement.
            randomNumber = stroopWords.IndexOf(wordShown);
            return answer[randomNumber];
        }
    }
}
