using UnityEngine;

public class BoundaryGizmo : MonoBehaviour {

    public bool IsStartPosition;
    public bool Horizontal = true;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        if(IsStartPosition)
        {
            Gizmos.color = Color.green;
        }

        // Nothing is drawn when Horizontal is false.
        if (Horizontal)
        {
            var pos = transform.position;
        
            Gizmos.DrawLine(new Vector3(pos.x, transform.position.y + 50f, transform.position.z), 
                new Vector3(
                    transform.position.x, transform.position.y - 50f, 
                    transform.position.z) 
            );
        }

    }
}
