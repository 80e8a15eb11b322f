/*
 * Puts Vectrosity's vector canvas into world space under this object. It then draws sixty empty
 * point lines and one line of ten random dots, all using the fullGraph texture at width 71.
 */
using UnityEngine;
using Vectrosity;

public class StarMaster : MonoBehaviour {

	Canvas can;

	public Texture fullGraph;

	void Awake()
	{
		can = VectorLine.canvas;

		GameObject GUI = VectorLine.SetupVectorCanvas();

		Canvas gameGUI = GUI.GetComponent<Canvas>();

		can.renderMode = RenderMode.WorldSpace;
		can.gameObject.layer = 0;
		can.sortingOrder = 0;

		SetParent(transform);
		int i = 60;
		while (i-- > 0)
		{
			VectorLine line = new VectorLine("Dots", new System.Collections.Generic.List<Vector2>(), fullGraph, 71, LineType.Points);
			line.Draw();
		}

		MakeDots();
	}

	public void SetParent(Transform parent)
	{
		can.transform.SetParent(parent, true);
		can.transform.localPosition = new Vector2(0, 0);
	}

	public void MakeDots()
	{
		VectorLine line = new VectorLine("Dots", new System.Collections.Generic.List<Vector2>(), fullGraph, 71, LineType.Points);
		line.Draw();

		line.points2 = new System.Collections.Generic.List<Vector2>();

		line.drawEnd = 60;

		int i = 10;
		while (i-- > 0)
		{
			MakeADot(line.points2);
		}
		line.Draw();
	}

	void MakeADot(System.Collections.Generic.List<Vector2> lst)
	{
		// Integer Random.Range excludes its maximum, so coordinates run from -100 to 99; the
		// Vector3 converts to Vector2, dropping z.
		lst.Add(new Vector3(Random.Range(-100, 100), Random.Range(-100, 100)));
	}
}
