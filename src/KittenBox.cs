/*
 * Defines a destructible box that releases pooled kittens once, along with the kitten behaviour
 * itself. A kitten takes its ground and side targets from KittenManager when activated. It falls
 * with increasing speed until it reaches ground height, then hops toward the side target and
 * deactivates on arrival. The box turns impact speed and mass into damage, and SpawnKittens
 * reports the box's destruction with a BoxDestroyed event.
 */
using UnityEngine;
using RobbyEvents;

public class Kitten : MonoBehaviour, IPooledObject
{
    Vector3 groundPosition;
    bool hitGround;
    Vector3 sidePosition;
    public float fallSpeed;
    public float fallSpeedRate;
    public float maxFallSpeed;
    public float speed;
    public float jumpSpeedMax;
    public float jumpSpeedMin;
    public float jumpDecayRate;
    public AudioClip spawnSound;
    AudioSource _audioSource;
    float curJumpSpeed;
    float curFallSpeed;

    void Awake()
    {
        _audioSource = transform.GetComponent<AudioSource>();
        _audioSource.pitch = Random.Range(0.9f, 1.5f);
        _audioSource.volume = 1.25f;
        _audioSource.clip = spawnSound;
    }

	void Update () 
    {
	    if (!hitGround)
        {
            Vector3 diff = groundPosition - transform.position;
            // Only the vertical gap is checked; landing counts from 0.1 units above ground height,
            // so a step that passes below it lands too.
            if (diff.y > -0.1f)
            {
                hitGround = true;
            }
            else
            {
                transform.position += new Vector3(0f, -curFallSpeed * Time.deltaTime, 0f);
                // The rate is added only while the speed is below the cap, so the speed can pass
                // maxFallSpeed by at most one frame's increase.
                if (curFallSpeed < maxFallSpeed)
                {
                    curFallSpeed += fallSpeedRate * Time.deltaTime;
                }
            }
        }
        else
        {
            // Each frame adds a fixed-speed step toward the side target plus a vertical jump speed
            // that decays over time.
            transform.position += (sidePosition - transform.position).normalized * speed * Time.deltaTime;
            transform.position += Vector3.up * curJumpSpeed * Time.deltaTime;
            curJumpSpeed -= jumpDecayRate * Time.deltaTime;
            // Reaching ground height starts a new hop with a fresh random jump speed, which
            // produces the bouncing motion.
            if (transform.position.y <= groundPosition.y)
            {
                curJumpSpeed = Random.Range(jumpSpeedMin, jumpSpeedMax);
            }
            if (Vector3.Distance(sidePosition, transform.position) < 0.1f)
            {
                gameObject.SetActive(false);
            }
        }
	}

    public void Activated()
    {
        groundPosition = KittenManager.GroundPosition;
        sidePosition = KittenManager.SidePosition;
        curJumpSpeed = Random.Range(jumpSpeedMin, jumpSpeedMax);
        curFallSpeed = fallSpeed;
        // A random start time keeps pooled kittens from animating in step.
        transform.GetComponent<Animator>().Play("kitten-idle", -1, Random.Range(0f, 1f));
        transform.eulerAngles = new Vector3(0f, 180f, 0f);
        _audioSource.PlayDelayed(Random.Range(0f, 1.7f));
        // Resetting this and the fall speed lets a reused kitten fall again from the start.
        hitGround = false;
    }

    #region IPooledObject implementation

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    #endregion
}

public class KittenBox : LevelObject
{
    public GameObject Kitten;
    public int minKittens;
    public int maxKittens;
    public bool spawnCats;
    public int minCats;
    public int maxCats;

    bool kittensSpawned;

    public void SpawnKittens()
    {
        if (!kittensSpawned)
        {
            kittensSpawned = true;
            // The integer overload of Random.Range excludes maxKittens, so a min of 2 and a max of
            // 5 give 2 to 4 kittens.
            int kittenCount = Random.Range(minKittens, maxKittens);

            for (int i = 0; i < kittenCount; i++)
            {
                Vector3 offset = Random.insideUnitCircle * 1;
                PoolingManager.Instance.GetPooledObject(PooledObject.ObjectType.KITTEN, transform.position + offset);
            }
            // The kittensSpawned guard ensures each box raises this event only once, so BoxGoal
            // counts it once.
            Events.instance.Raise(new BoxDestroyed(gameObject, score));
        }
    }

    public void TakeDamage(float velocity, float mass)
    {
        if (velocity > 2f)
        {
            // Damage is kinetic energy scaled by the modifier: velocity 4, mass 1 and modifier 1
            // give 0.5*1*16 = 8, truncated to an int before subtraction. Impacts at a velocity of
            // 2 or below do nothing.
            float damage = 0.5f * mass * Mathf.Pow(velocity, 2f) * m_DamageModifier;
            m_health = m_health - (int)damage;
            // The state check keeps SetDestroyed from running twice, and any hit that does not
            // destroy the box, including one on an already destroyed box, plays the impact sound.
            if(m_health <= 0 && m_healthState != HealthStates.Destroyed)
            {
                SetDestroyed();
            }
            else
            {
                m_audio.PlayOneShot(audioImpact, 1);
            }
        }
    }

    public float GetHealth
    {
        get{ return m_health; }
    }
}
