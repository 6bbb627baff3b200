/*
 * Closes a window on click: it raises a click event, shrinks the window to zero scale over 0.3 s
 * with a back-in tween, then destroys it.
 */
using UnityEngine;

public class EducationWindowClose : MonoBehaviour {
	
	private GoTween _tween;
	
	public void OnClick(){
		Events.instance.Raise(new ButtonClickEvent());
		_tween = new GoTween(transform, 0.3f, new GoTweenConfig().scale(Vector3.zero, false));
		_tween.easeType = GoEaseType.BackIn;
		_tween.setOnCompleteHandler(c => {transitionCompletedHandler();});
		Go.addTween(_tween);
		_tween.play();
	}
	
	void transitionCompletedHandler(){
		Go.removeTween(_tween);
		Destroy(gameObject);
	}
}
