// Stand-in for the Unity engine (UnityEngine): AudioSource / AudioClip as plain holders (no sound device; a source "plays" for its clip's length)
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] float m_Length;
		public float length { get { return m_Length; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			var clip = new AudioClip { m_Length = lengthSamples / (float)frequency };
			clip.name = name;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		[System.NonSerialized] bool m_Playing;
		[System.NonSerialized] float m_StartTime;

		// playing until the clip's length has passed (audio runs in unscaled time), or until Stop while looping
		public bool isPlaying
		{
			get { return m_Playing && clip != null && (loop || Time.unscaledTime - m_StartTime < clip.length); }
		}

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.unscaledTime;
		}

		public void Stop() { m_Playing = false; }
	}
}
