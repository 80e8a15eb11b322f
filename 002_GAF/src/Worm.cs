/*
 * Moves a chain of segments that trails a target. Awake records the gap between each pair of
 * neighbouring segments and picks the sprite to match the main character's form. Each LateUpdate
 * snaps the head to toFollow and eases its rotation. Every later segment is then nudged and pulled
 * back to its recorded gap from the one before. Finally the toMove sprite is centred between front
 * and back and turned to lie along them. Explode spawns a tinted splat at each segment and returns
 * the object to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class Worm : Base 
{
	[SerializeField]
	Transform[] allParts;
	
	[SerializeField]
	Color[] allColors;
	float[] allDistances;
	
	public Transform toFollow;
	
	public Vector3 diff;
	
	public Transform front, back;
	
	public Transform toMove;
	
	void Awake()
	{
		// There is one gap per adjacent pair, so 5 parts give 4 gaps. An empty allParts gives a
		// negative array size.
		allDistances = new float[allParts.Length - 1];
		
		for(int i = allDistances.Length; i --> 0;)
		{
			allDistances[i] = (allParts[i + 1].localPosition - allParts[i].localPosition).magnitude;
		}
		
		tk2dSprite spr = toMove.GetComponent<tk2dSprite>();
		
		if(MainChar.instance.isPollo)
		{
			spr.SetSprite("pollo_worm");
		}
		else if(MainChar.instance.isPineapple)
		{
			spr.SetSprite("pineapple_worm");
		}
		else
		{
			spr.SetSprite("burrito_worm");
		}
	}
	
	void LateUpdate() 
	{
		int i = -1;
		
		int m = allParts.Length;
		while(++i < m)
		{
			Transform t = allParts[i];
			
			if(i == 0)
			{
				if(toFollow != null)
				{
					Vector2 diff = (toFollow.position - t.position);
					// 57.29578 converts radians to degrees. Halving the angle turns the head only
					// halfway toward the target's direction.
					float angle = Mathf.Atan2(diff.normalized.y,diff.normalized.x) * 57.29578f;
					
					t.rotation = Quaternion.Lerp(t.rotation, Quaternion.AngleAxis(angle * 0.5f, Vector3.forward), 0.2f);
					
					t.position = toFollow.position;
				}
			}
			else
			{
				Transform prev = allParts[i - 1];
				
				// The segment first steps 30 units back along its own x axis. It is then placed
				// exactly at its recorded gap from prev, on the line joining the two.
				t.Translate(new Vector3(-30,0,0));
				
				Vector2 diff  = (prev.position - t.position);
				Vector2 nD = diff.normalized;
				
				Vector3 newPos = prev.position - (Vector3)nD * allDistances[i - 1];
				newPos.z = t.position.z;
				
				t.position = newPos;
				
				float angle = Mathf.Atan2(diff.normalized.y,diff.normalized.x) * 57.29578f;
				t.rotation = Quaternion.AngleAxis(angle * 0.5f, Vector3.forward);
			}
		}
		
		float actualZ = toMove.position.z;
		
		Vector3 pos = (front.position + back.position) * 0.5f;
		pos.z = actualZ;
		
		Vector3 diff2 = (back.position - front.position).normalized;
		float	angle2 = Mathf.Atan2(diff2.y, diff2.normalized.x) * 57.29578f + 180;
		toMove.rotation = Quaternion.AngleAxis(angle2, Vector3.forward);
		toMove.position = pos;
	}
	
	public Vector2 mountAngle
	{
		get
		{
			// Reads parts 1 and 4, so the chain needs at least five parts.
			return (allParts[1].position - allParts[4].position).normalized;
		}
	}

	internal void Explode ()
	{
		int i = allParts.Length;
		while(i --> 0)
		{
			ParticleSystem parts = Puppet.instantiate("MainCharEffects/EnemyExplosionSplurt", allParts[i].position, null).GetComponent<ParticleSystem>();
			// Colors are indexed per part, so allColors needs at least as many entries as
			// allParts.
			parts.startColor = allColors[i] * new Color(1,1,1,0.8f);
			parts.GetComponent<EnemySplurt>().isImportant = true;
		}
		
		ShadowCaster[] shads = GetComponentsInChildren<ShadowCaster>();
		
		i = shads.Length;
		while(i --> 0)
		{
			shads[i].OnPool();
		}
		
		pup.Pool();
	}
}
