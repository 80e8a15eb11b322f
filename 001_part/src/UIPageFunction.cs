using System.Reflection;
using UnityEngine;

/// <summary>
/// Calls a public method of UI.FPI, named in the inspector, when its page is shown (showFunction)
/// and when it is hidden (hideFunction), with the page's item as the argument, like UIButton's
/// function. A name that is empty or not found calls nothing.
/// </summary>
public class UIPageFunction : MonoBehaviour
{
    public string showFunction;
    public string hideFunction;

    UnityEngine.Object fpi;
    MethodInfo showF;
    MethodInfo hideF;
    UIItem myItem;

    void Awake()
    {
        fpi = UI.FPI;
        if (!string.IsNullOrEmpty(showFunction)) showF = fpi.GetType().GetMethod(showFunction);
        if (!string.IsNullOrEmpty(hideFunction)) hideF = fpi.GetType().GetMethod(hideFunction);
        myItem = GetComponent<UIItem>();
    }

    void OnShow(bool instant)
    {
        if (showF != null) showF.Invoke(fpi, new object[] { myItem });
    }

    void OnHide(bool instant)
    {
        if (hideF != null) hideF.Invoke(fpi, new object[] { myItem });
    }
}
