/*
 * Produces white noise on the audio thread by filling each buffer with uniform random samples in
 * [-1, 1) scaled by currentLevel. The level stays 0, and the noise silent, until FadeNoiseLevel
 * starts a coroutine that ramps it each frame; Update ends the ramp after the duration and snaps
 * to the target.
 */
using UnityEngine;
using System;
using System.Collections;

public class WhiteNoiseGenerator : MonoBehaviour
{
    private float currentLevel;
    private System.Random RandomNumber = new System.Random();
    public float maxLevel = 1.0f;
    private float targetLevel = 0.125f;
    private float fadeTimer = 0.0f;
    private float fadeDuration = 3.0f;
    private bool fading = false;
    private float startLevel;

    private IEnumerator FadeNoise()
    {
        while (true)
        {
            // Mathf.Lerp clamps progress to [0, 1]. For example, fading from 0 to 1 over 2 s gives
            // 0.5 one second in.
            float progress = (Time.time - fadeTimer) / fadeDuration;
            currentLevel = Mathf.Lerp(startLevel, targetLevel, progress);

            yield return null;
        }
    }

    void Update()
    {
        if (fading == true && (Time.time - fadeTimer) > fadeDuration)
        {
            fading = false;
            fadeTimer = 0.0f;
            // Stops by name, which matches the string-started coroutine in FadeNoiseLevel.
            StopCoroutine("FadeNoise");
            currentLevel = targetLevel;
        }
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        // data is interleaved by channel. Each channel of a frame gets its own random value.
        for (var i = 0; i < data.Length; i += channels)
        {
            for (var c = 0; c < channels; c++)
            {
                data[i + c] = -1 + (float)(RandomNumber.NextDouble() * 2.0);
                data[i + c] *= currentLevel;
            }
        }
    }

    public void FadeNoiseLevel(float duration, float startLevel, float targetLevel)
    {
        fadeTimer = Time.time;
        this.fadeDuration = duration;
        this.targetLevel = targetLevel;
        this.startLevel = startLevel;
        this.currentLevel = startLevel;
        fading = true;
        StartCoroutine("FadeNoise");
    }

    public float GetCurrentLevel()
    {
        return currentLevel;
    }

    public float GetMaxLevel()
    {
        return maxLevel;
    }
}
