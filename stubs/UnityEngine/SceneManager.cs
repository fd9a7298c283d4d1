// Part of the engine stand-in (UnityEngine.SceneManagement): the namespace some scripts import (they call none of its scene API).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
}
