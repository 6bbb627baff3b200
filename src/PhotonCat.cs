using UnityEngine;

public class PhotonCat : BaseCat {
    Vector3 m_startVelocity;


    protected override void UpdateInAir() {
        // Zero means not yet captured.
        if (m_startVelocity == Vector3.zero) {
            m_startVelocity = m_rigidbody.velocity;
        }

        base.UpdateInAir();
    }

    protected override void OnCollisionEnter2D(Collision2D coll) {
        // Mirrors the launch velocity, not the current one, so bounces keep launch speed.
        m_rigidbody.velocity = Vector3.Reflect(m_startVelocity, coll.contacts[0].normal);
    }
}
