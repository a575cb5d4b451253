// Stand-in for the Unity engine's audio (UnityEngine): clips with a length and sources that "play" for that long; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		double playStart = -1;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }

		public bool isPlaying
		{
			get { return playStart >= 0 && m_Clip != null && isActiveAndEnabled && Host.now < playStart + m_Clip.length; }
		}

		public void Play() { if (isActiveAndEnabled) playStart = Host.now; }
		public void Stop() { playStart = -1; }

		/// <summary>Plays the clip once at the point; a null clip is taken.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}
}
