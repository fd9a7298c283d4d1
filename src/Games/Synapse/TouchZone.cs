using UnityEngine;

namespace Games.Synapse
{
	/// <summary>
	/// Component with no behaviour yet.
	/// </summary>
	public class TouchZone : MonoBehaviour 
	{
		// Use this for initialization
		void Start () 
		{
		}
	}
}
