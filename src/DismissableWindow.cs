using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Window that closes itself on any click or touch outside its rect, by destroying or by shrinking
/// with a tween.
/// </summary>
public class DismissableWindow : MonoBehaviour {
	public bool UseDestroyMethod;
	public GameObject ExceptionObject;
	
	private GoTween _tween;
	private EventSystem _eventSystem;
	private RectTransform _rt;
	/// <summary>
	/// Set once an outside tap triggered the close; exposed as ClickedOutside.
	/// </summary>
	private bool _dismiss;
	
	private Vector3 _touchedPos; //For debugging clicking
	
	public bool ClickedOutside {
		get {
			return _dismiss;
		}
	}
	
	void OnDrawGizmos(){ //Shows a rect on screen indicating where touches are needed to dismiss the window, and where touches on screen have been registered.
		if(_rt != null){
			//Debug click location
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(_rt.position, 10);
			//Debug bounds of window
			float hw = _rt.rect.width/2;
			float hh = _rt.rect.height/2;
			
			Vector3 topLeft = _rt.position + new Vector3(-hw, hh);
			Vector3 topRight = _rt.position + new Vector3(hw, hh);
			Vector3 botLeft = _rt.position + new Vector3(-hw, -hh);
			Vector3 botRight = _rt.position + new Vector3(hw, -hh);
			
			Gizmos.DrawLine(topLeft, topRight);
			Gizmos.DrawLine(topRight, botRight);
			Gizmos.DrawLine(botRight, botLeft);
			Gizmos.DrawLine(botLeft, topLeft);
			
			//_touchedPos
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(_touchedPos, 10);
		}
	}
	
	void Start(){
		if(ExceptionObject != null){
			_eventSystem = FindObjectOfType<EventSystem>();
		}
		_rt = transform.GetComponent<RectTransform>();
	}
	
	private void close_window(){
		Events.instance.Raise(new ButtonClickEvent());
		if(UseDestroyMethod){
			Destroy(gameObject);
		}else{
			// Shrinks to zero over 0.3s with a BackIn ease; the object is destroyed when the tween
			// completes.
			_tween = new GoTween(transform, 0.3f, new GoTweenConfig().scale(Vector3.zero, false));
			_tween.easeType = GoEaseType.BackIn;
			_tween.setOnCompleteHandler(c => {transitionCompletedHandler();});
			Go.addTween(_tween);
			_tween.play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Checked every frame with no flag, so further outside taps during the shrink start more
		// tweens.
		if(input_received() && touchedOutsideRect(_touchedPos, _rt)){
			_dismiss = true;
			close_window();
		}
	}
	
	private bool input_received(){ //CLICKING OUTSIDE WINDOWS					
		if(Input.GetMouseButtonDown(0)){ //if mouse clicked
			_touchedPos = Input.mousePosition;					
			return true;
		}
		
		for(int i = 0; i < Input.touchCount; i++){ //check, and go through touches
			Touch touch = Input.GetTouch(i);
			if(touch.phase == TouchPhase.Began){ //if finger has started to touch screen
				_touchedPos = Input.GetTouch(i).position;	
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same half-size bounds test as the options panel: edge points count as outside, and a
	/// selected exception object counts as inside.
	/// </summary>
	protected bool touchedOutsideRect(Vector3 screenPos, RectTransform rt){
		Debug.Log(rt.gameObject.name);
		
		float px = rt.position.x;
		float py = rt.position.y;
										
		float width = rt.rect.width/2;
		float height = rt.rect.height/2;
		
		//if screenPos within any bound, return FALSE meaning no button panel toggle should occur
		//if screenPos is not within any bounds, return TRUE, meaning button panel toggle will close window
		if(screenPos.x < px + width && screenPos.x > px - width){ //inside x bounds
			if(screenPos.y < py + height && screenPos.y > py - height){ //inside y bounds
				return false;
			}
		}
		
		if(ExceptionObject != null && _eventSystem.currentSelectedGameObject == ExceptionObject){
			return(false);
		}
		
		return true;
	}
	
	/// <summary>
	/// The tween is removed from Go before destroying its target transform.
	/// </summary>
	void transitionCompletedHandler(){
		Go.removeTween(_tween);
		Destroy(gameObject);
	}
}
