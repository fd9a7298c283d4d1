/*
 * Draws the live output of the attached AudioSource as a waveform on a texture shown by the
 * attached GUITexture. Start creates the texture and buffers, places the GUITexture according to
 * the two flags, and starts a coroutine that clears the texture each frame, plots the current
 * samples while audio plays, and uploads the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Insight_WordRecognition
{
	/// <summary>
	/// Draw waveform.
	/// From:- http://wiki.unity3d.com/index.php/MicrophoneWaveFormPro
	/// </summary>
	[RequireComponent (typeof(GUITexture))]
	[RequireComponent (typeof(AudioSource))]
	public class DrawWaveform : MonoBehaviour 
	{
		int width = 512; //texture dimensions
		int height = 128;
		
		Color backgroundColor = new Color(0f, 0f, 0f, 0f);
		Color waveformColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		public bool colorIsGreen;
		public bool isDemoCam;
		
		Color[] blank; //just stores a cleared array for clearing the texture
		Texture2D texture; //the texture that will be displayed
		
		/// <summary>
		/// Equal to width, so each sample gets its own column.
		/// </summary>
		int size = 512; //how many points will fit over the horizontal
		float[] samples; //the raw wave samples
		
		void Start()
		{
			samples = new float[size]; 
			
			texture = new Texture2D(width, height);

			GetComponent<GUITexture>().texture = texture;

			// Three fixed layouts in normalised screen coordinates: neither flag set, green with
			// the demo camera, and green without it.
			if (!colorIsGreen)
			{
				Vector3 scale = new Vector3(0.76f, 0.65f, 1.0f);
				GetComponent<GUITexture>().transform.localScale = scale;
				
				Vector3 pos = new Vector3(0.5f, 0.55f, 0);
				GetComponent<GUITexture>().transform.position = pos;
			}
			
			
			else if(colorIsGreen && isDemoCam)
			{
				Vector3 scale = new Vector3(0.73f, 0.59f, 1.0f);
				GetComponent<GUITexture>().transform.localScale = scale;
				
				Vector3 pos = new Vector3(0.41f, 0.62f, 0);
				GetComponent<GUITexture>().transform.position = pos;
			}
			
			else
			{
				Vector3 scale = new Vector3(0.55f, 0.65f, 1.0f);

				Vector3 pos = new Vector3(0.44f, 0.61f, 0);

				GetComponent<GUITexture>().transform.localScale = scale;
				GetComponent<GUITexture>().transform.position = pos;
			}
			
			// blank holds one background colour per pixel, so a single SetPixels call clears the
			// whole texture; the green colours must be chosen before it is filled.
			blank = new Color[width * height];
			
			if (colorIsGreen)
			{
				waveformColor = Color.green;
				backgroundColor = Color.black;
			}
			
			for(int i = 0; i < blank.Length; i ++)
			{
				blank[i] = backgroundColor;
			}
			
			StartCoroutine(UpdateWaveForm());
		}

		IEnumerator UpdateWaveForm()
		{
			while (true)
			{
				GetCurWave(); 
				yield return null;
			}
		}

		/// <summary>
		/// A sample s in −1..1 maps to row height × (s + 1) / 2, so 0 lands on row 64 and −1 on row
		/// 0; x equals i because size equals width, and each sample is drawn as a 2×2 block.
		/// </summary>
		void GetCurWave()
		{
			texture.SetPixels(blank, 0);
			
			if (GetComponent<AudioSource>().isPlaying)
			{
				GetComponent<AudioSource>().GetOutputData(samples, 0); 
				
				for(int i = 0; i < size; i ++)
				{
					texture.SetPixel(width * i / size, (int)(height * (samples[i] + 1f) * 0.5f), waveformColor);
					texture.SetPixel(width * i / size + 1, (int)(height* (samples[i] + 1f) * 0.5f), waveformColor);	
					texture.SetPixel(width * i / size, (int)(height* (samples[i] + 1f) * 0.5f) + 1, waveformColor);
					texture.SetPixel(width * i / size + 1, (int)(height* (samples[i] + 1f) * 0.5f) + 1, waveformColor);
				}
			}
			
			texture.Apply();
		}
	}
}
