/*
 * A slider button. While selected, each LateUpdate projects the mouse onto the segment from point0
 * to point1, sets percent, which clips the fill and moves the peg, and invokes the button. A
 * mouse-up registered on select ends the drag.
 */
using UnityEngine;

public class UISlider : UIButton  {

	bool isXAxis;
	Vector2 minMax;
	public Transform point0;
	public Transform point1;
	public Transform peg;
	public tk2dClippedSprite fill;

	bool isSelected;
	float _percent;
	public float percent {
		get {
			return _percent;
		}
		set {
			// Sets the fill's clip width to the value and lerps the peg between the two points,
			// keeping the peg's own depth.
			_percent = value;
			fill.clipTopRight = new Vector2(value, 1f);
			Vector3 pos = Vector3.Lerp(point0.position, point1.position, value);
			pos.z = peg.position.z;
			peg.position = pos;
		}
	}
	void OnSelect (bool instant) {
		isSelected = true;
		Inputs.RegisterControl(InputPhase.ButtonUp, ControllerButton.MOUSE, 0, UnSelectOnMouseUp);
	}
	void UnSelectOnMouseUp () {
		UnSelect(false);
		Inputs.UnRegisterControl(InputPhase.ButtonUp, ControllerButton.MOUSE, 0, UnSelectOnMouseUp);
	}
	public override void UnSelect (bool instant = false) {
		isSelected = false;
		base.SendMessage ("OnUnSelect", instant, SendMessageOptions.DontRequireReceiver);
	}
	void LateUpdate () {
		if (isSelected) {
			// Writing _percent through out and then assigning it to percent applies the visual
			// update.
			ClosestPointOnLine(UI.camera.ScreenToWorldPoint(Input.mousePosition), out _percent);
			percent = _percent;
			Invoke();
		}
	}
	private Vector2 ClosestPointOnLine(Vector2 vPoint, out float percent) 
	{
		Vector2 vStart = point0.position;
		Vector2 vEnd = point1.position;
		
		Vector2 vVector1 = vPoint - vStart;
		Vector2 vVector2 = (vEnd - vStart).normalized;
		
		// The projection of the mouse onto the unit direction is clamped to the segment's length.
		// With point0 at (0,0), point1 at (10,0) and the mouse at (4,3), t is 4 and percent is
		// 0.4.
		float d = Vector2.Distance(vStart, vEnd);
		float t = Mathf.Clamp(Vector2.Dot(vVector2, vVector1), 0, d);
		
		percent = t / d;
		
		Vector2 vVector3 = vVector2 * t;
		
		Vector2 vClosestPoint = vStart + vVector3;
		
		return vClosestPoint;
	}
}
