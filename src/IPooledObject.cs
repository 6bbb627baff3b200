/*
 * Pooled objects expose their GameObject and an Activated callback.
 */
using UnityEngine;

public interface IPooledObject
{
	GameObject GetGameObject();
	void Activated();
}
