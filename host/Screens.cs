// What the player sees and where the buttons are: the renderer's part of the start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Screens
{
    // Taps the UI button of that name at its place on the screen, through UIButton's own touch path.
    public static string TapButton(string name)
    {
        UIButton b = UI.GetButton(name);
        if (b == null || !b.gameObject.activeInHierarchy) return "no button " + name + " on the screen";
        Collider2D c = b.GetComponentInChildren<Collider2D>(true);
        Camera cam = b.gameObject.layer == LayerMask.NameToLayer("UI") ? UI.camera : GameObject.Find("gameCamera").GetComponent<Camera>();
        Vector3 at = cam.WorldToScreenPoint(c != null ? c.bounds.center : b.transform.position);
        if (!OnScreen(at)) return "no button " + name + " on the screen";
        Program.Tap(at);
        return "tapped " + name + " at " + Mathf.RoundToInt(at.x) + " " + Mathf.RoundToInt(at.y);
    }

    // The shown pages, and the text of each active text mesh under them (tk2d's, then the dynamic font's); then the
    // buttons OnGUI shows.
    public static string Describe()
    {
        StringBuilder s = new StringBuilder();
        foreach (UIPage page in Shown())
        {
            s.AppendLine("[" + page.name + "]");
            foreach (tk2dTextMesh t in page.GetComponentsInChildren<tk2dTextMesh>())
            {
                // A text that fell back to the dynamic font (LocalizedTextMesh) is drawn by its TextMesh.
                TextMesh dynamic = t.GetComponent<TextMesh>();
                if (!string.IsNullOrEmpty(t.text) && OnScreen(UI.camera.WorldToScreenPoint(t.transform.position)))
                    s.AppendLine("  " + t.name + ": " + t.text + (dynamic != null ? " (font " + dynamic.font.name + ")" : ""));
            }
            // The texts drawn in the dynamic font alone.
            foreach (TextMesh t in page.GetComponentsInChildren<TextMesh>())
                if (!string.IsNullOrEmpty(t.text) && t.GetComponent<tk2dTextMesh>() == null) s.AppendLine("  " + t.name + ": " + t.text);
        }
        foreach (string text in GUI.shown) s.AppendLine("[GUI] " + text);
        return s.ToString();
    }

    // A button or text moved out of the view (parked, as ShowConsumButtonMaybe and ShopItemPartPrice do) is not seen.
    static bool OnScreen(Vector3 at)
    {
        return at.x >= 0f && at.x <= Screen.width && at.y >= 0f && at.y <= Screen.height;
    }

    public static List<string> ShownPages()
    {
        return Shown().Select(p => p.name).ToList();
    }

    static IEnumerable<UIPage> Shown()
    {
        return UnityEngine.Object.FindObjectsOfType<UIPage>().Where(p => p.isShown).OrderBy(p => p.name, StringComparer.Ordinal);
    }
}
