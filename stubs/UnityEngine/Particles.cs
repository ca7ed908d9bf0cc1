// Stand-in for the Unity engine (UnityEngine): ParticleSystem as a plain holder (plays for its duration, counts emitted particles for their lifetime; nothing is drawn)
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public float startLifetime = 5f;
		[System.NonSerialized] bool m_Playing;
		[System.NonSerialized] float m_StartTime;
		[System.NonSerialized] int m_Emitted;
		[System.NonSerialized] float m_LastEmitTime;

		public bool isPlaying { get { return m_Playing && (loop || Time.time - m_StartTime < duration); } }

		// particles emitted by Emit, until startLifetime has passed since the last emission
		public int particleCount { get { return Time.time - m_LastEmitTime < startLifetime ? m_Emitted : 0; } }

		public void Play()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			{
				ps.m_Playing = true;
				ps.m_StartTime = Time.time;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				ps.m_Playing = false;
		}

		public void Clear() { m_Emitted = 0; }

		public void Emit(int count)
		{
			m_Emitted = particleCount + count;
			m_LastEmitTime = Time.time;
		}

		public bool IsAlive(bool withChildren)
		{
			if (!withChildren)
				return isPlaying || particleCount > 0;
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				if (ps.isPlaying || ps.particleCount > 0)
					return true;
			return false;
		}
	}
}
