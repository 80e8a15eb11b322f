/*
 * Serializable asset types exposing GAF's internal animation and texture resource classes
 * publicly.
 */
using System;
using UnityEngine;

namespace GAF.Assets
{
	[Serializable]
	public class GAFAnimationAsset : GAFInternal.Assets.GAFAnimationAssetInternal
	{
	}

	[Serializable]
	public class GAFTexturesResource : GAFInternal.Assets.GAFTexturesResourceInternal
	{
	}
}
