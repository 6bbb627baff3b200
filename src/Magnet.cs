/*
 * Implements a one-use magnet that pulls nearby metal level objects toward itself for a fixed
 * duration. It is triggered by a hard enough collision, a hit or a delayed activation. Update
 * either runs the pull, shrinking and fading in the pull sprite, or, while the magnet is unused,
 * animates the interactable indicator. When the pull ends, the sprite switches to its used form
 * and smoke is spawned.
 */
using UnityEngine;
using UnityEngine.UI;
using RobbyEvents;
using CherryEvents;


public class Magnet : BaseGameObject
{
    public float radius;
    public float maxForce;
    public float duration;
    public float alphaMod;

    float sTime;
    public Transform magnetPull;
    public Sprite usedSprite;
    public ParticleSystem Smoke;
    SpriteRenderer pullSprite;
    Color sprColor;
    public Transform hitIndicator;
    SpriteRenderer hitIndicatorSprite;
    public float indicatorSpeed;
    public float startAlpha;
    public float endAlpha;
    
    bool used;
    bool pulling;

    AudioSource audioSource;
    
    void OnDestroy()
    {
        Events.instance.RemoveListener<TransitionInCompletedEvent>(transition_completed);
    }

    void Start()
    {
        audioSource = transform.GetComponent<AudioSource>();
        pullSprite = magnetPull.GetComponent<SpriteRenderer>();
        sprColor = pullSprite.color;
        hitIndicatorSprite = hitIndicator.GetComponent<SpriteRenderer>();
        Events.instance.AddListener<TransitionInCompletedEvent>(transition_completed);
        hitIndicatorSprite.enabled = false;
    }
    
    void Update()
    {
        if(pulling)
        {
            // The pull lasts from sTime to sTime plus duration. The scale starts at radius and
            // shrinks by radius/duration per second, reaching about zero when the pull ends.
            if(sTime + duration >= Time.time)
            {
                magnetPull.localScale -= Vector3.one * radius/duration * Time.deltaTime;
                sprColor.a += radius/duration * Time.deltaTime * alphaMod;
                pullSprite.color = sprColor;
                Vector2 objPos = transform.position;
                Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, radius);
                for(int i = 0; i < colliders.Length; i++)
                {
                    LevelObject lo = colliders[i].GetComponent<LevelObject>();
                    Vector2 forceTargetPos = colliders[i].transform.position;
                    // Only colliders with a METAL LevelObject are pulled, and each of them is
                    // expected to carry a Rigidbody2D.
                    if(lo != null && lo.m_MaterialType == MaterialManager.MaterialType.METAL)
                    {
                        // The offset vector has a length equal to the distance, so the force
                        // toward the magnet is distance*(radius-distance)/radius*maxForce. With
                        // radius 4, distance 2 and maxForce 10, it is 2*0.5*10 = 10, and it is
                        // zero at both the centre and the edge.
                        Vector2 magnitude = (objPos - forceTargetPos) * (radius - Vector2.Distance(objPos, forceTargetPos))/ radius * maxForce;
                        colliders[i].GetComponent<Rigidbody2D>().AddForce(magnitude, ForceMode2D.Force);
                    }
                }
            }
            else
            {
                pulling = false;
                transform.GetComponent<SpriteRenderer>().sprite = usedSprite;
                Instantiate(Smoke, transform.position, Quaternion.Euler(-90,0,0));
            }
        }
        else
        {
            if(!used)
            {
                if (_showInteractableIndicator)
                {
                    hitIndicatorSprite.enabled = true;
                    // Both cutoffs advance at indicatorSpeed and drop their integer part, so
                    // positive values cycle from 0 to 1.
                    startAlpha = startAlpha + indicatorSpeed * Time.deltaTime;
                    startAlpha = startAlpha - (int)startAlpha;// posssible precision errors when getting startAlpha to 0
                    endAlpha = endAlpha + indicatorSpeed * Time.deltaTime;
                    endAlpha = endAlpha - (int)endAlpha;
                    hitIndicatorSprite.material.SetFloat("_CutOff1", startAlpha);
                    hitIndicatorSprite.material.SetFloat("_CutOff2", endAlpha);
                }
            }
            else
            {
                hitIndicatorSprite.enabled = false;
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
   
    void OnCollisionEnter2D(Collision2D coll)
    {
        // Collision activation needs a relative speed above 7, while a hit through WasHit needs
        // only a speed above 1. The used flag makes either path fire only once.
        if(coll.relativeVelocity.magnitude > 7 && !used)
        {
            used = true;
            pulling = true;
            sTime = Time.time;
            magnetPull.localScale = Vector3.one * radius;
            audioSource.Play();
        }
    }

    public override void DelayedActivate()
    {
        // Invoke by name calls the parameterless activate after 2 seconds.
        Invoke("activate", 2);
    }
	
	public override void WasHit(float speed)
    {
       activate(speed);
    }
    
    // Invoke calls only parameterless methods; a delayed activation pulls whatever the speed.
    void activate()
    {
        activate(float.MaxValue);
    }

    public void activate(float velocity)
    {
        if(velocity > 1 && !used)
        {
            used = true;
            pulling = true;
            sTime = Time.time;
            magnetPull.localScale = Vector3.one * radius;
            audioSource.Play();
        }
    }

}
