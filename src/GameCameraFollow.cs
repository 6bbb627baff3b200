using UnityEngine;

public partial class GameCamera {

	/// <summary>
	/// Keeps the followed cat at the centre of the view across; ConstrainCamera then keeps the view in
	/// the level.
	/// </summary>
	private void UpdateFollow(ref Vector3 newPosition) {
		newPosition.x = m_followTarget.position.x;
	}
}
