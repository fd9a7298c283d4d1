/*
 * Plays short sound effects through a small pool of AudioSource components, and defines the data
 * types of a stack-matching game. Those types are a fixed-capacity column of symbol slots, the
 * per-stage results sent for a game, and a pair of start and target grids. AudioPlayer must run
 * Start before any play call, since Start creates the pool and reads the mute setting. Stack keeps
 * its slots in an array with index 0 at the bottom: -1 marks an empty slot, and several queries
 * return -2 when there is no answer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Insight_StackMatch_Jr
{
    /* Playing nice with sound */

    public class AudioPlayer : MonoBehaviour
    {
        private AudioSource[] audioSources;
        private AudioClip positive;
        private AudioClip negative;
        private AudioClip swish;
        private AudioClip win;
        private AudioClip select;

        /// <summary>
        /// Number of AudioSource components created, and so how many clips can sound at once.
        /// </summary>
        public int audioPolyphony = 2;

        bool mute = false;

        void Start()
        {
            audioSources = new AudioSource[audioPolyphony];
            positive = Resources.Load("Insight_Assets/Audio/Ding_C4") as AudioClip;
            negative = Resources.Load("Insight_Assets/Audio/Negative") as AudioClip;
            swish = Resources.Load("Insight_Assets/Audio/Swish") as AudioClip;
            win = Resources.Load("Insight_Assets/Audio/WinAnnounce") as AudioClip;
            select = Resources.Load("Insight_Assets/Audio/Clack") as AudioClip;


            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i] = gameObject.AddComponent<AudioSource>();
            }

            // The mute setting is read only once, at Start. A value of 1 silences every play call.
            int muteIt = PlayerPrefs.GetInt("MuteAudio");
            if (muteIt == 1)
            {
                mute = true;
            }
        }

        /// <summary>
        /// Hands out the first idle source. When all are busy it returns source 0, which cuts off
        /// whatever that source is playing.
        /// </summary>
        private void GetAudio(ref AudioSource source)
        {
            for (int i = 0; i < audioSources.Length; i++)
            {
                if (!audioSources[i].isPlaying)
                {
                    source = audioSources[i];
                    return;

                }
            }

            source = audioSources[0];
        }

        private double GetNoteFrequency(float baseFreq, int st)
        {
            // 1.0594631 is the twelfth root of 2, the equal-tempered semitone. For example, base
            // 440 with st 12 gives about 880.
            double fh = baseFreq * Mathf.Pow(1.0594631f, st);
            return fh;
        }

        private double GetNoteRatio(float baseFreq, int semitones)
        {
            double noteFreq = GetNoteFrequency(baseFreq, semitones);
            // The base cancels out, so the ratio is 2^(semitones/12), for example 2 for 12
            // semitones.
            double noteRatio = noteFreq / baseFreq;
            return noteRatio;
        }

		public void PlaySound(AudioClip clip,float pitch)
		{
			if (mute)
                return;
			
            AudioSource source = new AudioSource();
			GetAudio(ref source);
			source.pitch = pitch;
			source.clip = clip;
			source.Play();
		}

        public void PlayPositive(int count)
        {
            PlaySound(positive,1);
        }        
        
        public void PlaySwap()
        {
            PlaySound(swish, Random.Range(0.95f,1.1f));
        }

        public void PlayWin()
        {
            PlaySound(win, 1);
        }

        public void PlayNegative()
        {
            PlaySound(negative, 1);
        }

        public void PlaySelect()
        {
            PlaySound(select,1);
        }
    }

	public class Stack
	{
		/// <summary>
		/// Fixed at maxDepth slots, of which only the first depth are used.
		/// </summary>
		private int[] elements;
	    private int numSymbols;
		private int maxDepth = 10;
		private int depth = 3;
		
		public Stack(int depth)
		{
			elements = new int[maxDepth];
			this.depth = depth;
			numSymbols = 0;
			
			for(int i = 0; i < depth;++i)
			{
				// Marks every used slot as empty.
				elements[i] = -1;
			}
		}
		
		public int this[int i]
		{
			get
			{
				// Reads at or past Depth return -2 and writes there are ignored. Equal relies on
				// this when comparing against a shorter stack.
				if(i < Depth)
					return elements[i];
				else
					return -2;
			}
			set
			{
				if(i < Depth)
					elements[i] = value;
			}
		}
		
		public int Depth
		{
			get
			{
				return depth;
			}
			set
			{
				depth = value;
			}
		}
		
		/// <summary>
		/// Fills the lowest empty slot and returns false when none of the first Depth slots is
		/// empty.
		/// </summary>
		public bool Push(int value)
		{
			bool result = false;
			for(int i = 0; i < Depth;++i)
			{
				if(elements[i] == -1)
				{	
					elements[i] = value;
                    result = true;
                    numSymbols += 1;
					break;
				}
			}

            return result;
		}
		
		/// <summary>
		/// Takes the highest non-negative slot, or returns -2 if there is none.
		/// </summary>
		public int Pop()
		{
			int result = -2;
			
			for(int i = Depth-1; i >= 0; --i)
			{
				if(elements[i] >= 0)
				{
					result = elements[i];
					elements[i] = -1;
                    numSymbols -= 1;
					break;
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns 0 both for an empty stack and for a single symbol at the bottom.
		/// </summary>
		public int GetTopElementIndex()
		{
			int index = 0;
			
			for(int i = Depth-1; i >= 0; --i)
			{
				if(elements[i] >= 0)
				{
					index = i;
					break;
				}
			}
			
			
			return index;
		}
		
		/// <summary>
		/// Returns -2 when the stack is full.
		/// </summary>
		public int GetTopFreeElementIndex()
		{
			int result = -2;
			
			for(int i = 0; i < Depth;++i)
			{
				if(elements[i] == -1)
				{	
					result = i;
					break;
				}
			}
			
			return result;
		}
		
		public int GetTopSymbol()
		{
			int result = -2;
			
			for(int i = Depth-1; i >= 0; --i)
			{
				if(elements[i] > -1)
				{
					result = elements[i];
					break;
				}
			}
			
			return result;
		}
		
		public int GetTopSymbolIndex()
		{
			int result = 0;
			
			for(int i = Depth-1; i >= 0; --i)
			{
				if(elements[i] > -1)
				{
					result = i;
					break;
				}
			}
						
			return result;
		}
		
		public int GetElement(int row)
		{
			if(row >= Depth)
				return -1;
			else
				return elements[row];
		}

        public void SetElement(int row, int value)
        {
            if (row >= Depth)
                return;
            else
                elements[row] = value;
        }
		
		/// <summary>
		/// Treats 0 as empty as well as -1, while Push, Pop and Full treat 0 as a stored value.
		/// </summary>
		public bool Empty()
		{
			bool result = true;
			
			for(int i = Depth-1; i >= 0; --i)
			{
				if(elements[i] != -1 && elements[i] != 0)
				{
					result = false;
					break;
				}
			}
			
			return result;
		}
		
		public bool Full()
		{
			bool result = true;
			
			for(int i = 0; i < Depth; ++i)
			{
				if(elements[i] == -1)
				{
					result = false;
					break;
				}
			}
			
			return result;
		}
		
		public bool Equal(Stack other)
		{
			bool equal = true;
			
			for(int i = 0; i < Depth; ++i)
			{
				if(elements[i] != other[i])
				{
					equal = false;
					break;
				}
			}	
			
			return equal;
		}
		
		/// <summary>
		/// A single pass moves each symbol down at most one slot into an empty slot below it.
		/// [-1,5,7] becomes [5,7,-1], but [-1,-1,5] only becomes [-1,5,-1].
		/// </summary>
		public void Compress()
		{
			for(int i = 1; i < Depth; ++i)
			{
				if(elements[i] >= 0 && elements[i-1] == -1)
				{
					elements[i-1] = elements[i];
					elements[i] = -1;
				}
			}
		}

        public int GetSymbolCount()
        {
            int count = 0;

            for (int i = 0; i < Depth; ++i)
            {
                // Only values above 0 are counted, so 0 and -1 both count as no symbol.
                if (elements[i] > 0)
                    count++;
            }

            return count;
        }

	}

	// So we can send data down to the site
	public class StageResults
	{
		/// <summary>
		/// Times are kept as strings.
		/// </summary>
		public string timeToComplete;
		
		public bool didComplete;
		      
      	public string timeAllowed;
    
	  	public int  stageID;
    
	  	public int  swapsTaken;
    
	  	public int  swapsGoal;
    
	  	public string firstSwapTime;
	}

   	public class Data
   	{
		public List<StageResults> stageResults;

   		public bool feedbackPositive;

   		public Data()
   		{
   			stageResults = new List<StageResults>();
   		}
   	}

	// Data type representing the basic setup for a game (the target configuration, and the start config)
	public class SetupInfo
    {
		private int[] startGrid = new int[9];
		private int[] endGrid = new int[9];
		
		/// <summary>
		/// Initialize a new instance of the <see cref="SetupInfo"/> class.
		/// </summary>
		/// <param name='start'>
		/// Start grid configuration.
		/// </param>
		/// <param name='end'>
		/// End grid configuration.
		/// </param>
		/// <param name='swaps'>
		/// Amount of stack swaps that need to be made to get from start to end.
		/// </param>
		public SetupInfo(int[] start, int[] end, int swaps)
		{
			// Keeps the caller's arrays, not copies, so later changes to them show through the
			// getters.
			startGrid = start;
			endGrid = end;
		}
		
		public int[] GetStartGrid()
		{
			return startGrid;
		}
		
		public int[] GetEndGrid()
		{
			return endGrid;
		}
	}

}
