/*
 * Builds a UI root by hand and checks pages, reactions, page hooks, buttons, input and Transition
 * against it. Fresh makes a hidden root whose UI component takes a Handlers logger as its
 * functions object, adds an orthographic camera, calls UI.Initialize, and returns an inactive
 * items container. Each test fills that container, activates it and runs one frame before looking
 * items up by name. Tests then step Engine.RunFrame, fake touches or mouse state through Input,
 * and check the handler log, tween values and shown state. fpi is static and replaced by every
 * Fresh, so tests must not run side by side.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

// The UI framework of 001_part: pages, reactions, the page-show hook, buttons, Inputs and Transition.
public class UITests
{
    /// <summary>
    /// Buttons and page hooks name these methods by string; each call appends its kind and the
    /// item's name to log, so tests can assert both the calls and their order.
    /// </summary>
    public class Handlers : MonoBehaviour
    {
        public List<string> log = new List<string>();
        public void OnPress(UIItem itm) { log.Add("press " + itm.name); }
        public void OnShowTest(UIItem itm) { log.Add("show " + itm.name); }
        public void OnHideTest(UIItem itm) { log.Add("hide " + itm.name); }
    }

    /// <summary>
    /// Tweens v from 0 to 1 over half a second. SetAutoKill(false) keeps the tween alive after it
    /// finishes, and the page test expects v back at 0 after Hide.
    /// </summary>
    public class Fade : UIReaction
    {
        public float v;
        protected override void OnCalled(bool instant, bool onlyFetchTweens = false)
        {
            v = 0f;
            tween = DOTween.To(() => v, x => v = x, 1f, 0.5f).SetAutoKill(false);
        }
    }

    /// <summary>
    /// While this object exists, each Update suspends input for that frame.
    /// </summary>
    public class Suspender : MonoBehaviour
    {
        void Update() { Inputs.SuspendThisFrame(); }
    }

    static Handlers fpi;

    // A UI root with its camera and handler object, and a container that the test fills before waking it.
    static GameObject Fresh()
    {
        Engine.Reset();
        new GameObject("PuppetMaster").AddComponent<PuppetMaster>();
        PuppetMaster.gameState = GameState.Play;
        fpi = new GameObject("FPI").AddComponent<Handlers>();
        GameObject root = new GameObject("UIRoot");
        // The root stays inactive until its UI component and camera are in place.
        root.SetActive(false);
        root.AddComponent<UI>().functions = fpi;
        GameObject cam = new GameObject("camera");
        cam.transform.parent = root.transform;
        cam.transform.position = new Vector3(0, 0, -10);
        Camera c = cam.AddComponent<Camera>();
        c.orthographic = true;
        // Orthographic size is half the view height in world units, so the view spans 720 units
        // top to bottom.
        c.orthographicSize = 360;
        root.SetActive(true);
        UI.Initialize();
        GameObject items = new GameObject("items");
        // Kept inactive so the children a test adds all wake together when it is activated.
        items.SetActive(false);
        items.transform.parent = root.transform;
        return items;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.RunFrame();
    }

    [Fact]
    public void AShownPageRunsItsReactionAndItsHandlerAndHidingHidesIt()
    {
        GameObject items = Fresh();
        GameObject go = Child(items, "sc_test");
        go.AddComponent<UIPage>();
        Fade fade = go.AddComponent<Fade>();
        fade.trigger = ReactionTrigger.ShowHide;
        UIPageFunction hook = go.AddComponent<UIPageFunction>();
        hook.showFunction = "OnShowTest";
        hook.hideFunction = "OnHideTest";
        items.SetActive(true);
        // This frame lets the new page register before UI.GetPage looks it up.
        Frames(1);

        UIPage page = UI.GetPage("sc_test");
        Assert.False(page.gameObject.activeSelf);
        page.Show();
        Assert.True(page.isShown && page.gameObject.activeSelf);
        // Forty frames are expected to outlast the half-second fade.
        Frames(40);
        Assert.Equal(1f, fade.v, 3);
        page.Hide();
        Frames(40);
        Assert.False(page.gameObject.activeSelf);
        Assert.Equal(0f, fade.v, 3);
        Assert.Equal(new[] { "show sc_test", "hide sc_test" }, fpi.log);
    }

    [Fact]
    public void ATouchOnAButtonCallsItsFunctionAndAMissCallsNothing()
    {
        GameObject items = Fresh();
        GameObject bt = Child(items, "bt_play");
        bt.layer = LayerMask.NameToLayer("UI");
        bt.transform.position = new Vector3(100, 50, 0);
        bt.AddComponent<BoxCollider2D>().size = new Vector2(80, 40);
        bt.AddComponent<UIButton>().function = "OnPress";
        items.SetActive(true);
        Frames(1);

        // (-200,-200) lies outside the 80 by 40 collider centred at (100,50), so neither the Began
        // nor the Ended touch there may call anything.
        Vector3 miss = UI.camera.WorldToScreenPoint(new Vector3(-200, -200, 0));
        Input.SetTouch(0, miss, TouchPhase.Began);
        Frames(1);
        Input.SetTouch(0, miss, TouchPhase.Ended);
        Frames(1);
        Assert.Empty(fpi.log);
        Vector3 at = UI.camera.WorldToScreenPoint(bt.transform.position);
        Input.SetTouch(0, at, TouchPhase.Began);
        Frames(1);
        // The function fires on Began alone, with no Ended touch.
        Assert.Equal(new[] { "press bt_play" }, fpi.log);
    }

    [Fact]
    public void ButtonDownFiresOncePerPressAndSuspendThisFrameSwallowsIt()
    {
        Fresh();
        int downs = 0;
        Inputs.RegisterControl(InputPhase.buttonDown, ControllerButton.Mouse0, 1, () => downs++);
        Input.SetMouse(Vector3.zero, true);
        // Held for ten frames and then released, the button counts one down, so buttonDown fires
        // only on the press edge.
        Frames(10);
        Input.SetMouse(Vector3.zero, false);
        Frames(1);
        Assert.Equal(1, downs);
        GameObject s = new GameObject("s");
        s.AddComponent<Suspender>();
        Input.SetMouse(Vector3.zero, true);
        // Suspender swallows this press. Once it is destroyed, a release and a fresh press count
        // the second down.
        Frames(1);
        Assert.Equal(1, downs);
        Object.Destroy(s);
        Input.SetMouse(Vector3.zero, false);
        Frames(1);
        Input.SetMouse(Vector3.zero, true);
        Frames(1);
        Assert.Equal(2, downs);
    }

    [Fact]
    public void TransitToRunsTheActionWhileCoveredThenUncovers()
    {
        GameObject items = Fresh();
        Child(items, "Transition").AddComponent<Transition>();
        items.SetActive(true);
        Frames(1);
        Transition t = UI.Get<Transition>("Transition");
        bool coveredWhileRunning = false;
        // The action records whether the cover is shown while it runs. Two frames later the action
        // has run covered and the cover is gone.
        t.TransitTo(() => coveredWhileRunning = t.isShown);
        Frames(2);
        Assert.True(coveredWhileRunning);
        Assert.False(t.isShown);
    }
}
