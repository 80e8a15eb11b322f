/*
 * Ring opponent that reappears at a random spot near its start and can be hit only from its normal
 * stance until it disappears again.
 */
using System;
using UnityEngine;

public class IceCreamWizardOpponent : BasicRingOpponent
{
	private Vector3 startPos;

	public IceCreamWizardOpponent()
	{
	}

	protected override void Start()
	{
		this.startPos = base.transform.position;
		base.Start();
		this.clip.Listen("appear", new Action(this.OnAppear));
		this.clip.Listen("disappear", new Action(this.OnDisappear));
		this.OnAppear();
	}

	private void OnDisappear()
	{
		this.coll.enabled = false;
	}

	protected override void OnNormal()
	{
		this.coll.enabled = true;
		base.OnNormal();
	}

	private void OnAppear()
	{
		// Offset range is x -250..249 and y -100..249 from the position saved before base.Start.
		base.transform.position = this.startPos + new Vector3((float)UnityEngine.Random.Range(-250, 250), (float)UnityEngine.Random.Range(-100, 250), 0f);
	}
}
