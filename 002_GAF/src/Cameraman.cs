/*
 * Moves the game camera so a followed transform appears at a chosen screen point, clamping height
 * and right-hand travel. Setting toFollow or followX starts a catch-up mode that moves by a
 * growing fraction of the on-screen error. It switches to a locked mode once the error changes
 * direction or the countdown ends. The active step runs through curUpdate whenever the tk2d camera
 * reports a matrix update. A separate LateUpdate step keeps the camera above a floor that eases
 * between a normal and an underground limit and depends on zoom.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Cameraman : Base
{
    /// <summary>
    /// timeToCatchUp is the catch-up length in 60 fps frames; maxX caps the camera's x position.
    /// </summary>
    [NonSerialized]
    public float timeToCatchUp = 48, maxX = 1000000f;

    public static Cameraman inst;
    public float speed = 1;
    public Camera cam;

    public Vector2 originalResolution = new Vector2(1920, 1080);
    private Vector2 currentResolution;
    private Vector2 lastResolution;
    private Vector2 diffRatio;
    /// <summary>
    /// Screen-pixel point where the followed target should appear, scaled from originalResolution
    /// to the current screen.
    /// </summary>
    public Vector2 wantedPositionTransformed;

    /// <summary>
    /// Previous minus current position, so it points opposite to the camera's movement.
    /// </summary>
    public Vector2 velocities;

    [SerializeField]
    private Transform _toFollow;

    /// <summary>
    /// Base floor height; updateLowerLimit moves it each follow step.
    /// </summary>
    float lowerLimit = -280;
    [NonSerialized]
    public float maxY;

    private Vector3 lPos;

    public tk2dCamera tk2dCam;

    private Puppet pup;

    private float curTimeToCatchUp;

    private Vector2 lOffset;


    /// <summary>
    /// Follow step run by OnMatrixUpdated; catch-up and locked modes swap it.
    /// </summary>
    public System.Action curUpdate;

    public float startY;

    private Transform _followX;
    public Transform followX
    {
        get
        {
            return _followX;
        }
        set
        {
            _followX = value;
            if (MainChar.instance.finished2)
            {
                return;
            }
            beginToFollow();
        }
    }

    private static float _supposedXPosition = 0;
    public static float supposedXPosition
    {
        get
        {
            return _supposedXPosition;
        }
        set
        {
            _supposedXPosition = value;
        }
    }

    private Chronos.Timeline tm;

    public Vector2 _wantedPos;
    public Vector2 wantedPosition
    {
        get
        {
            return _wantedPos;
        }
        set
        {
            _wantedPos = value;

            // diffRatio is still zero only before the first check, so the resolution ratio is
            // computed on the first assignment.
            if (diffRatio == new Vector2())
            {
                checkCurrentResolution();
            }

            // Example: a 1280 by 720 screen gives a ratio of about 0.667, so a wanted point of
            // (960, 540) becomes (640, 360).
            wantedPositionTransformed = new Vector2(_wantedPos.x*diffRatio.x,_wantedPos.y*diffRatio.y);
        }
    }

    public Vector2 wantedOffset;

    private float camMinY;

    void Awake()
    {
        tm = time;
        GameMaster.SessionInitialize();
        // Top clamp base sits 1200 below the character's sky height; follow steps add 700 times
        // the zoom factor.
        maxY = MainChar.instance.skyPosY - 1200;
        pup = GetComponentInParent<Puppet>();
        cam = GetComponentInChildren<Camera>();
        inst = this;
        startY = transform.position.y;
        GameHelper.instance.camera = this;

        tk2dCam = GetComponent<tk2dCamera>();

        // Offset of the view's bottom edge, subtracted in calculatedLowerLimit.
        camMinY = tk2dCam.ScreenExtents.min.y + 423.5294f;

        cam.opaqueSortMode = UnityEngine.Rendering.OpaqueSortMode.FrontToBack;
        pup.SetUpdate(DoNotGoLower, "update", UpdatePhase.LateUpdate, -1000000000);
        tk2dCam.caller.Listen("updateMatrix", OnMatrixUpdated);
    }

    private void OnMatrixUpdated()
    {
        if ((object)curUpdate != null)
        {
            curUpdate();
        }
    }

    void DoNotGoLower()
    {
        Vector3 pos = transform.position;
        // At ZoomFactor 1 the floor equals calculatedLowerLimit; at 0.5 it sits 45 lower.
        if (pos.y < (calculatedLowerLimit - 90 + tk2dCam.ZoomFactor * 90))
        {
            pos.y = calculatedLowerLimit - 90 + tk2dCam.ZoomFactor * 90;
        }
        transform.position = pos;
    }

    void Start()
    {
        // Self-assignment runs the setter, which computes the resolution ratio and scaled target
        // before any following starts.
        wantedPosition = wantedPosition;
        if (_toFollow != null)
        {
            beginToFollow();
        }
        _supposedXPosition = transform.position.x;
    }

    public Transform toFollow
    {
        set
        {
            if (value != _toFollow)
            {
                // Once the character has finished, the target can no longer change and following
                // is not restarted.
                if (MainChar.instance.finished2)
                {
                    return;
                }
                _toFollow = value;
                if (toFollow != null)
                {
                    beginToFollow();
                }
                else
                {
                    // Clearing the target replaces the LateUpdate step with nothing.
                    pup.SetUpdate(null, "update", UpdatePhase.Main, 0);
                }
            }
        }
        get
        {
            return _toFollow;
        }
    }

    void Update()
    {
        velocities = lPos - transform.position;
        lPos = transform.position;
    }

    private void beginToFollow()
    {
        // Requires _toFollow to be set; the offset recorded here is what the first catch-up step
        // compares against.
        curTimeToCatchUp = timeToCatchUp;
        curUpdate = updateNotYetLocked;
        pup.SetUpdate(updateNotYetLocked, "update", UpdatePhase.LateUpdate, -1000000000);

        Vector2 tPos = _toFollow.transform.position;

        if (followX != null)
        {
            tPos.x = followX.transform.position.x;
            tPos.y = followX.transform.position.y;
        }

        Vector2 posOnCamera = cam.WorldToScreenPoint(tPos);
        Vector2 diffC = posOnCamera - wantedPositionTransformed;

        lOffset = diffC;
    }

    private void checkCurrentResolution()
    {
        currentResolution = new Vector2(Screen.width, Screen.height);
        if (currentResolution != lastResolution)
        {
            lastResolution = currentResolution;
            // Ratio of the current screen to originalResolution on each axis, used to scale target
            // points and to undo that scaling in positionFromCam.
            diffRatio = new Vector2(currentResolution.x / originalResolution.x, currentResolution.y / originalResolution.y);
            wantedPositionTransformed = new Vector2(_wantedPos.x * diffRatio.x, _wantedPos.y * diffRatio.y);
        }
    }

    public void forceLock()
    {
        curUpdate = update;
        pup.SetUpdate(update, "update", UpdatePhase.LateUpdate, -1000000000);
    }

    private void updateNotYetLocked()
    {
        if (toFollow == null)
        {
            pup.SetUpdate(null, "update", UpdatePhase.Main, 0);
            return;
        }

        Vector3 pos = transform.position;

        Vector2 tPos = _toFollow.transform.position;

        if (followX != null)
        {
            tPos.x = followX.transform.position.x;
            tPos.y = followX.transform.position.y;
        }

        Vector2 posOnCamera = cam.WorldToScreenPoint(tPos);
        Vector2 diffC = posOnCamera - wantedPositionTransformed;

        // Locks as soon as the on-screen error no longer points roughly the same way as last step,
        // e.g. after overshooting the target.
        if (Vector2.Dot(diffC.normalized, lOffset.normalized)<0.2f)
        {
            curUpdate = update;
            pup.SetUpdate(update, "update", UpdatePhase.LateUpdate, -1000000000);
            return;
        }
        
        // Fraction grows from 1/48 on the first step toward 1 as the countdown falls, so the
        // camera starts slow and tightens.
        float percent = (timeToCatchUp - curTimeToCatchUp+1) / timeToCatchUp;

        Vector2 dr = diffC*percent;
        // Only half of the scaled screen-space error is applied per step, and it is added directly
        // to the world position.
        dr.y *= 0.5f;
        dr.x *= 0.5f;

        pos += (Vector3)dr;
        

        // Upper limit rises with zoom; the floor comes from calculatedLowerLimit.
        if (pos.y > maxY + tk2dCam.ZoomFactor * 700)
        {
            pos.y = maxY + tk2dCam.ZoomFactor * 700;
        }
        else if (pos.y < calculatedLowerLimit)
        {
            pos.y = calculatedLowerLimit;
        }

        if (pos.x > maxX)
        {
            pos.x = maxX;
        }

        // The parent's position is added on top of the current world position before assigning.
        pos += transform.parent.position;
        transform.position = pos;

        // Counts down in 60 fps frames scaled by the timeline; below 1 the locked step takes over.
        curTimeToCatchUp -= tm.timeScale * Time.smoothDeltaTime / 0.016666f;
        if (curTimeToCatchUp < 1)
        {
            curUpdate = update;
            pup.SetUpdate(update, "update", UpdatePhase.LateUpdate, -1000000000);
        }

        lOffset = diffC;

        updateLowerLimit();
    }

    public void update()
    {
        // In locked mode the whole half-error is applied each step with no ramp, plus wantedOffset
        // at the end.
        if (toFollow == null)
        {
            pup.SetUpdate(null, "update", UpdatePhase.Main, 0);
            return;
        }

        Vector3 pos = transform.position;

        Vector2 tPos = _toFollow.transform.position;

        if (followX != null)
        {
            tPos.x = followX.transform.position.x;
            tPos.y = followX.transform.position.y;
        }

        Vector2 posOnCamera = cam.WorldToScreenPoint(tPos);
        Vector2 diffC = posOnCamera - wantedPositionTransformed;

        Vector2 dr = diffC;

        dr.y *= 0.5f;
        dr.x *= 0.5f;

        float be = 400f;

        pos += (Vector3)dr;

        if (pos.y > maxY + tk2dCam.ZoomFactor * 700)
        {
            pos.y = maxY + tk2dCam.ZoomFactor * 700;
        }
        else if (pos.y < calculatedLowerLimit)
        {
            pos.y = calculatedLowerLimit;
        }

        if (pos.x > maxX)
        {
            pos.x = maxX;
            // Runs every locked step while x is held at maxX.
            Door.inst.PositionCakeCam();
        }

        pos += transform.parent.position;
        transform.position = pos + (Vector3)wantedOffset;

        updateLowerLimit();
    }

    private void updateLowerLimit()
    {
        if (MainChar.instance.canGoUnder)
        {
            lowerLimit = -1000;
        }
        else
        {
            // Eases 10% per call toward -275: new = 0.9 * old - 27.5; example: from -1000 it
            // becomes -927.5, while canGoUnder drops it to -1000 at once.
            lowerLimit = (lowerLimit * 9 - 275) * 0.1f;
        }
    }

    internal Vector3 positionFromCam(Transform toEval)
    {
        Vector3 pos = cam.WorldToScreenPoint(toEval.position);
        // Converts to originalResolution pixels; needs diffRatio set, which happens when
        // wantedPosition is assigned in Start.
        pos.x /= diffRatio.x;
        pos.y /= diffRatio.y;
        return pos;
    }

    internal void curUpdate2()
    {
        curUpdate();
    }

    internal void StopEverything()
    {
        pup.CancelEverything();
        curUpdate = null;
    }

    public float calculatedLowerLimit
    {
        get
        {
            // At ZoomFactor 1 this is lowerLimit - camMinY; at 0.5 the floor rises by 400.
            return lowerLimit - 400 + 400 / tk2dCam.ZoomFactor-camMinY;
        }
    }
}
