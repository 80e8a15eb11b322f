/*
 * Scrolls a background layer with parallax and recycles its child panels so the visible strip
 * stays filled as the camera moves. Start measures each direct child's horizontal extent, keeps
 * the children already on screen as an x-sorted visible list and parks the rest in a pool far to
 * the left. Each LateUpdate pulls random pooled panels onto whichever end shows a gap, returns end
 * panels that left the screen to the pool, then shifts the layer by a fraction of the camera's
 * motion. A "ResetContainer" event makes the next frame reuse the previous frame's movement
 * instead of measuring a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BGPane : MonoBehaviour
{

    /// <summary>
    /// x is the fraction of the camera's horizontal movement the layer follows; y scales how far
    /// the layer follows the camera's vertical travel from its start height.
    /// </summary>
    public Vector2 parallaxPercent = new Vector2();
    /// <summary>
    /// Per panel, the left (x) and right (y) edges of its renderers as offsets from the panel's own
    /// x; filled once in Start and read for every placement and screen test.
    /// </summary>
    private Dictionary<Transform, Vector2> bounds = new Dictionary<Transform, Vector2>();
    protected List<Transform> panels;
    protected Camera cam;
    public static bool goesRight = true;
    public static float addedDisplaySpeed, speed;
    private float campixelWidth = 1000;
    /// <summary>
    /// Layer-to-camera offset taken after the previous frame's move; comparing it with the current
    /// offset gives how far the camera moved since then.
    /// </summary>
    private Vector2 lP;

    public float initialY;

    /// <summary>
    /// Shared by every pane; -10000 marks it unset, so only the first pane to start records the
    /// camera's y.
    /// </summary>
    private static float initialCamY = -10000;


    /// <summary>
    /// Hidden panels waiting to be reused; they sit far left of the scene until ShowNewPanel places
    /// one.
    /// </summary>
    private List<Transform> bgPool;

    /// <summary>
    /// Child carrying DeleteMeFromMyPane; the first time it leaves the screen it is destroyed
    /// instead of pooled.
    /// </summary>
    private Transform toDelete;

    private bool transiting;

    private bool isSky;

    private Vector2 diff;

    protected virtual void Start()
    {
        // Panes placed above their parent's origin are treated as sky and get the zoom correction
        // in LateUpdate.
        isSky = transform.localPosition.y > 0;
        cam = GameObject.Find("gameCamera").GetComponentInChildren<Camera>();
        initialY = transform.position.y;

        if (initialCamY == -10000)
        {
            initialCamY = cam.transform.position.y;
        }

        panels = new List<Transform>();
        lP = (Vector2)transform.position - (Vector2)cam.transform.position;

        // First pass records bounds for every direct child; GetComponentsInChildren also returns
        // the pane itself and deeper descendants, which the parent check filters out.
        Transform[] gos = GetComponentsInChildren<Transform>();
        if (gos.Length == 0)
        {
            return;
        }

        int i = gos.Length;
        while (i-- > 0)
        {
            if (gos[i].transform.parent == transform)
            {
                panels.Add(gos[i]);

                SetBounds(gos[i]);
            }
        }

        // Orders panels left to right; the float difference is cast to int, so panels less than
        // one unit apart compare as equal.
        panels.Sort(delegate (Transform x, Transform y)
        {
            return (int)(x.transform.position.x - y.transform.position.x);
        });

        DeleteMeFromMyPane delete = GetComponentInChildren<DeleteMeFromMyPane>();
        if (delete)
        {
            toDelete = delete.transform;
        }

        bgPool = new List<Transform>();

        // Second pass rebuilds the visible list from scratch and moves children already off screen
        // into the pool; outsideScreen needs the bounds filled by the first pass.
        panels = new List<Transform>();
        Transform[] ts = GetComponentsInChildren<Transform>();

        i = ts.Length;
        while(i-->0)
        {
            if (ts[i].transform.parent == transform)
            {
                if (!outsideScreen(ts[i]))
                {
                    panels.Add(ts[i]);
                }
                else
                {
                    bgPool.Add(ts[i]);
                    // Parked panels end up at x far below -100000, which getBounds uses to ignore
                    // them.
                    ts[i].transform.Translate(new Vector3(-100000, 0));
                }
            }
        }

         panels.Sort(delegate (Transform x, Transform y)
        {
            return (int)(x.transform.position.x - y.transform.position.x);
        });

        GameMaster.caller.Listen("ResetContainer", onResetContainer);
    }

    private void SetBounds(Transform transform)
    {
        // Starts inverted so the first renderer sets both edges; only Renderers on the panel
        // itself are read, and with none the entry stays (100000, -100000).
        Vector2 b = new Vector2(100000, -100000);
        Renderer[] rs = transform.GetComponents<Renderer>();

        int i = rs.Length;
        while (i-->0)
        {
            b.x = Mathf.Min(b.x, rs[i].bounds.min.x - transform.position.x);
            b.y = Mathf.Max(b.y, rs[i].bounds.max.x - transform.position.x);
        }

        bounds.Add(transform, b);
    }

    private void onResetContainer()
    {
        
        transiting = true;
    }

    void LateUpdate()
    {
        // One counter is shared by all four loops, capping the panels added or removed at about
        // 100 per frame in total.
        int breaker = 0;
        if (cam == null)
        {
            return;
        }

        Vector2 cp = transform.position - cam.transform.position;
        if (panels.Count == 0)
        {
            return;
        }
        
        // Fills gaps at the left end first, then the right, for as long as the pool has panels.
        while (insideScreenLeft(panels[0]) && breaker++ < 100 && bgPool.Count>0)
        {
            ShowNewPanel(false);
        }
        while (insideScreenRight(panels[panels.Count - 1]) && breaker++ < 100 && bgPool.Count > 0)
        {
            ShowNewPanel(true);
        }

        // Removal keeps at least one visible panel, so panels[0] and the last index stay valid on
        // the next frame.
        while(panels.Count>1 && outsideScreen(panels[0]) && breaker++ < 100)
        {
            removePanel(panels[0]);
        }
        while (panels.Count>1 && outsideScreen(panels[panels.Count - 1]) && breaker++ < 100)
        {
            removePanel(panels[panels.Count - 1]);
        }

        if (!transiting)
        {
            // Change in layer-to-camera offset since the last move; example: camera moves +10 in x
            // while the layer stays, so diff.x is -10, and with parallaxPercent.x 0.5 the layer
            // then moves +5, scrolling at half the camera's speed.
            diff = cp - lP;
        }
        else
        {
            transiting = false;
        }

        try
        {
            Vector3 t = new Vector3(diff.x * parallaxPercent.x, 0);
            Vector3 toGo = transform.position - t;

            // Height is absolute rather than incremental: the start height plus parallaxPercent.y
            // times the camera's rise since Cameraman recorded startY.
            toGo.y = initialY + (Cameraman.inst.transform.position.y - Cameraman.inst.startY) * parallaxPercent.y;

            if (isSky)
            {
                // Example: zoomScale 0.8 and parallaxPercent.y 1 lower a sky pane by (1 - 0.8) *
                // 350 = 70.
                toGo.y -= (1 - Cameraman.inst.tk2dCam.zoomScale) * 350 * parallaxPercent.y;
            }

            

            transform.position = toGo;

            lP = (Vector2)transform.position - (Vector2)cam.transform.position;
        }
        catch
        {
            enabled = false;
        }
    }

    private void removePanel(Transform rend)
    {
        panels.Remove(rend);
        // Moves the panel a million units left so it reads as parked to getBounds.
        rend.transform.Translate(new Vector3(-1000000f, 0));
        if (rend == toDelete)
        {
            toDelete = null;
            DestroyImmediate(rend.gameObject);
        }
        else
        {
            bgPool.Add(rend);
        }
    }

    private bool outsideScreen(Transform rend)
    {
        Vector2 v2 = screenPosition(rend);

        // Off screen when the left edge is more than 1200 right of the camera, or the padded right
        // edge is left of -600 - 500 * parallaxPercent.x; example: parallaxPercent.x 0.5 puts that
        // limit at -850.
        return v2.x > (campixelWidth + 200f) || v2.y < (-600 - parallaxPercent.x*500);
    }

    private void addPanelRight()
    {
    }

    private void addPanelLeft()
    {
        ShowNewPanel(false);
    }

    protected virtual Vector3 changeSpeed(Vector3 spdVec)
    {
        return spdVec;
    }

    private Vector2 screenPosition(Transform rend)
    {
        // x is the panel's left edge relative to camera x; y is its right edge plus a 440 margin;
        // example: panel at 1500 with bounds (-500, 500) and camera at 0 gives (1000, 2440).
        Vector2 ret = new Vector2(rend.position.x + bounds[rend].x - cam.transform.position.x, rend.position.x + bounds[rend].y + 440 - cam.transform.position.x);
        return ret;
    }

    protected virtual bool insideScreenLeft(Transform rend)
    {
        Vector2 v2 = screenPosition(rend);

        // A left edge right of -700 leaves uncovered space at the left, so LateUpdate adds a panel
        // there.
        return v2.x > -700;
    }

    protected virtual bool insideScreenRight(Transform rend)
    {
        Vector2 v2 = screenPosition(rend);

        // A padded right edge short of 1400 leaves uncovered space at the right.
        return v2.y < (campixelWidth + 400f);
    }

    protected Vector2 getBounds()
    {
        Vector2 b = new Vector2(1000000000f, -10000000000f);
        int i = panels.Count;
        while (i-- > 0)
        {
            // Skips parked panels so they do not stretch the combined extent.
            if (panels[i].position.x > -100000f)
            {
                b.x = Mathf.Min(b.x, panels[i].position.x + bounds[panels[i]].x);
                b.y = Mathf.Max(b.y, panels[i].position.x + bounds[panels[i]].y);
            }
        }
        return b;
    }
    
    private void placePanel(Transform trans, bool right)
    {
        Vector2 boundsX = getBounds();
        Vector2 panelBounds = bounds[trans];
        Vector3 tP = trans.transform.position;
        
        if (right)
        {
            // Overlaps the new panel 9 units onto the current extent; example: extent ends at 2000
            // and the panel's left offset is -512, so x becomes 2000 + 512 - 9 = 2503 and its left
            // edge sits at 1991.
            tP.x = boundsX.y - panelBounds.x - 9;
        }
        else
        {
            tP.x = boundsX.x- panelBounds.y + 9;
        }

        trans.transform.position = tP;
    }
    
    private void ShowNewPanel(bool right)
    {
        // Picks a pooled panel at random, so the order of repeated backgrounds varies.
        int rnd = (int)(UnityEngine.Random.value * bgPool.Count);

        Transform trans = bgPool[rnd];

        placePanel(trans, right);

        if (right)
        {
            panels.Add(trans);
        }
        else
        {
            panels.Insert(0, trans);
        }

        bgPool.RemoveAt(rnd);
    }
    
    private void OnDestroy()
    {
        // Pairs with the Listen in Start so the event stops calling into a destroyed pane.
        GameMaster.caller.CancelListen("ResetContainer", onResetContainer);
    }
}
