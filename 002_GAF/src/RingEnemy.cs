/*
 * Ring target exposed through the static inst; Awake finds its VIP1 contact point, and getHit
 * hides the timeline child and shows the hurt sprite.
 */
using UnityEngine;

public class RingEnemy : MonoBehaviour
{
	public static RingEnemy inst;

	public Transform contactPoint;

	public float goldsToGive = 100f;

	public RingEnemy()
	{
	}

	private void Awake()
	{
		RingEnemy.inst = this;
		this.contactPoint = base.transform.FindChild("VIP1");
	}

	public void getHit()
	{
		base.transform.FindChild("timeline").gameObject.SetActive(false);
		base.transform.FindChild("hurt").GetComponent<Renderer>().enabled = true;
	}
}
