/*
 * Switches the scene between backgrounds. The Background entry whose type matches is shown, every
 * other entry is hidden, and every object tagged Floor takes that entry's ground sprite. When
 * nothing matches, the first entry is shown instead.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
	public BackgroundType m_BackgroundType;
	public Background[] m_Backgrounds;

	public enum BackgroundType
	{ 
		OPTICS_LAB,
		NMR_LAB,
		INTEGRATED_CIRCUIT,
		WHITEBOARD
	}

	[ExecuteInEditMode]
	public void ChangeBackground(BackgroundType type)
	{
		Debug.Log("Working");
		bool foundType = false;
		for (int i = 0; i < m_Backgrounds.Length; ++i)
		{
			if (type == m_Backgrounds[i].m_type)
			{
				m_Backgrounds[i].m_gameObject.SetActive(true);
				ActivateFloor(m_Backgrounds[i]);
				foundType = true;
			}
			else
			{
				m_Backgrounds[i].m_gameObject.SetActive(false);
			}
		}

		// Fallback: the loop hid every entry, so entry 0 is shown again and its ground sprite is
		// used.
		if (!foundType)
		{
			m_Backgrounds[0].m_gameObject.SetActive(true);
			ActivateFloor(m_Backgrounds[0]);
			Debug.LogWarning("Did not find background matching type: " + type);
		}
	}

	private void ActivateFloor(Background bg)
	{
		GameObject[] floors = GameObject.FindGameObjectsWithTag("Floor");
		foreach (GameObject f in floors)
		{
			SpriteRenderer s = f.GetComponent<SpriteRenderer>();
			s.sprite = bg.m_groundSprite;
		}
	}
}
