using UnityEngine;

/// <summary>
/// A pooled effect or points sprite. It plays its particles when handed out and goes back to the pool
/// by deactivating itself once its lifetime is over.
/// </summary>
public class PooledEffect : MonoBehaviour, IPooledObject
{
	public float m_Lifetime = 1f;

	private float m_timeLeft;

	void Update()
	{
		m_timeLeft -= Time.deltaTime;
		if (m_timeLeft <= 0f)
		{
			gameObject.SetActive(false);
		}
	}

	public void Activated()
	{
		m_timeLeft = m_Lifetime;
		ParticleSystem particles = GetComponent<ParticleSystem>();
		if (particles != null)
		{
			particles.Play();
		}
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}
}
