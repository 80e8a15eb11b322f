/*
 * Each frame, pins this object's x to the parent renderer's bounds: offset units left of its left
 * edge, or right of its right edge when toRightInstead is set.
 */
using UnityEngine;


public class AddToLeft : MonoBehaviour
{
    Renderer toFollow;
    public bool toRightInstead;
    void Awake()
    {
        // add to left of parent
        toFollow = transform.parent.GetComponent<Renderer>();
    }
    public float offset = 50;
    void Update()
    {
        if(!toRightInstead)
        {
            Vector3 pos = transform.position;
            // Bounds min x 100 and offset 50 give x 50; y and z are kept.
            pos.x = (float)(toFollow.bounds.min.x - offset);
            transform.position = pos;
        }
        else
        {
            Vector3 pos = transform.position;
            pos.x = (float)(toFollow.bounds.max.x + offset);
            transform.position = pos;
        }

    }

}
