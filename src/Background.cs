/*
 * Serializable pairing of a background type, scene object and ground sprite.
 */
using UnityEngine;

[System.Serializable]
public struct Background 
{
	public BackgroundManager.BackgroundType m_type;
	public GameObject m_gameObject;
	
	public Sprite m_groundSprite;
}
