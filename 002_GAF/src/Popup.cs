/*
 * Pop-in text label that bounces its text mesh from 0.1 to full scale. After a 0.3 s delay it
 * slides to x = -500 and returns its Puppet to the pool. Both tweens share the "move" key.
 */
using UnityEngine;
using DG.Tweening;

public class Popup : MonoBehaviour
{
	tk2dTextMesh tM;
	Puppet pup;

	void Awake()
	{
		tM = GetComponentInChildren<tk2dTextMesh>();
		pup = GetComponent<Puppet>();
	}

	void OnInstantiate()
	{
		tM.scale = new Vector3(0.1f, 0.1f, 1);
		pup.Tween("move", tM.DOScale(new Vector3(1,1,1), 0.1f).SetEase(Ease.OutBounce, 3).OnComplete(PopPhase2));
	}

	void PopPhase2()
	{
		pup.Tween("move", transform.DOMoveX(-500, 0.6f).SetDelay(0.3f).SetEase(Ease.InQuart).OnComplete(pup.Pool));
	}

	public string text
	{
		set {tM.text = value;}
	}
}
