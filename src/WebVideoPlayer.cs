/*
 * Plays a science video full screen. Start turns background music off, picks the URL and a local
 * path, and starts DownloadAndPlayVideo. On first use that coroutine saves the file under
 * persistentDataPath, then passes the local path to PlayStreamingVideo. When MCP.userInfo is null
 * it passes the remote URL instead. While the download runs, DoGUI draws a centered box with a
 * percentage and a bar fed by downloadProgress. Ending playback or losing application focus goes
 * back through EmptyMenu_Screen on the main camera, and OnDestroy turns music back on if it was on
 * at start.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class WebVideoPlayer : MenuScreen {

	public WWW wwwData;
    bool restartMusic;
    
    Texture testPattern;
    Texture loadingBackground;
    Texture loadingProgress;
    bool isDownloading;
    float downloadProgress;
    Rect loadingBox;

   /// <summary>
   /// Used only when MCP.userInfo is null; videoFile then stays null, so the video streams from
   /// here without caching.
   /// </summary>
   string url = MCP.serverURL + "/ScienceVideos/" + "Science_3.ogv";
    
    string videoFile;
    Rect screenSize;

    bool prevFocus = true; //responsible for device losing focus

	void Start () {
        testPattern = Resources.Load("TestPattern") as Texture;
        loadingBackground = Resources.Load("Graphs/insightchart_bg") as Texture;
        loadingProgress = Resources.Load("Graphs/insightchart_start") as Texture;

        // restartMusic keeps the earlier music setting, so OnDestroy re-enables music only if it
        // was on.
        if(sndManager != null)
        {
            restartMusic = sndManager.GetBackgroundMusicEnabled();
            sndManager.SetBackgroundMusicEnabled(false);
        }

        if(MCP.userInfo != null)
        {
            url = MCP.siteURL + "ScienceVideos/" + MCP.webURLToPlay;
            // The cache file has the same name as the remote video, so a later visit finds it
            // through File.Exists and skips the download.
            videoFile = Application.persistentDataPath + "/" + MCP.webURLToPlay;
            Debug.Log("Video URL = " + MCP.webURLToPlay);
        }

        wwwData = new WWW(url);
		StartCoroutine(DownloadAndPlayVideo());
	}
	
	IEnumerator DownloadAndPlayVideo()
    {
        string playVideoFile = videoFile;

        if(videoFile == null)
        {
            StartCoroutine(PlayStreamingVideo(url));
            yield break;
        }

        if(!System.IO.File.Exists(videoFile))
        {
            isDownloading = true;
            WWW www = new WWW(url);
            // Polls once per frame, copying progress into downloadProgress for DoGUI to draw.
            while (!www.isDone)
            {
                downloadProgress = www.progress;
                yield return null;
            }

            if(www != null && www.isDone && www.error == null)
            {
                // FileMode.Create replaces any existing file of the same name.
                FileStream fs = new FileStream(videoFile, FileMode.Create);
                fs.Write(www.bytes, 0, www.bytes.Length);
                fs.Close();
            }
        }

        StartCoroutine(PlayStreamingVideo("file://" + playVideoFile));
    }

    IEnumerator PlayStreamingVideo(object URL)
    {
        Handheld.PlayFullScreenMovie((string)URL, Color.black, FullScreenMovieControlMode.CancelOnInput);
        yield return new WaitForEndOfFrame(); //let's make sure movie playback is finished

        yield return new WaitForEndOfFrame();

        Debug.Log ("Video playback completed.");

        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<EmptyMenu_Screen>().Back();
    }
	
	// Update is called once per frame
	void Update () {

      

    }

    override public void DoGUI()
    {
       // screenSize.width is 0 on the first call, so the rectangles are built then, and again only
       // when the screen width changes.
       if(screenSize.width == 0 || Screen.width != screenSize.width)
        {
            screenSize = new Rect(0, 0, Screen.width, Screen.height);
            loadingBox = new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f);
        }

        if(!Application.HasProLicense())
        {
            GUI.DrawTexture(new Rect(Screen.width * 0.125f, Screen.height * 0.125f, Screen.width * 0.75f, Screen.height * 0.75f), testPattern);
        }

        if(isDownloading)
        {  
            GUI.Box(loadingBox, "", "DefaultPopUp");
            GUI.BeginGroup(loadingBox);
            
            if(downloadProgress == 0)
            {
                GUI.Label(new Rect(loadingBox.width * 0.25f, loadingBox.height * 0.15f, loadingBox.width * 0.5f, loadingBox.height * 0.5f), "Downloading... ", "PopUpContent");
            }
            else
            {
                // The percentage is (int)(progress * 100 + 1), so 0.5 shows 51% and a small
                // nonzero progress shows at least 1%.
                GUI.Label(new Rect(loadingBox.width * 0.25f, loadingBox.height * 0.15f, loadingBox.width * 0.5f, loadingBox.height * 0.5f), "Downloading... " + (int)(downloadProgress * 100 + 1) + "%", "PopUpContent");
            }
			GUI.DrawTexture(new Rect(loadingBox.width * 0.15f, loadingBox.height * 0.5f, loadingBox.width * 0.7f, loadingBox.height * 0.15f), loadingBackground);
			// Drawn over the background bar with its width scaled by progress: at 0.5 it covers
			// half of the bar's 70% of the box width.
			GUI.DrawTexture(new Rect(loadingBox.width * 0.15f, loadingBox.height * 0.5f, loadingBox.width * 0.7f * downloadProgress, loadingBox.height * 0.15f), loadingProgress);
            GUI.EndGroup();
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // prevFocus makes repeated calls with the same status do nothing; only a change to false
        // calls Back.
        if(focusStatus != prevFocus)
        {
            if(focusStatus)
            {
                prevFocus = focusStatus;
            }
            else
            {
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<EmptyMenu_Screen>().Back();
                Debug.Log("Regained focus...");
                prevFocus = focusStatus;
            }
        }
    }

    void OnDestroy()
    {
        if(restartMusic && sndManager != null)
        {
            sndManager.SetBackgroundMusicEnabled(true);
        }
    }
}
