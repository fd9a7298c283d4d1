/*
 * Plays a full-screen handheld movie from filePath, which defaults to triangle_lucy.mp4 in the
 * streaming assets folder when left empty. A path containing "://" is downloaded with WWW instead;
 * its text goes into result and no movie is played.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class PlayMovie : MonoBehaviour
{
    public string filePath;
 
    public string result = string.Empty;
 
    private void Start()
    {
        if (string.IsNullOrEmpty(filePath))
            filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "triangle_lucy.mp4");
        StartCoroutine(CoroutinePlayMovie());
    }
 
    protected IEnumerator CoroutinePlayMovie()
    {
        if (filePath.Contains("://"))
        {
            var w = new WWW(filePath);
            yield return w;
            result = w.text;
        }
        else
        {
            Handheld.PlayFullScreenMovie(filePath, Color.black, FullScreenMovieControlMode.CancelOnInput);
        }
 
        yield return new WaitForSeconds(2f);
    }
}
