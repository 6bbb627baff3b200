/*
 * Gives a destructible level piece health, takes damage from hard collisions and boundary
 * triggers, swaps to the damaged sprite as health falls, and removes itself when health reaches
 * zero. Damage is only subtracted in the collision, trigger and DamageApplication paths. Update
 * reads the health each frame and either changes the sprite or runs SetDestroyed and destroys the
 * GameObject. SetDestroyed fires the one-shot callback, pulls break effects and a points sprite
 * from PoolingManager, raises an ObjectDestroyed event with the score, and spawns kittens for
 * boxes. UpdateMaterialSettings copies sprites, colliders, mass, damage modifier, sounds and score
 * from the scene's MaterialManager.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour
{
    public MaterialManager.MaterialType m_MaterialType;
    public MaterialManager.MaterialSize m_MaterialSize;
    public bool m_StartBroken;
    public bool isBox;

    public bool ShowDebug;

    public delegate void DestroyedCallback();
    /// <summary>
    /// Frozen also blocks the healthy-to-damaged sprite switch in Update, because that switch
    /// requires the Healthy state.
    /// </summary>
    protected enum HealthStates
    {
        Frozen,
        Healthy,
        Damaged,
        Destroyed
    }
    #region Data Variables
    protected float m_health = 100;
    public float m_DamageModifier;
    #endregion

    #region Texture Related Variables
    public Sprite m_HealthySprite;
    public Sprite m_DamagedSprite;
    public Sprite m_FrozenSprite;
    public ParticleSystem shards;
    public ParticleSystem FrozenShards;
    #endregion

    #region Sound Related Variables
    public AudioClip audioImpact;
    public AudioClip audioBreak;
    public AudioClip audioIceBreak;
    protected AudioSource m_audio;
    #endregion

    #region Point related items
    public int score = 100;
    protected bool frozen;
    /// <summary>
    /// Cleared in every LateUpdate, so a callback only fires if SetDestroyed runs before the next
    /// LateUpdate after it was set.
    /// </summary>
    private DestroyedCallback m_callback;
    #endregion

    #region Transition related items
    protected HealthStates m_healthState;
    #endregion

    #region Destruct Related Items
    // Destruction Reference
    public GameObject DestructText;
    public Sprite DestructSprite;
    #endregion

    void Start()
    {
        m_healthState = HealthStates.Healthy;
        m_audio = transform.GetComponent<AudioSource>();

        // 49.9 sits just under the 50 threshold in Update, so the first Update also marks the
        // state Damaged. Without that, a later hit would swap the damaged sprite in again.
        if (m_StartBroken == true)
        {
            m_health = (49.9f);
            transform.GetComponent<SpriteRenderer>().sprite = m_DamagedSprite;
        }
    }

    void Update()
    {
        if (m_health <= 50f && (m_healthState == HealthStates.Healthy))
        {
            transform.GetComponent<SpriteRenderer>().sprite = m_DamagedSprite;
            m_healthState = HealthStates.Damaged;
        }


        // Destroy only takes effect at the end of the frame, so SetDestroyed still runs its
        // effects from the object's current position.
        if (m_health <= 0)
        {
            if (m_healthState != (HealthStates.Destroyed))
            {
                SetDestroyed();
            }
            Destroy(gameObject);
        }
    }

    void LateUpdate()
    {
        m_callback = null;
    }

    /// <summary>
    /// Contacts with a relative speed of 6 or less do no damage and make no sound.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.relativeVelocity.magnitude > 6)
        {
            Rigidbody2D other = coll.transform.GetComponent<Rigidbody2D>();
            if (other != null)
            {
                // Determine kinetic energy upon impact
                float impactEnergy = .5f * other.mass * Mathf.Pow(coll.relativeVelocity.magnitude, 2) * (m_DamageModifier);
                // Example: a mass of 2 hitting at speed 8 with a modifier of 0.1 gives
                // 0.5*2*64*0.1 = 6.4, cast down to 6, so health drops from 100 to 94.
                m_health -= (int)impactEnergy;

                // if it still exists play a hit sound
                if (m_health > 0)
                {
                    m_audio.pitch = Random.Range(0.8f, 1.4f);
                    m_audio.PlayOneShot(audioImpact, 0.25f);
                }
            }
            else
            {
                m_audio.pitch = Random.Range(0.8f, 1.4f);
                m_audio.PlayOneShot(audioImpact, 0.25f);

                // Hits from bodies without a Rigidbody2D scale linearly with speed: speed 10 with
                // modifier 2 costs 20 health. The impact sound plays even if this hit ends the
                // object.
                float impactEnergy = (coll.relativeVelocity.magnitude) * (m_DamageModifier);
                m_health -= (int)impactEnergy;
            }
        }
    }

    /// <summary>
    /// The state guard makes this run once, even if both Update and another path reach it.
    /// </summary>
    protected void SetDestroyed()
    {
        if (m_healthState != (HealthStates.Destroyed))
        {
            m_healthState = HealthStates.Destroyed;

            // The callback runs before any effects or events.
            if (m_callback != null)
            {
                m_callback();
            }
            // Determine the break FX to use
            PoolingManager.Instance.GetPooledObject(MaterialManager.GetMaterialManager().GetBreakingFX(m_MaterialType, frozen), transform.position);

            // Raise the destruction event and pass the amount of points associated with it
            Events.instance.Raise(new ObjectDestroyed(score));

            // Spawn kittens if the object was a box
            if (this.isBox)
            {
                // Assumes a KittenBox component exists on every object flagged isBox.
                transform.GetComponent<KittenBox>().SpawnKittens();
            }

            // Spawn the points text
            GameObject pointText = PoolingManager.Instance.GetPooledObject(PooledObject.ObjectType.POINTS, transform.position);
            // GetPooledObject returns null when the POINTS pool is missing or all of its objects
            // are active, so no points sprite is shown then.
            if (pointText != null)
            {
                pointText.GetComponent<SpriteRenderer>().sprite = DestructSprite;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Subtracting the whole current health leaves exactly zero, so the next Update destroys
        // the object.
        if (coll.transform.tag == "Boundary" || coll.transform.tag == "RailBoundary")
        {
            DamageApplication(m_health);
        }
    }

    /// <summary>
    /// This will Freeze the LevelObject.
    /// </summary>
    public void Freeze()
    {
        // Change the Sprites
        m_healthState = HealthStates.Frozen;
        frozen = true;
        transform.GetComponent<SpriteRenderer>().sprite = m_FrozenSprite;
        // Multiplies rather than sets, so freezing twice scales by 40,000. UpdateMaterialSettings
        // resets the value from MaterialManager.
        m_DamageModifier *= 200;
    }

    /// <summary>
    /// Update the sprites used based related to the material
    /// </summary>
    [ExecuteInEditMode]
    public void UpdateMaterialSettings()
    {
        // Boxes keep their hand-set sprites, colliders and values.
        if (!isBox)
        {
            MaterialManager manager = MaterialManager.GetMaterialManager();
            if (manager != null)
            {
                // Materials do not naturally have the component so if it does not exist then add it
                if (transform.GetComponent<AudioSource>() == null)
                {
                    gameObject.AddComponent<AudioSource>();
                }
                // Set the textures up
                m_HealthySprite = manager.GetSprite(m_MaterialType, m_MaterialSize, true, false);
                m_DamagedSprite = manager.GetSprite(m_MaterialType, m_MaterialSize, false, false);
                m_FrozenSprite = manager.GetSprite(m_MaterialType, m_MaterialSize, false, true);
                // Set the Diplay Texture and Score Text
                DestructText = manager.GetDestructText();
                DestructSprite = manager.GetDestructSprite(m_MaterialType, m_MaterialSize);

                // If it does not start broken then set it to healthy as the starting sprite
                if (!m_StartBroken)
                {
                    transform.GetComponent<SpriteRenderer>().sprite = m_HealthySprite;
                }
                else
                {
                    transform.GetComponent<SpriteRenderer>().sprite = m_DamagedSprite;
                }

                // Destroy all existing colliders before adding one
                DestroyColliders();

                // Add a collider to the object based on the size of the thing so it fits correctly
                PhysicsMaterial2D physicsMat = manager.GetPhysicsMaterial();
                // Rectangular sizes get a box collider shrunk by 0.05 on each axis. ONE_X_ONE
                // instead gets a fixed 0.85 by 0.85 size.
                if (m_MaterialSize == MaterialManager.MaterialSize.FOUR_X_ONE || m_MaterialSize == MaterialManager.MaterialSize.TWO_X_ONE || m_MaterialSize == MaterialManager.MaterialSize.TWO_X_TWO || m_MaterialSize == MaterialManager.MaterialSize.EIGHT_X_ONE || m_MaterialSize == MaterialManager.MaterialSize.ONE_X_ONE)
                {
                    // Add the Box Collider to the thing
                    gameObject.AddComponent<BoxCollider2D>();
                    BoxCollider2D boxCollider = gameObject.GetComponent<BoxCollider2D>();
                    Vector2 size = boxCollider.size;
                    size.x -= 0.05f;
                    size.y -= 0.05f;
                    if(m_MaterialSize == MaterialManager.MaterialSize.ONE_X_ONE)
                    {
                        size.x = 0.85f;
                        size.y = 0.85f;
                    }
                    boxCollider.size = size;
                    boxCollider.sharedMaterial = physicsMat;
                }
                else if (m_MaterialSize == MaterialManager.MaterialSize.TWO_X_TWO_WEDGE)
                {
                    gameObject.AddComponent<PolygonCollider2D>();
                    // The wedge collider is a right triangle with its right angle at the
                    // lower-right corner.
                    Vector2[] points = new Vector2[]
                   {
                    new Vector2(  0.824f, 	0.808f ),
                    new Vector2( -0.826f, 	-0.835f),
                    new Vector2(  0.822f,	-0.826f)
                    };
                    PolygonCollider2D collider = gameObject.GetComponent<PolygonCollider2D>();
                    collider.points = points;
                    collider.sharedMaterial = physicsMat;
                }
                else if (m_MaterialSize == MaterialManager.MaterialSize.TWO_X_TWO_CIRCLE)
                {
                    gameObject.AddComponent<CircleCollider2D>();
                    CircleCollider2D circCollider = gameObject.GetComponent<CircleCollider2D>();
                    float radius = circCollider.radius;
                    radius -= 0.03f;
                    circCollider.radius = radius;
                    circCollider.sharedMaterial = physicsMat;
                }

                // Update all the settings so that they may have changed with size
                m_DamageModifier = manager.GetDamageModifier(m_MaterialType);
                // Requires a Rigidbody2D; the mass scales with the size's area via GetMass.
                transform.GetComponent<Rigidbody2D>().mass = manager.GetMass(m_MaterialType, m_MaterialSize);

                // Retreive the sounds to use
                audioImpact = manager.GetAudioClip(m_MaterialType, 0, false);
                // Clip index 0 is the impact sound and 1 the break sound. The frozen request
                // always returns the first ice clip.
                audioBreak = manager.GetAudioClip(m_MaterialType, 1, false);
                audioIceBreak = manager.GetAudioClip(m_MaterialType, 0, true);

                // retreive the score for the object
                score = manager.GetScore(m_MaterialType, m_MaterialSize);
            }
            else
            {
                Debug.Log("No Material Manager in scene");
            }
        }
    }

    // Destroys all the current colliders
    void DestroyColliders()
    {
        // DestroyImmediate removes the colliders at once rather than at frame end. The
        // GetComponent calls after each AddComponent can then find only the new collider.
        BoxCollider2D boxCol = transform.GetComponent<BoxCollider2D>();
        if (boxCol != null)
        {
            DestroyImmediate(boxCol);
        }
        CircleCollider2D circCol = transform.GetComponent<CircleCollider2D>();
        if (circCol != null)
        {
            DestroyImmediate(circCol);
        }
        PolygonCollider2D polyCol = transform.GetComponent<PolygonCollider2D>();
        if(polyCol != null)
        {
            DestroyImmediate(polyCol);
        }
    }

    /// <summary>
    /// Sets a callback that will be invoked when this object is destroyed
    /// </summary>
    public void SetDestroyedCallback(DestroyedCallback callback)
    {
        m_callback = callback;
    }

    void DebugLog(string message)
    {
        if (ShowDebug)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Gets whether this LevelObject is destroyed
    /// </summary>
    public bool IsDestroyed
    {
        // Only true from SetDestroyed until the GameObject is actually destroyed at the end of
        // that frame.
        get { return m_healthState == HealthStates.Destroyed; }
    }

    public bool DamageApplication(float damage)
    {
        // Returns whether the damage brought health to zero or below. The destruction itself waits
        // for the next Update.
        m_health -= damage;

        if (m_health <= 0)
        {
            return true;
        }
        return false;
    }

}
