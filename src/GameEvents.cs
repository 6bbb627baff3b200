/*
 * Defines the payloads passed through Events. Each class derives directly from GameEvent and
 * copies its constructor arguments into public fields, while several carry nothing and act only as
 * signals. Events.Raise finds listeners by the exact runtime type of the event, so a listener must
 * register for the very class that is raised. RobbyEvents.BoxDestroyed sits inside a namespace, so
 * code outside it needs its full name, and the CherryEvents namespace holds no types.
 */
using UnityEngine;

// The game's events. Each carries what its raiser passes, in the fields its listeners read.

public class CatapultFiredEvent : GameEvent
{
	public GameObject[] Cats;
	public CatapultFiredEvent(GameObject[] cats) { Cats = cats; }
}

public class CatMadeFirstContactEvent : GameEvent
{
	public GameObject Cat;
	public float Impact;
	public CatMadeFirstContactEvent(GameObject cat, float impact) { Cat = cat; Impact = impact; }
}

public class CatStoppedMovingEvent : GameEvent
{
	public GameObject Cat;
	public CatStoppedMovingEvent(GameObject cat) { Cat = cat; }
}

public class NewCatEvent : GameEvent
{
	public GameObject NewCat;
	public int FireCount;
	public NewCatEvent(GameObject newCat, int fireCount) { NewCat = newCat; FireCount = fireCount; }
}

public class CatInLaunchPositionEvent : GameEvent
{
}

public class AimCatEvent : GameEvent
{
	public GameObject Railgun;
	public AimCatEvent(GameObject railgun) { Railgun = railgun; }
}

public class GameCompletedEvent : GameEvent
{
	public bool GameWon;
	public int Score;
	public int BonusScore;
	public GameCompletedEvent(bool gameWon, int score, int bonusScore) { GameWon = gameWon; Score = score; BonusScore = bonusScore; }
}

public class CameraFollowEvent : GameEvent
{
	public Transform ToFollow;
	public CameraFollowEvent(Transform toFollow) { ToFollow = toFollow; }
}

public class FreeCameraEvent : GameEvent
{
	public bool Force;
	public FreeCameraEvent(bool force) { Force = force; }
}

public class CameraShakeEvent : GameEvent
{
	public float Time;
	public float Intensity;
	public CameraShakeEvent(float time, float intensity) { Time = time; Intensity = intensity; }
}

public class ClickerRequest : GameEvent
{
	public GameObject Follow;
	public GameObject Requester;
	public ClickerRequest(GameObject follow, GameObject requester) { Follow = follow; Requester = requester; }
}

public class ClickerComplete : GameEvent
{
	public GameObject Requester;
	public ClickerComplete(GameObject requester) { Requester = requester; }
}

public class IndicatorClickedEvent : GameEvent
{
	public Transform FollowedObject;
	public IndicatorClickedEvent(Transform followedObject) { FollowedObject = followedObject; }
}

public class IndicatorAnimateEvent : GameEvent
{
	public GameObject Cat;
	public bool Animate;
	public IndicatorAnimateEvent(GameObject cat, bool animate) { Cat = cat; Animate = animate; }
}

public class TimeChange : GameEvent
{
	/// <summary>
	/// This is which change to time a TimeChange carries; it is separate from TimeResumedEvent,
	/// which carries no value.
	/// </summary>
	public enum TimeEffects
	{
		Pause,
		Slow,
		Resume
	}

	public TimeEffects timeChange;
	public TimeChange(TimeEffects timeChange) { this.timeChange = timeChange; }
}

public class TimeResumedEvent : GameEvent
{
}

public class SwapCat : GameEvent
{
	public GameObject Cat;
	public SwapCat(GameObject cat) { Cat = cat; }
}

public class ObjectInBox : GameEvent
{
	public GameObject Obj;
	public int Score;
	public int Modifier;
	public ObjectInBox(GameObject obj, int score, int modifier) { Obj = obj; Score = score; Modifier = modifier; }
}

public class ObjectDestroyed : GameEvent
{
	public int Score;
	public ObjectDestroyed(int score) { Score = score; }
}

public class ButtonClickEvent : GameEvent
{
}

public class OptionsMenuToggleEvent : GameEvent
{
	public bool SetActive;
	public OptionsMenuToggleEvent(bool setActive) { SetActive = setActive; }
}

public class WinLossScreenButtonEvent : GameEvent
{
	/// <summary>
	/// There is one value per button that a WinLossScreenButtonEvent can report.
	/// </summary>
	public enum ButtonPressed
	{
		Retry,
		MainMenu,
		NextLevel
	}

	public ButtonPressed Pressed;
	public WinLossScreenButtonEvent(ButtonPressed pressed) { Pressed = pressed; }
}

public class TransitionInCompletedEvent : GameEvent
{
}

public class HelpRequested : GameEvent
{
}

namespace RobbyEvents
{
	/// <summary>
	/// As a distinct type, BoxDestroyed gets its own listener list in Events, apart from
	/// ObjectDestroyed, even though both carry a score.
	/// </summary>
	public class BoxDestroyed : GameEvent
	{
		public GameObject Box;
		public int Score;
		public BoxDestroyed(GameObject box, int score) { Box = box; Score = score; }
	}
}

namespace CherryEvents
{
}
