// Stand-in for Vectrosity (Vectrosity.VectorLine, LineType): a line keeps its points, texture, width, colour and
// draw range on its own object under the shared vector canvas; nothing is drawn, so Draw does nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete,
        Points
    }

    public class VectorLine
    {
        static Canvas vectorCanvas;

        /// <summary>
        /// The shared canvas the lines sit under; made on first use (again after it was destroyed).
        /// </summary>
        public static Canvas canvas
        {
            get
            {
                SetupVectorCanvas();
                return vectorCanvas;
            }
        }

        /// <summary>
        /// Makes the shared canvas if there is none and returns its object.
        /// </summary>
        public static GameObject SetupVectorCanvas()
        {
            if (vectorCanvas == null)
            {
                GameObject go = new GameObject("VectorCanvas", typeof(RectTransform));
                vectorCanvas = go.AddComponent<Canvas>();
            }
            return vectorCanvas.gameObject;
        }

        readonly GameObject vectorObject;

        public string name;
        public List<Vector2> points2;
        public Texture texture;
        public float lineWidth;
        public LineType lineType;
        public Color color = Color.white;
        public int drawEnd;

        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType)
        {
            this.name = name;
            points2 = points;
            this.texture = texture;
            lineWidth = width;
            this.lineType = lineType;
            drawEnd = Mathf.Max(0, points.Count - 1);
            vectorObject = new GameObject(name, typeof(RectTransform));
            vectorObject.transform.SetParent(canvas.transform, false);
        }

        public RectTransform rectTransform
        {
            get { return vectorObject.GetComponent<RectTransform>(); }
        }

        /// <summary>
        /// No renderer: drawing leaves the kept state as it is.
        /// </summary>
        public void Draw()
        {
        }
    }
}
