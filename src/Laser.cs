using UnityEngine;

/// <summary>
/// Marks a laser beam; a camera following one is freed by any FreeCameraEvent.
/// </summary>
public class Laser : MonoBehaviour {
}
