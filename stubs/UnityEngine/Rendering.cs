// Stand-in for the Unity engine: cameras, materials, renderers, particles and sound, kept as
// plain state (nothing is drawn or heard).
namespace UnityEngine
{
	public class Texture : Object { }
	public class Cubemap : Texture { }

	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public float farClipPlane = 1000f;

		// Reports success; nothing is rendered.
		public bool RenderToCubemap(Cubemap cubemap) { return cubemap != null; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		public Material material
		{
			get
			{
				if (sharedMaterial == null) sharedMaterial = new Material();
				return sharedMaterial;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		// withChildren also plays or stops the particle systems of the object's children.
		public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }
		public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }

		void SetPlaying(bool playing, bool withChildren)
		{
			if (!withChildren)
			{
				isPlaying = playing;
				return;
			}
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = playing;
		}
	}

	public class AudioClip : Object
	{
		// Seconds; 0 plays until stopped.
		public float length;

		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// A source's play state; a clip with a length stops by itself once it has played (unless looping).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		bool playing, paused, wasActive;
		double startedAt, pausedAt;

		// A source set to play on awake starts each time it becomes active.
		internal void RefreshPlayOnAwake()
		{
			bool active = isActiveAndEnabled;
			if (active && !wasActive && playOnAwake && clip != null) Play();
			wasActive = active;
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || paused) return false;
				if (loop || clip == null || clip.length <= 0f) return true;
				playing = (Time.unscaledTimeD - startedAt) * Mathf.Abs(pitch) < clip.length;
				return playing;
			}
		}

		public void Play()
		{
			playing = true;
			paused = false;
			startedAt = Time.unscaledTimeD;
		}

		public void Stop() { playing = paused = false; }

		public void Pause()
		{
			if (!playing || paused) return;
			paused = true;
			pausedAt = Time.unscaledTimeD;
		}

		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			startedAt += Time.unscaledTimeD - pausedAt;
		}
	}
}
