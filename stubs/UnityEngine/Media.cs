// Stand-in for the Unity engine's animation, sound, particles and rendering: state only, no art, sound or pixels.
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationState {
		public string name;
		public float speed = 1f, time;
		internal readonly List<Transform> mixingTransforms = new List<Transform>();
		public void AddMixingTransform(Transform mix) { mixingTransforms.Add(mix); }
	}

	// There is no art, so no clip lengths: a clip plays until it is stopped or replaced.
	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playingClip { get; private set; }

		public AnimationState this[string clipName] {
			get {
				AnimationState state;
				if (!states.TryGetValue(clipName, out state)) {
					states[clipName] = state = new AnimationState { name = clipName };
				}
				return state;
			}
		}

		public bool isPlaying { get { return playingClip != null; } }
		public bool IsPlaying(string clipName) { return playingClip == clipName; }
		public void Play(string clipName) {
			playingClip = clipName;
			this[clipName].time = 0f;
		}
		/// <summary>
		/// No fading or weights here: both start the clip at once, so Blend replaces the playing
		/// clip where Unity mixes it in.
		/// </summary>
		public void CrossFade(string clipName, float fadeLength = 0.3f) { Play(clipName); }
		public void Blend(string clipName, float targetWeight = 1f, float fadeLength = 0.3f) { Play(clipName); }
		// With no clip lengths, a queued clip only starts when nothing plays.
		public void PlayQueued(string clipName) {
			if (!isPlaying) {
				Play(clipName);
			}
		}
		public void CrossFadeQueued(string clipName, float fadeLength = 0.3f) { PlayQueued(clipName); }
		public void Stop() { playingClip = null; }
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }
		public static AudioClip lastClipAtPoint { get; private set; }
		/// <summary>
		/// isPlaying stays on until Stop, where Unity's ends with the clip.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { lastClipAtPoint = clip; }
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader here; Unity returns null for one it cannot find.
		/// </summary>
		public static Shader Find(string name) {
			Shader shader;
			if (!shaders.TryGetValue(name, out shader)) {
				shaders[name] = shader = new Shader { name = name };
			}
			return shader;
		}
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component {
		public Material material;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
	}
}
