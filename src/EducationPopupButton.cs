/*
 * Opens a tutorial window from a prefab under the nearest parent canvas, refreshes translated
 * strings, and grows the window from zero scale with a 0.3 s back-out tween. The _window check
 * lets only one window exist at a time; once that window is destroyed, Unity's null comparison
 * lets another press open a new one.
 */
using UnityEngine;

public class EducationPopupButton : MonoBehaviour {
	public GameObject TutorialPrefab;
	
	private Canvas _canvas;
	private GameObject _window;
	private GoTween _tween;
	
	// Use this for initialization
	void Start () {
		_canvas = findCanvas(transform);
	}
	
	public void ShowEducationWindow(){
		if(_window == null){
			Events.instance.Raise(new ButtonClickEvent());
			_window = Instantiate(TutorialPrefab, transform.position, Quaternion.identity) as GameObject;
			_window.transform.SetParent(_canvas.transform);
			
			TranslationManager.instance.UpdateStrings();
			
			_window.transform.localScale = Vector3.zero;
			_tween = new GoTween(_window.transform, 0.3f, new GoTweenConfig().scale(Vector3.one, false));
			_tween.easeType = GoEaseType.BackOut;
			_tween.setOnCompleteHandler(c => {transitionCompletedHandler();});
			Go.addTween(_tween);
			_tween.play();
			
			RectTransform rt = _window.GetComponent<RectTransform>();
			// Zero offsets make the window's rect match its anchors.
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
		}
	}
	
	void transitionCompletedHandler(){
		Go.removeTween(_tween);
		Debug.Log(_window);
	}
	
	private Canvas findCanvas(Transform t){
		Canvas c = t.GetComponentInParent<Canvas>();
		if(c == null){
			if(t.parent != null){
				c = findCanvas(t.parent);
			}else{
				return(null);
			}
		}
		
		return(c);
	}
}
