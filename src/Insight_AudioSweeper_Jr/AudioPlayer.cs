/*
 * Plays pooled one-shot sound effects and a looping background noise track for the sweep game.
 * Start loads every clip from Resources and adds audioPolyphony AudioSource components plus a
 * separate noise source, so the other public methods depend on Start having run. Sweep, click and
 * feedback sounds each borrow the first idle pooled source via GetAudio. The index of the last
 * sweep's source is kept so SweepPlaying can poll it. Noise volume fades are driven by a coroutine
 * that lerps each frame, while Update ends the fade once its duration has passed.
 */
using UnityEngine;

namespace Insight_AudioSweeper_Jr
{
    public class AudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// Read once in Start to size the pool, so changing it later has no effect; it must be at
        /// least one because GetAudio reads the first pooled source unconditionally.
        /// </summary>
        public int audioPolyphony; // How mnay sound sources on game controller
        AudioSource[] audioSources;
        AudioSource noiseSource;

        /// <summary>
        /// The first index picks one of four sweep ranges (0 to 3) and the second a duration from
        /// fileTimes, so [2, 0] holds the Tri2000-5000 upward clip at 200ms.
        /// </summary>
        AudioClip[,] timedSweepsUp, timedSweepsDown;
        AudioClip clickSound, positive, negative;
        AudioClip noise;

        /// <summary>
        /// Duration suffixes of the sweep clip names, ordered longest to shortest; the sweep level
        /// indexes this array, so higher levels play shorter sweeps.
        /// </summary>
        string[] fileTimes = { "200ms", "175ms", "150ms", "125ms", "100ms", "75ms", "56ms", "42ms", "32ms", "25ms", "20ms", "16ms" };

        /// <summary>
        /// Index of the pooled source that played the most recent sweep, read by SweepPlaying; it
        /// starts at 0.
        /// </summary>
        int sweepSourceIndex;

        /// <summary>
        /// Fade state shared by SetNoiseFade, the FadeNoiseDistraction coroutine and Update;
        /// noiseFadeTimer holds the Time.time at which the fade began.
        /// </summary>
        private float noiseStartLevel;
        private float noiseFadeTimer;
        private float noiseFadeDuration;
        private float noiseTargetLevel = 1f;
        public float noiseCurrentLevel;
        private bool noiseFading = false;


        void Start()
        {
            audioSources = new AudioSource[audioPolyphony];
            timedSweepsUp = new AudioClip[4, 12];
            timedSweepsDown = new AudioClip[4, 12];

            // Load triangle sweeps
            string directory = "Insight_Assets/Audio/AudioSweeps/";
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < fileTimes.Length; j++)
                {
                    timedSweepsUp[0, j] = Resources.Load(directory + "Tri1000-2500" + "_" + fileTimes[j]) as AudioClip;
                    timedSweepsDown[0, j] = Resources.Load(directory + "Tri2500-1000" + "_" + fileTimes[j]) as AudioClip;
                    timedSweepsUp[1, j] = Resources.Load(directory + "Tri500-1500" + "_" + fileTimes[j]) as AudioClip;
                    timedSweepsDown[1, j] = Resources.Load(directory + "Tri1500-500" + "_" + fileTimes[j]) as AudioClip;
                    timedSweepsUp[2, j] = Resources.Load(directory + "Tri2000-5000" + "_" + fileTimes[j]) as AudioClip;
                    timedSweepsDown[2, j] = Resources.Load(directory + "Tri5000-2000" + "_" + fileTimes[j]) as AudioClip;
                    timedSweepsUp[3, j] = Resources.Load(directory + "Tri1500-3750" + "_" + fileTimes[j]) as AudioClip;
                    timedSweepsDown[3, j] = Resources.Load(directory + "Tri3750-1500" + "_" + fileTimes[j]) as AudioClip;
                }
            }

            clickSound = Resources.Load("Insight_Assets/Audio/Clack") as AudioClip;

            positive = Resources.Load("Insight_Assets/Audio/Ding_C4") as AudioClip;
            negative = Resources.Load("Insight_Assets/Audio/Negative") as AudioClip;

            noise = Resources.Load("JrAssets/KidsPlaying_8bitMono") as AudioClip;
            // The noise gets its own source outside the pool, so GetAudio never hands it out and
            // one-shots never cut it off; its volume stays at zero until a fade raises it.
            noiseSource = gameObject.AddComponent<AudioSource>();
            noiseSource.clip = noise;
            noiseSource.loop = true;
            noiseSource.volume = 0;

            // Create the pooled sound sources
            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i] = gameObject.AddComponent<AudioSource>();
            }
        }

        private void Update()
        {
            if (noiseFading)
            {
                // Once more than noiseFadeDuration seconds have passed, the fade ends; a downward
                // fade (start above target) also stops playback, while an upward fade leaves the
                // noise looping.
                if (Time.time - noiseFadeTimer > noiseFadeDuration)
                {
                    if (noiseStartLevel > noiseTargetLevel)
                    {
                        StopNoise();
                    }
                    noiseFading = false;
                    noiseFadeTimer = 0;
                    noiseCurrentLevel = noiseTargetLevel;
                    // Stopping by name matches the string-based StartCoroutine in SetNoiseFade,
                    // which Unity requires for StopCoroutine(string) to find it.
                    StopCoroutine("FadeNoiseDistraction");
                }
            }
        }


        //----------FADING NOISE SETTINGS----------//
        private System.Collections.IEnumerator FadeNoiseDistraction()
        {
            while (true)
            {
                // Example: with duration 2, start 0 and target 1, one second in gives progress 0.5
                // and volume 0.5; Mathf.Lerp clamps progress, so overshooting holds the target.
                float progress = (Time.time - noiseFadeTimer) / noiseFadeDuration;
                noiseCurrentLevel = Mathf.Lerp(noiseStartLevel, noiseTargetLevel, progress);
                noiseSource.volume = noiseCurrentLevel;
                yield return null;
            }
        }

        /// <summary>
        /// Starts noise playback if needed and fades linearly from startLevel to targetLevel over
        /// duration seconds; the level jumps to startLevel at once, whatever it was before.
        /// </summary>
        public void SetNoiseFade(float duration, float startLevel, float targetLevel)
        {
            if (!noiseSource.isPlaying)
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
        /// Returns the first idle pooled source through source, along with its index; if every
        /// source is busy, it falls back to source 0 and index 0, layering the new one-shot onto
        /// it.
        /// </summary>
        int GetAudio(ref AudioSource source)
        {
            int index = 0;
            source = audioSources[0];
            for (int i = 0; i < audioSources.Length; i++)
            {
                if (!audioSources[i].isPlaying)
                {
                    source = audioSources[i];
                    index = i;
                    break;
                }
            }
            return index;
        }

        public void PlayUpSweep(int sweepRange, int level)
        {
            // Clamps level into fileTimes, so 15 becomes 11 (16ms) and -3 becomes 0 (200ms);
            // sweepRange is not clamped and must be 0 to 3.
            if (level >= fileTimes.Length)
            {
                level = fileTimes.Length - 1;
            }
            else if (level < 0)
            {
                level = 0;
            }

            AudioSource source = new AudioSource();

            // Remembering this index lets SweepPlaying report whether this sweep's source is still
            // sounding.
            sweepSourceIndex = GetAudio(ref source);
            source.PlayOneShot(timedSweepsUp[sweepRange, level]);
        }

        public void PlayDownSweep(int sweepRange, int level)
        {
            if (level >= fileTimes.Length)
            {
                level = fileTimes.Length - 1;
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
        /// Is the sweep still playing.
        /// </summary>
        /// <returns></returns>
        public bool SweepPlaying()
        {
            if (sweepSourceIndex >= 0)
            {
                // Checks the whole source, so any other one-shot later given the same source also
                // counts as the sweep playing.
                if (audioSources[sweepSourceIndex].isPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        public void PlayClick()
        {
            AudioSource source = new AudioSource();
            // The returned index is discarded because only sweeps are tracked for SweepPlaying.
            GetAudio(ref source);
            source.PlayOneShot(clickSound);
        }

        public void PlayPositive()
        {
            AudioSource source = new AudioSource();
            GetAudio(ref source);
            source.PlayOneShot(positive);
        }

        public void PlayNegative()
        {
            AudioSource source = new AudioSource();
            GetAudio(ref source);
            source.PlayOneShot(negative);
        }
    }
}
