// Stand-in for the engine's SceneManager: a load happens at the end of the frame and runs the builder the host registered.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
	}
}
