// Stand-in for 2D Toolkit (tk2d): tk2dCamera, which sets up the orthographic Camera beside it so that one world unit
// is one pixel of the native resolution at ZoomFactor 1, and tk2dCameraAnchor, which keeps its object at a point of
// that camera's view. The project's copy of tk2dCamera carried a `caller` that raises "updateMatrix" when the
// projection changes (Cameraman.cs:128); it is kept, see tk2dCameraCaller.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The event hook the project added to tk2dCamera. The project's own Caller class lives in the game's code, which
/// this stand-in library cannot see, so the camera carries this string-keyed hook with the calls the project makes on
/// it (Listen, CancelListen) and raises "updateMatrix" through Call.
/// </summary>
public class tk2dCameraCaller
{
    Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();

    public void Listen(string ev, Action callback)
    {
        List<Action> list;
        if (!listeners.TryGetValue(ev, out list))
        {
            list = new List<Action>();
            listeners[ev] = list;
        }
        if (callback != null && !list.Contains(callback))
        {
            list.Add(callback);
        }
    }

    public void CancelListen(string ev, Action callback)
    {
        List<Action> list;
        if (listeners.TryGetValue(ev, out list))
        {
            list.Remove(callback);
        }
    }

    public void Call(string ev)
    {
        List<Action> list;
        if (!listeners.TryGetValue(ev, out list))
        {
            return;
        }
        foreach (Action callback in list.ToArray())
        {
            callback();
        }
    }
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    // The game's design resolution (Cameraman.originalResolution).
    public int nativeResolutionWidth = 1920;
    public int nativeResolutionHeight = 1080;

    [SerializeField]
    private float zoomFactor = 1f;

    [NonSerialized]
    public tk2dCameraCaller caller = new tk2dCameraCaller();

    /// <summary>
    /// Zoom of the view: above 1 zooms in, below 1 shows more of the world. Changing it updates the projection.
    /// </summary>
    public float ZoomFactor
    {
        get { return zoomFactor; }
        set
        {
            value = Mathf.Max(0.01f, value);
            if (value != zoomFactor)
            {
                zoomFactor = value;
                UpdateCameraMatrix();
            }
        }
    }

    /// <summary>
    /// The older name of ZoomFactor.
    /// </summary>
    public float zoomScale
    {
        get { return zoomFactor; }
    }

    /// <summary>
    /// The visible area in world units, relative to the camera's position.
    /// </summary>
    public Rect ScreenExtents
    {
        get
        {
            float halfHeight = nativeResolutionHeight * 0.5f / zoomFactor;
            float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : (float)nativeResolutionWidth / nativeResolutionHeight;
            float halfWidth = halfHeight * aspect;
            return new Rect(-halfWidth, -halfHeight, halfWidth * 2f, halfHeight * 2f);
        }
    }

    void Awake()
    {
        UpdateCameraMatrix();
    }

    // Fits the native height into the view at the current zoom and tells the listeners.
    void UpdateCameraMatrix()
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null)
        {
            cam.orthographic = true;
            cam.orthographicSize = nativeResolutionHeight * 0.5f / zoomFactor;
        }
        caller.Call("updateMatrix");
    }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public enum Anchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }

    // Point of the view the object sits at, and an offset from it in world units.
    public Anchor AnchorPoint = Anchor.UpperLeft;
    public Vector2 AnchorOffsetPixels = Vector2.zero;

    [SerializeField]
    private Camera anchorCamera;

    public Camera AnchorCamera
    {
        get { return anchorCamera; }
        set { anchorCamera = value; }
    }

    void LateUpdate()
    {
        if (anchorCamera == null)
        {
            return;
        }
        float halfHeight = anchorCamera.orthographicSize;
        float halfWidth = Screen.height > 0 ? halfHeight * Screen.width / Screen.height : halfHeight;
        int column = (int)AnchorPoint % 3;
        int row = (int)AnchorPoint / 3;
        Vector3 camPos = anchorCamera.transform.position;
        Vector3 pos = transform.position;
        pos.x = camPos.x + (column - 1) * halfWidth + AnchorOffsetPixels.x;
        pos.y = camPos.y + (1 - row) * halfHeight + AnchorOffsetPixels.y;
        transform.position = pos;
    }
}
