// Replacement for the missing part of the GoKit tween library (its enums are in src/): scale tweens
// that Go, a MonoBehaviour it makes on first use and keeps across scene loads, advances each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	BackIn,
	BackOut
}

public class GoTweenConfig
{
	internal Vector3 m_scale;
	internal bool m_isRelative;

	public GoTweenConfig scale(Vector3 endValue, bool isRelative)
	{
		m_scale = endValue;
		m_isRelative = isRelative;
		return this;
	}
}

public class GoTween
{
	const float BackOvershoot = 1.70158f;

	public GoEaseType easeType = GoEaseType.Linear;
	public GoTweenState state = GoTweenState.Paused;

	readonly Transform m_target;
	readonly float m_duration;
	readonly GoTweenConfig m_config;
	Action<GoTween> m_onComplete;
	Vector3 m_start;
	float m_elapsed;

	public GoTween(Transform target, float duration, GoTweenConfig config)
	{
		m_target = target;
		m_duration = duration;
		m_config = config;
	}

	public void setOnCompleteHandler(Action<GoTween> onComplete)
	{
		m_onComplete = onComplete;
	}

	/// <summary>
	/// The scale is taken from where the target stands now.
	/// </summary>
	public void play()
	{
		m_start = m_target.localScale;
		state = GoTweenState.Running;
	}

	float ease(float t)
	{
		switch (easeType)
		{
			case GoEaseType.BackIn:
				return t * t * ((BackOvershoot + 1) * t - BackOvershoot);
			case GoEaseType.BackOut:
				t -= 1;
				return t * t * ((BackOvershoot + 1) * t + BackOvershoot) + 1;
		}
		return t;
	}

	/// <summary>
	/// False once the tween is over: completed, or its target destroyed.
	/// </summary>
	internal bool update(float deltaTime)
	{
		if (!m_target)
		{
			state = GoTweenState.Destroyed;
			return false;
		}
		if (state != GoTweenState.Running)
		{
			return state == GoTweenState.Paused;
		}
		m_elapsed += deltaTime;
		float t = Mathf.Clamp01(m_elapsed / m_duration);
		Vector3 end = m_config.m_isRelative ? m_start + m_config.m_scale : m_config.m_scale;
		m_target.localScale = m_start + (end - m_start) * ease(t);
		if (t < 1)
		{
			return true;
		}
		state = GoTweenState.Complete;
		if (m_onComplete != null)
		{
			m_onComplete(this);
		}
		return false;
	}
}

public class Go : MonoBehaviour
{
	static Go s_instance;
	readonly List<GoTween> m_tweens = new List<GoTween>();

	static Go instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("GoKit");
				s_instance = go.AddComponent<Go>();
				DontDestroyOnLoad(go);
			}
			return s_instance;
		}
	}

	public static void addTween(GoTween tween)
	{
		if (!instance.m_tweens.Contains(tween))
		{
			instance.m_tweens.Add(tween);
		}
	}

	public static bool removeTween(GoTween tween)
	{
		return s_instance != null && s_instance.m_tweens.Remove(tween);
	}

	void Update()
	{
		foreach (GoTween tween in m_tweens.ToArray())
		{
			if (m_tweens.Contains(tween) && !tween.update(Time.deltaTime))
			{
				m_tweens.Remove(tween);
			}
		}
	}
}
