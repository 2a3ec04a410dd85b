// Stand-in for the Unity engine: scene loading and Resources, answered from what the host registered.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal int frames;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal string path;

		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		public static ResourceRequest LoadAsync(string path)
		{
			var request = new ResourceRequest { path = path };
			EngineHost.loads.Add(request);
			return request;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Builds the host's registered scene over the next two frames.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var operation = new AsyncOperation { sceneName = sceneName };
			EngineHost.loads.Add(operation);
			return operation;
		}
	}
}
