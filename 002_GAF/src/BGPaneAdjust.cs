/*
 * Resets the shaker's x and y to zero, then sets this object's x to the gameplay camera's left or
 * right screen edge shifted by offset pixels.
 */
using UnityEngine;

public class BGPaneAdjust : MonoBehaviour
{
    /// <summary>
    /// True anchors to the left screen edge, false to the right.
    /// </summary>
    public bool anchorsLeft;
    /// <summary>
    /// Screen-pixel shift added to the chosen edge; negative values move inward from the right
    /// edge.
    /// </summary>
    public float offset;
    // Use this for initialization
	void Start ()
    {
        Camera gameCam = GameObject.Find("gameplayCam").GetComponent<Camera>();
        Vector3 temp = GameHelper.instance.shaker.transform.position;
        temp.x = 0;
        temp.y = 0;
        GameHelper.instance.shaker.transform.position = temp;

        Vector3 pos = transform.position;
        float posX;
        if (anchorsLeft)
        {
            posX = gameCam.ScreenToWorldPoint(new Vector3(offset, 0f, pos.z)).x;
        }
        else
        {
            posX = gameCam.ScreenToWorldPoint(new Vector3(Screen.width + offset, 0f, pos.z)).x;
        }
        pos.x = posX;
        transform.position = pos;
	}
}
