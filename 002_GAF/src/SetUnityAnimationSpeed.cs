/*
 * On Start, applies animationSpeed to the Animator on this object.
 */
using UnityEngine;

public class SetUnityAnimationSpeed : MonoBehaviour {

	[SerializeField]
	public float animationSpeed=1;

	void Start()
	{
		gameObject.GetComponent<Animator>().speed=animationSpeed;
	}
}
