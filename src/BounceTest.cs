/*
 * Keeps a 2D rigidbody at a constant speed along a heading that is reset every frame, so the body
 * glides along walls instead of bouncing off them. While the body touches something,
 * OnCollisionStay2D sets a target heading from the first contact normal. Update turns the heading
 * onto that target and writes it back as the velocity.
 */
using System.Collections.Generic;
using UnityEngine;

public class BounceTest : MonoBehaviour {

    public Vector3 InitialDirection = new Vector3(1f, 1f, 0);
    public float InitialForce = 100f;
    private Rigidbody2D _rigidbody;
    /// <summary>
    /// Contacts seen in the current physics step. They are kept only for drawing, and the list
    /// stays null until Start runs.
    /// </summary>
    private List<ContactNormal> _contactNormals;
    private Vector2 _targetRudderDirection; // 目標ルダー方向（向かって来る壁平面から得た法線をもとにした垂線の方向）
    private Vector2 _rudderDirection;       // 現在のルダー方向
    
    void OnDrawGizmos()
    {
        // Before Start runs (for example in edit mode), the list and the rigidbody are both unset,
        // so nothing is drawn.
        if (_contactNormals != null)
        {
            // This line uses the current gizmo colour, set before the switch to red, and its
            // length equals the body's speed.
            Gizmos.DrawLine(transform.position, transform.position + (Vector3)_rudderDirection * _rigidbody.velocity.magnitude);
            Gizmos.color = Color.red;

            foreach (var cn in _contactNormals)
            {
                Gizmos.DrawLine(cn.worldPosition, cn.worldPosition + cn.contactNormal * 1f);
                Gizmos.DrawWireSphere(cn.worldPosition + cn.contactNormal, 0.5f);
            }
        }
    }

    void Start () {

        // Rigidbodyコンポーネント
        _rigidbody = transform.GetComponent<Rigidbody2D>();
        _rigidbody.velocity = InitialDirection.normalized * InitialForce;

        // 初期向き
        _rudderDirection = InitialDirection.normalized;
        _targetRudderDirection = InitialDirection.normalized;

        // Collisionリスト
        _contactNormals = new List<ContactNormal>();

    }
	
	void Update () {

        rotateRudder();
        // This replaces any speed or direction left by the physics response. The speed stays
        // InitialForce because rotating the heading keeps its unit length.
        _rigidbody.velocity = _rudderDirection * InitialForce;

    }


    private void rotateRudder()
    {
        // 現在のルダー方向（_rudderDirection）から目標ルダー方向（_targetRudderDirection）への回転角度
        float rotationAngle = Vector2.Angle(_rudderDirection, _targetRudderDirection) * Mathf.Deg2Rad;
        // The whole angle is applied in one call, so the heading lands on the target. Angle is
        // unsigned, and the sign of the cross product's z picks the turn side. Example: heading
        // (1,0) and target (0,1) give 90° with z = 1, so the turn is counter-clockwise and the
        // result is (0,1).
        if (Vector3.Cross(_rudderDirection, _targetRudderDirection).z < 0)
        {
            rotationAngle = -rotationAngle;
        }

        // 現在のルダー方向を回転してみる
        float cos = Mathf.Cos(rotationAngle);
        float sin = Mathf.Sin(rotationAngle);
        _rudderDirection = new Vector2(cos * _rudderDirection.x - sin * _rudderDirection.y, sin * _rudderDirection.x + cos * _rudderDirection.y);


    }



    void FixedUpdate () {
        // Contacts are reported again after each physics step, so only the current ones are kept.
        _contactNormals.Clear();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // 壁との接触平面から得た法線
        Vector2 normalA = collision.contacts[0].normal;
        _contactNormals.Add(new ContactNormal { worldPosition = collision.contacts[0].point, contactNormal = normalA });
        
        // 法線から得た垂線
        Vector2 normalAp = new Vector2(normalA.y, -normalA.x);      // 垂線1
        Vector2 normalAn = new Vector2(-normalA.y, normalA.x);      // 垂線2

        Vector2 currentVelocity = _rigidbody.velocity;

        // ターゲットルダー方向
        if (Vector2.Dot(currentVelocity.normalized, normalAp) > 0)
        {
            // The perpendicular that points along the current velocity wins, so moving at (1,-1)
            // onto a floor gives the target (1,0).
            _targetRudderDirection = normalAp;
        }
        else if (Vector2.Dot(_rigidbody.velocity.normalized, normalAn) > 0)
        {
            _targetRudderDirection = normalAn;
        }
        else
        {
            // This is reached when the velocity is parallel to the normal or zero, where both dot
            // products are 0. A head-on hit at (0,-1) on a floor turns the heading to (0,1), away
            // from the wall.
            _targetRudderDirection = normalA;
        }

    }

}
