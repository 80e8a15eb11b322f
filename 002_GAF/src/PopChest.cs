/*
 * Animates a points chest popup. On instantiation it scales in from zero and listens for two
 * Master.caller events. "ChestGoToCenter" moves it to target and then doubles the shown points.
 * "closePopups" shrinks it while it flies toward the "money" element, then destroys it. The flags
 * make each reaction run only once, and OnDestroy removes both listeners.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class PopChest : Base
{
	public Vector3 target;
	int _pts;
	/// <summary>
	/// Write-only property that stores the value and displays it spaced by UI.spacify. BoostPoints
	/// therefore reads _pts directly.
	/// </summary>
	public int pts
	{
		set
		{
			_pts = value;
			GetComponentInChildren<tk2dTextMesh>().text = UI.spacify(value);
		}
	}

	bool goingToCenter;
	bool closing;

	void OnInstantiate()
	{
		goingToCenter = false;
		closing = false;
		transform.localScale = new Vector3(0,0,0);
		transform.DOScale(1,0.3f).SetEase(Ease.OutBack);
		Master.caller.Listen("closePopups", OnClosePopups);
		Master.caller.Listen("ChestGoToCenter", OnCenterPopups);
	}

	void OnCenterPopups()
	{
		if(goingToCenter) return;
		goingToCenter = true;
		transform.DOMove(target, 0.3f).SetEase(Ease.InQuart).OnComplete(BoostPoints);
	}

	void BoostPoints()
	{
		// Example: 150 points becomes 300, and the new value is shown in the text.
		pts = _pts * 2;
		transform.DOScale(2, 0.3f).SetEase(Ease.OutElastic);
	}

	void Close2()
	{
		if(closing) return;
		closing = true;
		transform.DOScale(0,0.3f).SetEase(Ease.InQuart).OnComplete(()=>{Destroy(gameObject);});
	}

	void OnClosePopups()
	{
		if(closing) return;
		closing = true;
		transform.DOScale(0.5f,0.5f).SetEase(Ease.InBack).OnComplete(()=>{Destroy(gameObject);});
		var dest = UI.Get("money").transform.position;
		// Keeps its own depth so the move changes only x and y.
		dest.z = transform.position.z;
		transform.DOMove(dest, 0.5f).SetEase(Ease.InQuad);
	}

	void OnDestroy ()
	{
		Master.caller.CancelListen("closePopups", OnClosePopups);
		Master.caller.CancelListen("ChestGoToCenter", OnCenterPopups);
	}
}
