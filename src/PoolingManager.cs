using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PooledObject
{
    /// <summary>
    /// Values are explicit so that serialized PoolType fields keep their meaning if entries are
    /// reordered or added.
    /// </summary>
    public enum ObjectType
    {
        SMOKE_PARTICLE = 0,
        SMOKE_TENDRIL = 1,
        EXPLOSION = 2,
        POINTS = 3,
        GLASS_BREAK = 4,
        GLASS_FROZEN_BREAK = 5,
        METAL_BREAK = 6,
        METAL_FROZEN_BREAK = 7,
        BOX_BREAK = 8,
        BOX_FROZEN_BREAK = 9,
        IMPACT = 10,
        KITTEN = 11,
        CAT_DESTROYED = 12,
        TUNNEL_EFFECT = 13,
        TRAIL_DOT = 14,
		LASER_HIT_EFFECT = 15,
        USED_SMOKE = 16
    }

    //Details about the type of object
    public ObjectType PoolType;
    public GameObject Prefab;

    //The total number of objects in our pool
    public int PoolSize = 1;
}


/// <summary>
/// Creates a fixed number of inactive instances per pooled type at startup and hands out inactive
/// ones on request; pools never grow.
/// </summary>
public class PoolingManager : MonoBehaviour
{
    // Reference to the Pooling Manager so that particles can speak with it
    static PoolingManager _instance;

    public static PoolingManager Instance
    {
        get
        {
            return _instance;
        }
    }

    // A collection of the different objects we can pool and their sizes
    public PooledObject[] ObjectPools;

    // The objects inside our pool for each object
    Dictionary<PooledObject.ObjectType, List<IPooledObject>> _pooledObjects;

    void Awake()
    {
        // Connect the instance to this
        if (_instance == null)
        {
            // Only the first manager becomes the instance, but every manager still builds its own
            // pools.
            _instance = this;
        }

        // Create all our objects to pool
        instance_all_objects();
    }

    void instance_all_objects()
    {
        // Create the dictionary with the amounts and types of pooled objects
        _pooledObjects = new Dictionary<PooledObject.ObjectType, List<IPooledObject>>();

        // for each object in the pool
        foreach (PooledObject poolObj in ObjectPools)
        {
            // A type listed twice is pooled only from its first entry; later entries and their
            // sizes are ignored.
            if (!_pooledObjects.ContainsKey(poolObj.PoolType))
            {
                // Create a list of all the instances of the current object
                List<IPooledObject> list = instance_object_type(poolObj);

                // Fill the dictionary with our new type and list of instances of that type
                _pooledObjects.Add(poolObj.PoolType, list);
            }
        }
    }

    // Get the amount all in one gameObject
    List<IPooledObject> instance_object_type(PooledObject poolObj)
    {
        // The objects inside our pool
        List<IPooledObject> objects = new List<IPooledObject>();

        // Instance the prefabs using the pool type and whatever we have
        for (int i = 0; i < poolObj.PoolSize; i++)
        {
            GameObject objectInstance = (GameObject)Instantiate(poolObj.Prefab, transform.position, Quaternion.identity);

            objectInstance.transform.parent = gameObject.transform;
            objectInstance.SetActive(false);

            // cast it to IPooled
            MonoBehaviour[] components = objectInstance.GetComponents<MonoBehaviour>();

            //Find the component that is IPooled
            foreach (MonoBehaviour component in components)
            {
                // Every IPooledObject component on the instance is added, so a prefab with two
                // such components fills two slots with the same GameObject.
                if (component is IPooledObject)
                {
                    objects.Add((IPooledObject)component);
                }
            }
        }

        return objects;
    }
    #region Functional Methods
    /// <summary>
    /// Returns null if the type was never pooled or every instance is active; callers must check
    /// for null.
    /// </summary>
    public GameObject GetPooledObject(PooledObject.ObjectType type, Vector3 position)
    {
        // Find the list of objects of this type
        List<IPooledObject> list;
        _pooledObjects.TryGetValue(type, out list);
        if (list == null)
        {
            Debug.Log(string.Format("Pooling - Could not retrieve object because {0} is not a pooled object", type.ToString()));
            return null;
        }

        foreach (IPooledObject i in list)
        {
            //If the object is not active then activate it
            GameObject obj = i.GetGameObject();
            // Activity is the only marker of use, so a pooled object returns to the pool by
            // deactivating itself.
            if (!obj.activeInHierarchy)
            {
                obj.transform.position = position;
                obj.SetActive(true);
                i.Activated();
                return obj;
            }
        }

        // No more objects are available
        Debug.Log(string.Format("Pooling - Could not retrieve {0} because entire pool is active", type.ToString()));
        return null;
    }
    #endregion
}
