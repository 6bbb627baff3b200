/*
 * Springs one transform channel toward m_target each frame through Springy: x position, z rotation
 * or y scale, chosen by m_SpringType. A left click changes the target. m_velocity carries the
 * spring's speed between frames, while the value itself is read back from the transform each time.
 */
using UnityEngine;

public class NumericSpringingTest : MonoBehaviour {

    public enum SpringType {Translation, Rotation, Scale}
    public SpringType m_SpringType;
    public float m_target;
    private float m_velocity;
    private bool swap = true;

    void Start()
    {
        switch (m_SpringType)
        {
            // Flipping swap here makes the first click target 5, after which clicks alternate
            // between 2 and 5.
            case SpringType.Translation: m_target = (swap) ? 2f : 5f; swap = !swap; break;
            case SpringType.Scale: m_target = 1f; break;
            case SpringType.Rotation: m_target = m_target; break;
        }
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            switch (m_SpringType)
            {
                case SpringType.Translation: m_target = (swap) ? 2f : 5f; swap = !swap; break;
                case SpringType.Scale: m_target = 0.75f; break;
                case SpringType.Rotation: m_target = (swap) ? 90f : 180f; swap = !swap; break;
            }
        }

        switch(m_SpringType)
        {
            case SpringType.Translation: UpdateTranslate(); break;
            case SpringType.Scale: UpdateScale(); break;
            case SpringType.Rotation: UpdateRotate(); break;
        }
    }

    void SpringIt(ref float value)
    {
        // Damping ratio 0.23 is under 1, so moves overshoot and ring; the frequency is 8π rad/s.
        Springy.Spring(ref value, ref m_velocity, m_target, 0.23f, 8.0f * Mathf.PI, Time.deltaTime);
    }

    void UpdateRotate()
    {
        // eulerAngles reports z in the 0 to 360 range, and that is the value the spring starts
        // from each frame.
        float value = transform.rotation.eulerAngles.z;
        SpringIt(ref value);

        Quaternion q = Quaternion.Euler(0,0,value);
        transform.rotation = q;
    }

    void UpdateTranslate()
    {
        Vector3 pos = transform.position;
        SpringIt(ref pos.x);
        transform.position = pos;
    }

    void UpdateScale()
    {
        Vector3 scale = transform.localScale;
        SpringIt(ref scale.y);
        // Setting x to 2 minus y mirrors the squash, so a y of 0.8 gives an x of 1.2.
        scale.x = 1f + (1f - scale.y);
        transform.localScale = scale;

        // Once y reaches 0.75, the target goes back to 1, so each click squashes the object and
        // then lets it recover.
        if(scale.y <= 0.75f)
        {
            m_target = 1f;
        }
    }
    

}
