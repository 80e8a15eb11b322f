/*
 * Projects a pooled shadow sprite onto a fixed ground level below this object and fades it as the
 * object rises. The whole component is switched off when the quality setting is below 3.
 */
using UnityEngine;

public class ShadowCaster : MonoBehaviour {

	[SerializeField]
	GameObject ShadowOriginal;
	tk2dSprite shadowSprt;
	Transform tr;
	Transform mytr;
	Color color;
	Renderer rend;
	Vector3 scl;
	[SerializeField]
	float groundLevel=-625;
	public float scale=1;

	void Awake()
	{
		if (GameMaster.settings.quality<3) { enabled=false;}
		color=new Color();
		shadowSprt=Pooled.instantiate(ShadowOriginal).GetComponent<tk2dSprite>();
		scl=shadowSprt.scale;
		shadowSprt.scale*=scale;
		rend=shadowSprt.GetComponent<Renderer>();
		tr=shadowSprt.transform;
		mytr=this.transform;
		// Unparented so the shadow keeps its own y at ground level instead of following this
		// object.
		tr.parent=null;
		Vector3 position=tr.position;
		position.x=mytr.position.x;
		tr.position=position;
	}


	void LateUpdate()
	{
		Vector3 position=tr.position;
		position.x=mytr.position.x;
		position.y=groundLevel;
		position.z=mytr.position.z+50;
		tr.position=position;

		float diff=mytr.position.y-groundLevel;
		// Alpha falls linearly with height: 400 above ground gives 0.5, and 800 or more gives 0.
		// At or below y -650 the shadow is hidden.
		if (mytr.position.y>-650)
		color.a=Mathf.Clamp01(1-diff/800);
		else color.a=0;
		shadowSprt.color=color;

		if(rend.enabled!=(color.a>0))
			rend.enabled=color.a>0;
	}

	public void disable(){
		rend.enabled=false;
		enabled=false;
	}

	public void enable(){
		if (GameMaster.settings.quality<3) return;
		rend.enabled=true;
		enabled=true;
	}
	void OnEnable()
	{
		if (GameMaster.settings.quality<3) { enabled=false;}
	}

	public void OnPool()
	{
		if (tr)
		{
			// Parks the detached shadow far off-screen while this object is pooled.
			tr.position=new Vector3(-10000f,-10000f,-10000f);
		}
	}

    internal void updateScale(float p)
    {
        scale=p;
        shadowSprt.scale=scl*p;
    }
}
