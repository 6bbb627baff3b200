/*
 * Controls one cat through a state machine run by Update and by events from the shared Events hub.
 * A cat starts Waiting, where it hops in place and toggles a swap when clicked. NewCatEvent makes
 * it Loaded, and CatapultFiredEvent makes it InAir, where it turns to face its velocity and
 * stretches. Its first non-cat collision makes it Contact. Once it is slow or asleep, touches a
 * boundary or enters a box, StopCat marks it Stopped and destroys it. The velocity LateUpdate
 * records lets a broken level object give back part of the speed the hit took.
 */
using UnityEngine;

[RequireComponent(typeof(InputManager))]
public class BaseCat : MonoBehaviour {
    /// <summary>
    /// Only Waiting, InAir and Contact get per-frame work in Update; Loaded and Stopped get none.
    /// </summary>
    public enum CatState {
        Waiting,
        Loaded,
        InAir,
        Contact,
        Stopped,
    }

	public int scoreModifier = 1; // Is multiplied by the score whenever this cat makes contact.
	public CatState m_catState;
	protected bool m_abilityUsed;

	protected Rigidbody2D m_rigidbody;
	protected Collider2D m_collider;
	protected InputManager m_input;
	protected SpriteRenderer m_spriteRenderer;
	protected Animator m_anim;
	protected AudioSource m_audio;
	public AudioClip[] audioClips;
	public Transform tail;

	public ParticleSystem dust;
	public ParticleSystem destroyedDust;

    public virtual string m_CatName {
        get {
            return TranslationManager.instance.Translate("cat-type-classy");
        }
    }

    public virtual string m_CatDescription {
        get {
            return TranslationManager.instance.Translate("cat-description-classy");
        }
    }

	/// <summary>
	/// This runs after StopCat's Destroy too, and besides unhooking listeners it raises
	/// ClickerComplete and a Resume TimeChange whenever the cat goes away.
	/// </summary>
	protected virtual void OnDestroy() {
		Events.instance.RemoveListener<CatapultFiredEvent>(Fired);
		Events.instance.RemoveListener<ObjectInBox>(InBox);
		Events.instance.Raise(new ClickerComplete(this.gameObject));
		Events.instance.RemoveListener<NewCatEvent>(NewCat);
		Events.instance.Raise(new TimeChange(TimeChange.TimeEffects.Resume));
	}

	protected virtual void Awake() {
		Events.instance.AddListener<CatapultFiredEvent>(Fired);
		Events.instance.AddListener<ObjectInBox>(InBox);
		Events.instance.AddListener<NewCatEvent>(NewCat);

		// A Loaded state set before Awake is kept; any other state starts as Waiting.
		if(m_catState != CatState.Loaded) {
			m_catState = CatState.Waiting;
		}

		m_rigidbody = transform.GetComponent<Rigidbody2D>();
		m_input = transform.GetComponent<InputManager>();
		m_collider = transform.GetComponent<Collider2D>();
		m_spriteRenderer = transform.GetComponent<SpriteRenderer>();
		m_anim = transform.GetComponent<Animator>();
		m_audio = transform.GetComponent<AudioSource>();
	    // Baseline for the hop height in UpdateWaiting.
	    yInitial = transform.position.y;

		// Other cats' OnCollisionEnter2D reads this tag so that cat-on-cat hits don't count as
		// first contact.
		transform.tag = "Cat";


		// Starting the idle clip at a random normalized time keeps several cats from animating in
		// step.
		m_anim.Play("BaseCat-idle", -1, Random.Range(0.0f, 1.0f));
        // Captured before any stretching, so UpdateInAir and first contact can return to it.
        m_defaultScale = transform.localScale;
    }

    protected virtual void Start() {
	}

	protected void Update() {	
	switch(m_catState) {
			case CatState.Waiting:
				UpdateWaiting();
				break;
			case CatState.InAir:
				UpdateInAir();
				break;
			case CatState.Contact:
				UpdateHasStopped();
				break;
		}
	}

	protected void LateUpdate() {
		// Velocity at the end of this frame, which DestroyedLevelObjectCallback reads when a hit
		// object breaks.
		lastVelocity = m_rigidbody.velocity;
	}

	protected virtual void UpdateInAir() {

		// Rotate to be facing the forward direction
        Vector3 difference = transform.position - (transform.position + (Vector3)m_rigidbody.velocity);
        float rotationAngle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg + 180;
        transform.rotation = Quaternion.Euler(0, 0, rotationAngle);

        // Springy stretch
        Vector3 scale = transform.localScale;
        inAirTime += Time.deltaTime;
        // For the first inAirStretchTime seconds the stretch target follows speed; after that the
        // x scale springs back to its default.
        if (inAirTime > inAirStretchTime) {
            Springy.Spring(ref scale.x, ref stretchVelocity, m_defaultScale.x, 0.3f, Mathf.PI * 4, Time.deltaTime);
        } else {
            // Speed 20 against maxSpeed 40 gives 0.5, so the target x scale is default + 0.125.
            float normalizedSpeed = Mathf.Clamp(m_rigidbody.velocity.magnitude / maxSpeed, 0, 1);
            float aimStretch = Mathf.Lerp(m_defaultScale.x, m_defaultScale.x + inAirMaxStretch, normalizedSpeed);
            Springy.Spring(ref scale.x, ref stretchVelocity, aimStretch, 0.1f, Mathf.PI * 2, Time.deltaTime);
        }

        transform.localScale = scale;
    }

	protected virtual void UpdateHasStopped() {
		// Test if we are done moving
			if(m_rigidbody.velocity.magnitude < 0.003f){
				Instantiate(destroyedDust, transform.position, Quaternion.identity);
				StopCat();
			}
		else if(m_rigidbody.IsSleeping())
		{
			Instantiate(destroyedDust, transform.position, Quaternion.identity);
			StopCat();
		}
	}
	public float waitSpeed = 1;
	protected virtual void UpdateWaiting() {
		if(!swapping)
		{
			// A zero height means a new hop is due, so a target is drawn from the min/max range;
			// it is cleared again at the top of each hop.
			if(waitHeight == 0)
			{
				waitHeight = Random.Range(waitHeight_min, waitHeight_max);
			}
			if(up)
			{
				// While up is set the cat is pushed upward each frame, and once it clears the hop
				// height gravity brings it back down.
				m_rigidbody.velocity = new Vector2(0,waitSpeed);
			}
			if(transform.position.y >= yInitial + waitHeight)
			{
				up = false;
				waitHeight = 0;
			}
		}
	

		if(swapable)
		{
			// A set swapped flag skips the click check for one frame and then clears itself.
			if(!swapped)
			{
				if(m_input.ClickDown)
				{
					
		    		Vector3 cursor = m_input.WorldCursorPosition;
		    		float distance = Vector3.Distance(cursor, transform.position);
		    		if(distance <= waitingClickRange)
		    		{
					    // The first click within range freezes the cat with no gravity and raises
					    // SwapCat; a second click raises SwapCat again and restores gravity.
					    if(!swapping )
					    {
				    		m_rigidbody.velocity = Vector2.zero;
				    		m_rigidbody.gravityScale = 0.0f;
				    		swapping = true;
				    		Events.instance.Raise(new SwapCat(this.gameObject));
					    }
					    else {
				    		Events.instance.Raise(new SwapCat(this.gameObject));
				    		m_rigidbody.gravityScale = 1;
				    		swapping = false;
				    	}
		    		}
				}
			}
			else swapped = false;
		}
	}
	/// <summary>
	/// Caps impact sounds per cat; the count only goes up over the cat's life.
	/// </summary>
	int m_impactNoiseCount = 0;
	int m_maxImpactNoises = 3;
	protected virtual void OnCollisionEnter2D(Collision2D coll) {
		// Every collision raises ClickerComplete, in any state and with any tag.
		Events.instance.Raise(new ClickerComplete(this.gameObject));

		if(coll.transform.tag != "CatTail" && m_catState == CatState.InAir) {
			m_audio.Stop();
    	}

    	if(m_catState != CatState.Waiting) {
    		float impact = coll.relativeVelocity.magnitude;
    		// Hits faster than 6 that don't come from a tail play clip index 2, so audioClips
    		// needs at least three entries.
    		if(impact > 6.0f && coll.transform.tag != "CatTail" && m_impactNoiseCount < m_maxImpactNoises) {
    			m_impactNoiseCount++;
    			m_audio.pitch = Random.Range(1f, 1.2f);
                m_audio.PlayOneShot(audioClips[2], 1f);
    		}
    	}

    	// A waiting cat that lands starts a new hop in UpdateWaiting.
    	if(m_catState == CatState.Waiting && coll.transform.tag != "CatTail")
    	{
    		up = true;
    	}

	    if(m_catState == CatState.InAir) {
	    	// Only non-cat, non-tail colliders count as first contact, and the switch to Contact
	    	// keeps later hits out of this block.
	    	if(coll.transform.tag != "Cat" && coll.transform.tag != "CatTail") {
				if( coll.relativeVelocity.magnitude > 1.0f) {
					for(int i = 0; i < coll.contacts.Length; i++){
			            Instantiate(dust, coll.contacts[i].point, Quaternion.identity);
					}
				}

		    	m_catState = CatState.Contact;
	        	transform.localScale = m_defaultScale;
		        // GameCamera.CatMadeContact uses this impact magnitude to scale its shake.
		        Events.instance.Raise(new CatMadeFirstContactEvent(gameObject, coll.relativeVelocity.magnitude));
		        Animator catAnim = transform.GetComponent<Animator>();

		        if(catAnim != null) {
		        	catAnim.SetBool("bool_Damaged", true);
		        }
		    }
	      	else {
	    		Debug.Log("Hit by tail: " + coll.collider.name);
		    }
		}
		// If the hit object is already destroyed, speed is restored at once; otherwise the
		// callback waits until the object is destroyed.
		LevelObject obj = coll.transform.GetComponent<LevelObject>();
		if(obj != null) {
			if(obj.IsDestroyed) {
				DestroyedLevelObjectCallback();
			}
			else {
				obj.SetDestroyedCallback(DestroyedLevelObjectCallback);
			}
		}
	}

	private void Fired(CatapultFiredEvent e) {
		// The event can list several cats, and only listed ones go InAir.
		for(int i = 0; i < e.Cats.Length; ++i) {
			if(e.Cats[i] == this.gameObject) {
				m_catState = CatState.InAir;
				m_audio.pitch = Random.Range(1f, 1.2f);
            	m_audio.PlayOneShot(audioClips[0], 0.5f);
			}
		}

		m_anim.SetBool("bool_inCannon", false);
	}

	private void DestroyedLevelObjectCallback() {
		// When picking off a level object

		// Put the velocity back toward the last frame's velocity a bit
		m_rigidbody.velocity = lastVelocity * 0.8f;
		// Because lastVelocity is updated here, repeated callbacks in one frame compound: (10, 5)
		// becomes (8, 4), then (6.4, 3.2).
		lastVelocity = m_rigidbody.velocity;
	}

	/// <summary>
	/// Touching a Boundary ends the cat in any state; an in-air cat first reports contact with
	/// impact 0, which is below GameCamera's default shake threshold of 10.
	/// </summary>
	protected virtual void OnTriggerEnter2D(Collider2D col) {
		if(col.transform.tag == "Boundary") {
			if(m_catState == CatState.InAir) {
				Events.instance.Raise(new CatMadeFirstContactEvent(gameObject, 0));
			}
			StopCat();
		}
	}
	
	/// <summary>
	/// Handled like a boundary hit, for the box event that names this cat.
	/// </summary>
	private void InBox(ObjectInBox e) {
		if(e.Obj == this.gameObject) {
			if(m_catState == CatState.InAir) {
				Events.instance.Raise(new CatMadeFirstContactEvent(gameObject, 0));
		}
			StopCat();
		}
	}
	
	protected void StopCat() {
		m_catState = CatState.Stopped;
		Events.instance.Raise(new CatStoppedMovingEvent(this.gameObject));
		// Destroy takes effect at the end of the frame, so OnDestroy's events follow
		// CatStoppedMovingEvent.
		Destroy(gameObject);
	}

    private void NewCat(NewCatEvent e) {
        if (e.NewCat == this.gameObject) {
    		// Loaded has no Update branch, so hopping and swap clicks stop once this cat is
    		// chosen.
    		m_catState = CatState.Loaded;
    	}
    }

	public void HideTail(bool hide){
		// Looping over a Transform visits only its direct children, so deeper tail parts are left
		// as they are.
		foreach(Transform tailChild in tail){
			SpriteRenderer s = tailChild.GetComponent<SpriteRenderer>();
			if(s != null){
			s.enabled = !hide;
			
			}
		}
	}
	public void SwapTail()
	{
		foreach(Transform tailChild in tail){
			// Tail pieces move onto the cat's current layer.
			tailChild.gameObject.layer = gameObject.layer;
		}
	}
	public void ZeroTail(bool gravity)
	{
		foreach(Transform tailChild in tail){
			Rigidbody2D s = tailChild.GetComponent<Rigidbody2D>();
			if(s != null)
			{
				// With gravity true the tail rigidbodies get gravityScale 1; with false they are
				// left unchanged.
				if(gravity)
				s.gravityScale = 1;
			}
		}
	}
	public float waitingClickRange = 1;
	protected bool clicker;
	public float waitHeight_min, waitHeight_max;
	public float waitHeight;
	public float yInitial;
	public bool swapping = false;
	public bool swapped = false;
	public bool swapable = true;

	protected Vector3 m_defaultScale;

	/// <summary>
	/// Stretch tuning: up to 0.25 extra x scale, reached at speed 40, during the first 0.4 seconds
	/// in the air.
	/// </summary>
	private float inAirMaxStretch = 0.25f;
	private float stretchVelocity = 0f;
	private float maxSpeed = 40f;
	private float inAirStretchTime = 0.4f;
	private float inAirTime = 0f;
	/// <summary>
	/// Set by a collision while waiting and cleared at the top of a hop.
	/// </summary>
	private bool up = false;

	protected Vector3 lastVelocity;
}
