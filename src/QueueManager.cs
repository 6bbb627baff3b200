/*
 * Animates cats in the waiting queue and the cat heading to launch. MoveCat queues a cat to slide
 * right until it reaches its end x. CatToLaunch starts a springy arc toward the launch point that
 * ends with CatInLaunchPositionEvent. SwapCat events select two queued cats and swap their places
 * both in the scene and in remainingCats.
 */
using UnityEngine;
using System.Collections.Generic;

public class QueueManager : MonoBehaviour
{

    public float extraSpace = 0.5f;
    /// <summary>
    /// Cats still waiting, front first. GameManager fills this list and takes the cat at index 0
    /// for launch.
    /// </summary>
    public List<GameObject> remainingCats = new List<GameObject>();
    public float moveSpeed = 2f;
    public bool isSlingShot;


    public float m_ToLaunchHeight = 15f;
    public float m_GravityForce = -0.5f;
    public float m_xTranslationSpeed = 0.5f;
    public Transform catQueue;


    private GameObject toLaunchCat;
    private Vector3 LaunchPoint;
    private float m_currUpSpeed;

    private Vector3 m_xTranslation;
    private Vector3 m_xTranslationV;

    private List<GameObject> movingCats = new List<GameObject>();
    /// <summary>
    /// Parallel to movingCats: endPoints[i] is the target of movingCats[i].
    /// </summary>
    private List<Vector3> endPoints = new List<Vector3>();

    private List<GameObject> catsToChange = new List<GameObject>();

    private void OnDestroy()
    {
        Events.instance.RemoveListener<SwapCat>(ChangeCatOrder);
    }

    private void Start()
    {
        Events.instance.AddListener<SwapCat>(ChangeCatOrder);
    }

    private void Update()
    {
        if (movingCats.Count != 0)
        {
            for (int i = 0; i < movingCats.Count; i++)
            {
                // Cats only move toward +x. GameManager's targets lie to the right because the
                // queue is built leftwards from catQueue.
                movingCats[i].transform.position += Vector3.right * moveSpeed * Time.deltaTime;
            }

            // Walks backwards so removing an arrived cat does not skip the next one.
            for (int i = movingCats.Count - 1; i >= 0; i--)
            {
                Vector3 posn = movingCats[i].transform.position;
                // A cat that steps past its end point in one frame has arrived too.
                if (endPoints[i].x - posn.x <= 0.1)
                {
                    movingCats.Remove(movingCats[i]);
                    endPoints.Remove(endPoints[i]);
                }
            }
        }

        if (toLaunchCat != null)
        {
            // Arrival is judged on the sprung base position only. The cat is then snapped exactly
            // onto LaunchPoint.
            if (Vector3.Distance(m_xTranslation, LaunchPoint) <= 0.1)
            {
                toLaunchCat.transform.position = LaunchPoint;
                toLaunchCat = null;
                Events.instance.Raise(new CatInLaunchPositionEvent());
            }
            else
            {
                Springy.Spring(ref m_xTranslation, ref m_xTranslationV, LaunchPoint, 0.8f, 4* Mathf.PI, Time.deltaTime);
            
                // The vertical offset starts at m_ToLaunchHeight and changes by m_GravityForce
                // each frame, not each second. With 15 and -0.5 it reaches 0 after 30 frames and
                // goes negative after that.
                Vector3 yTranslation = new Vector3(0, m_currUpSpeed, 0);
                toLaunchCat.transform.position = m_xTranslation + yTranslation;
                m_currUpSpeed += m_GravityForce;
                
            }
        }
    }

    private void ChangeCatOrder(SwapCat e)
    {
        // Selecting the same cat twice deselects it, so a swap needs two distinct cats.
        if (catsToChange.Contains(e.Cat))
        {
            catsToChange.Remove(e.Cat);
        }
        else
        {
            catsToChange.Add(e.Cat);
        }

        if (catsToChange.Count == 2)
        {
            int index1 = remainingCats.FindIndex(delegate (GameObject s)
            {
                return s == catsToChange[0];
            });

            int index2 = remainingCats.FindIndex(delegate (GameObject s)
            {
                return s == catsToChange[1];
            });

            // Both positions and list slots are swapped, so the launch order matches what is on
            // screen.
            Vector2 temp = remainingCats[index1].transform.position;

            remainingCats[index1].transform.position = remainingCats[index2].transform.position;
            remainingCats[index2].transform.position = temp;

            GameObject saver = remainingCats[index1];
            remainingCats[index1] = remainingCats[index2];
            remainingCats[index2] = saver;
            
            // Both cats leave the swapping state, get normal gravity back and have their tail
            // reset.
            catsToChange[0].GetComponent<BaseCat>().swapping = false;
            catsToChange[0].GetComponent<BaseCat>().swapped = true;
            catsToChange[0].GetComponent<Rigidbody2D>().gravityScale = 1;
			catsToChange[0].GetComponent<BaseCat>().ZeroTail(true);

            catsToChange[1].GetComponent<BaseCat>().swapping = false;
            catsToChange[1].GetComponent<BaseCat>().swapped = true;
            catsToChange[1].GetComponent<Rigidbody2D>().gravityScale = 1;
			catsToChange[1].GetComponent<BaseCat>().ZeroTail(true);

            catsToChange.Clear();
        }
    }

    public void MoveCat(GameObject cat, Vector3 ePosn)
    {
        movingCats.Add(cat);
        endPoints.Add(ePosn);
    }

    public void CatToLaunch(GameObject cat, Vector3 ePosn)
    {
        toLaunchCat = cat;
        LaunchPoint = ePosn;

        //if launching from a catapult
        if(!isSlingShot)
        {
            cat.GetComponent<Animator>().SetBool("bool_inCannon", true);
        }

        // Resets the arc so each launch starts from the cat's current position at full height.
        m_currUpSpeed = m_ToLaunchHeight;
        m_xTranslation = cat.transform.position;
    }
}
