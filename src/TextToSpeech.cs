using UnityEngine;
using System.Collections;

public class TextToSpeech : MonoBehaviour {

    public AudioSource source;
    private bool hasPlayed = false;
    private bool hasLoaded = false;

    string text;
    
    private static string GoogleURL = "http://translate.google.com/translate_tts?tl=en&q=";
	
	// Update is called once per frame
	void Update () {
        // Plays each loaded clip once. hasPlayed is set here and cleared when a new clip
        // is loaded by a later GetSpeech call, so that clip is started by this loop.
        if(!GetComponent<AudioSource>().isPlaying && !hasPlayed && hasLoaded)
        {
            GetComponent<AudioSource>().Play();
            hasPlayed = true;
        }
        
	}

    public void GetSpeech(string text)
    {
        Debug.Log("Starting get speech.....");
        this.text = text;
        StartCoroutine(GetAudioFromGoogle());
    }

    public IEnumerator GetAudioFromGoogle()
    {
        // EscapeURL encodes spaces and punctuation so the whole text stays one query value.
        WWW hs_get = new WWW(GoogleURL + WWW.EscapeURL(text));
        Debug.Log(GoogleURL + WWW.EscapeURL(text));
        yield return hs_get;

        if (hs_get.error != null)
        {
            Debug.Log("There was an error retrieving messages " + hs_get.error);
        }
        else
        {
            // On error hasLoaded stays false, so Update plays nothing.
            GetComponent<AudioSource>().clip = hs_get.GetAudioClip(false, false, AudioType.MPEG);
            hasLoaded = true;
            hasPlayed = false;
            Debug.Log("Got speech.....");
        }
    }
}
