// Part of the engine stand-in (UnityEngine.SceneManagement): the newer scene API over the same host scene table.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string sceneName;
		internal int index;
		public string name { get { return sceneName; } }
		public int buildIndex { get { return index; } }
		public bool isLoaded { get { return sceneName != null; } }
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return StandIn.SceneNames.Count; } }
		public static Scene GetActiveScene() { return new Scene { sceneName = StandIn.CurrentScene, index = StandIn.CurrentSceneIndex }; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { StandIn.RequestLoad(sceneName, mode == LoadSceneMode.Additive); }
		public static void LoadScene(int sceneBuildIndex) { StandIn.RequestLoad(sceneBuildIndex, false); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return StandIn.RequestLoad(sceneName, false); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return StandIn.RequestLoad(sceneName, mode == LoadSceneMode.Additive); }
	}
}
