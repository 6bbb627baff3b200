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
        // A hit in the air before any in-air update captured the launch velocity mirrors the
        // velocity the cat was fired with.
        if (m_startVelocity == Vector3.zero && m_catState == CatState.InAir) {
            m_startVelocity = lastVelocity;
        }
        // Mirrors the leg it flew in, kept at launch speed, and flies that mirror as its next leg.
        m_startVelocity = Vector3.Reflect(m_startVelocity, coll.contacts[0].normal);
        m_rigidbody.velocity = m_startVelocity;
    }
}
