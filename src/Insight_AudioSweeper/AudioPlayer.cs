/*
 * Plays short triangle-wave pitch sweeps and feedback sounds through a pool of audioPolyphony
 * AudioSources, plus a looping noise track whose volume can be faded. Start loads every clip from
 * Resources and adds the sources, so audioPolyphony must be at least 1 before Start runs. Each
 * one-shot sound takes the first idle pooled source, or the first source when all of them are
 * busy. SetNoiseFade starts a coroutine that moves the noise volume toward a target every frame,
 * and Update ends the fade once its duration has passed.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Insight_AudioSweeper
{
    public class AudioPlayer : MonoBehaviour
    {
        public int audioPolyphony;

        private AudioSource[] audioSources;

        private AudioSource noiseSource;
        /// <summary>
        /// Clip-name suffixes by level index: level 0 uses the 100 ms sweep and level 7 the 16 ms
        /// one, so higher levels play shorter sweeps.
        /// </summary>
        private string[] fileTimes = { "100ms", "75ms", "56ms", "42ms", "32ms", "25ms", "20ms", "16ms" };
        /// <summary>
        /// Indexed as [sweepRange, level], four ranges by eight durations; timedSweepsDown holds
        /// the same ranges with the pitch running the other way.
        /// </summary>
        private AudioClip[,] timedSweepsUp;
        private AudioClip[,] timedSweepsDown;
        private AudioClip clickSound;
        private AudioClip positive;
        private AudioClip negative;
        private AudioClip noise;
        private int sweepSourceIndex;
        private float noiseStartLevel;
        private float noiseFadeTimer;
        private float noiseFadeDuration;

        public float noiseCurrentLevel;

        private bool noiseFading;


        private float noiseTargetLevel = 1.0f;
        // Use this for initialization
        void Start()
        {
            audioSources = new AudioSource[audioPolyphony];

            //Sweep pitch ranges
            //0000  -  1000-2500 hz
            //0001  -  500-1500  hz
            //0010  -  2000-5000 hz
            //0011  -  1500-3750 hz

            timedSweepsUp = new AudioClip[4, 8];
            timedSweepsDown = new AudioClip[4, 8];

            string filePath = "Insight_Assets/Audio/AudioSweeps/";

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < fileTimes.Length; j++)
                {
                    // Clip names give the start and end frequency, so each Down clip reverses the
                    // pair used by its Up clip.
                    timedSweepsUp[0, j] = Resources.Load(filePath + "Tri1000-2500_" + fileTimes[j]) as AudioClip;
                    timedSweepsDown[0, j] = Resources.Load(filePath + "Tri2500-1000_" + fileTimes[j]) as AudioClip;

                    timedSweepsUp[1, j] = Resources.Load(filePath + "Tri500-1500_" + fileTimes[j]) as AudioClip;
                    timedSweepsDown[1, j] = Resources.Load(filePath + "Tri1500-500_" + fileTimes[j]) as AudioClip;

                    timedSweepsUp[2, j] = Resources.Load(filePath + "Tri2000-5000_" + fileTimes[j]) as AudioClip;
                    timedSweepsDown[2, j] = Resources.Load(filePath + "Tri5000-2000_" + fileTimes[j]) as AudioClip;

                    timedSweepsUp[3, j] = Resources.Load(filePath + "Tri1500-3750_" + fileTimes[j]) as AudioClip;
                    timedSweepsDown[3, j] = Resources.Load(filePath + "Tri3750-1500_" + fileTimes[j]) as AudioClip;
                }
            }


            clickSound = Resources.Load("Insight_Assets/Audio/Clack") as AudioClip;
            positive = Resources.Load("Insight_Assets/Audio/Ding_C4") as AudioClip;
            negative = Resources.Load("Insight_Assets/Audio/Negative") as AudioClip;
            noise = Resources.Load("Insight_Assets/Audio/NoisyAtmos1") as AudioClip;

            // The noise source starts silent and does not play until PlayNoise or SetNoiseFade is
            // called.
            noiseSource = gameObject.AddComponent<AudioSource>();
            noiseSource.clip = noise;
            noiseSource.loop = true;
            noiseSource.volume = 0;

            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i] = gameObject.AddComponent<AudioSource>();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Once the fade time is up, the level is set to the target and the coroutine is
            // stopped by name, matching the string form used to start it. A fade downward, with
            // the start above the target, also stops noise playback.
            if (noiseFading && Time.time - noiseFadeTimer > noiseFadeDuration)
            {
                if (noiseStartLevel > noiseTargetLevel)
                {
                    StopNoise();
                }

                noiseFading = false;
                noiseFadeTimer = 0;
                noiseCurrentLevel = noiseTargetLevel;
                StopCoroutine("FadeNoiseDistraction");
            }
        }

        IEnumerator FadeNoiseDistraction()
        {
            while (true)
            {
                // Mathf.Lerp clamps progress to 0–1. Example: start 0, target 1, duration 2 s, and
                // 0.5 s in, gives progress 0.25 and volume 0.25.
                float progress = (Time.time - noiseFadeTimer) / noiseFadeDuration;
                noiseCurrentLevel = Mathf.Lerp(noiseStartLevel, noiseTargetLevel, progress);
                noiseSource.volume = noiseCurrentLevel;

                yield return null;
            }
        }
        /// <summary>
        /// Restarts noise playback if it had stopped, then records the fade values that
        /// FadeNoiseDistraction and Update read.
        /// </summary>
        public void SetNoiseFade(float duration, float startLevel, float targetLevel)
        {
            if (noiseSource.isPlaying == false)
            {
                noiseSource.Play();
            }

            noiseFadeTimer = Time.time;
            noiseFadeDuration = duration;
            noiseTargetLevel = targetLevel;
            noiseStartLevel = startLevel;
            noiseCurrentLevel = startLevel;
            noiseFading = true;

            StartCoroutine("FadeNoiseDistraction");
        }

        public float GetCurrentNoiseLevel()
        {
            return noiseCurrentLevel;
        }

        public void PlayNoise()
        {
            noiseSource.Play();
        }

        public void StopNoise()
        {

            noiseSource.Stop();
        }

        /// <summary>
        /// Returns the index of the first pooled source that is not playing and sets source to it;
        /// if every source is busy, both fall back to the first source.
        /// </summary>
        private int GetAudio(ref AudioSource source)
        {
            int audioIndex = 0;

            source = audioSources[0];

            for (int i = 0; i < audioSources.Length; i++)
            {
                if (audioSources[i].isPlaying == false)
                {
                    source = audioSources[i];
                    audioIndex = i;
                    break;
                }
            }

            return audioIndex;
        }

        /// <summary>
        /// level is clamped to 0–7 to index fileTimes, but sweepRange is used as given and must be
        /// 0–3.
        /// </summary>
        public void PlayUpSweep(int sweepRange, int level)
        {
            if (level > 7)
            {
                level = 7;
            }
            else if (level < 0)
            {
                level = 0;
            }

            AudioSource source = new AudioSource();

            // The chosen index is kept so that SweepPlaying checks the source this sweep used.
            sweepSourceIndex = GetAudio(ref source);

            source.PlayOneShot(timedSweepsUp[sweepRange, level]);
        }

        public void PlayDownSweep(int sweepRange, int level)
        {
            if (level > 7)
            {
                level = 7;
            }
            else if (level < 0)
            {
                level = 0;
            }

            AudioSource source = new AudioSource();

            sweepSourceIndex = GetAudio(ref source);

            source.PlayOneShot(timedSweepsDown[sweepRange, level]);
        }

        /// <summary>
        /// True while the source picked for the most recent sweep is still playing.
        /// </summary>
        public bool SweepPlaying()
        {
            if (sweepSourceIndex >= 0 && audioSources[sweepSourceIndex].isPlaying)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The index from GetAudio is not stored, so click and feedback sounds leave
        /// sweepSourceIndex unchanged.
        /// </summary>
        public void PlayClick()
        {
            AudioSource source = new AudioSource();

            int index = GetAudio(ref source);

            source.PlayOneShot(clickSound);
        }

        public void PlayPositive()
        {
            AudioSource source = new AudioSource();

            int index = GetAudio(ref source);

            source.PlayOneShot(positive);
        }

        public void PlayNegative()
        {
            AudioSource source = new AudioSource();

            int index = GetAudio(ref source);

            source.PlayOneShot(negative);
        }
    }
}
