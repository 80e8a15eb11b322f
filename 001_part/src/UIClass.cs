using UnityEngine;

public class UIClass : MonoBehaviour
{
    //The model is instantiated on Awake and placed under the shared "Classes" transform; all events received here are forwarded to it.
    public UIClassModel model;
    private static Transform _classParent;
    /// <summary>
    /// Created once on demand under the UI instance so every instantiated model shares one parent.
    /// </summary>
    public static Transform classParent
    {
        get
        {
            if (_classParent == null)
            {
                _classParent = new GameObject().transform;
                _classParent.name = "Classes";
                _classParent.parent = UI.instance.transform;
            }
            return _classParent;
        }
    }


    /// <summary>
    /// Without a model every forwarded message below would fail, so only a warning is logged and
    /// nothing is instantiated.
    /// </summary>
    void Awake()
    {
        if (model == null)
            Debug.LogWarning(name + " has no model");
        else
            GetModel();
    }

    void OnDestroy()
    {
        if (model != null)
            Destroy(model.gameObject);
    }

    //Creates the model instance.
    void GetModel()
    {
        //Instantiated copy of the model
        var thyChild = Instantiate(model.gameObject);
        // Reparenting keeps the copy out of the button's own hierarchy, so its components are not
        // found by the button's child searches.
        thyChild.transform.parent = classParent;
        //Store its control component
        model = thyChild.GetComponent<UIClassModel>();

        //Set its target to your control
        model.target = gameObject;
    }

    //Invoked when the button becomes highlighted.
    void OnHighlight(bool instant)
    {
        // DontRequireReceiver lets a model handle only the events it cares about without errors
        // for the rest.
        model.SendMessage("OnHighlight", instant, SendMessageOptions.DontRequireReceiver);
    }

    //Invoked when the button is no longer highlighted.
    void OnUnHighlight(bool instant)
    {
        model.SendMessage("OnUnHighlight", instant, SendMessageOptions.DontRequireReceiver);
    }

    //Invoked when you select the button.
    void OnSelect(bool instant)
    {
        model.SendMessage("OnSelect", instant, SendMessageOptions.DontRequireReceiver);
    }

    //Invoked when you unselect a button.
    void OnUnSelect(bool instant)
    {
        model.SendMessage("OnUnSelect", instant, SendMessageOptions.DontRequireReceiver);
    }

    //Invoked when the button is enabled
    void OnShow(bool instant)
    {
        model.SendMessage("OnShow", instant, SendMessageOptions.DontRequireReceiver);
    }

    //Invoked when the button is disabled
    void OnHide(bool instant)
    {
        model.SendMessage("OnHide", instant, SendMessageOptions.DontRequireReceiver);
    }

    //Invoked when a button is pressed(Keyboard\controller).
    void OnButton(ButtonInfo info)
    {
        model.SendMessage("OnButton", info, SendMessageOptions.DontRequireReceiver);
    }

    //Invoked when an axes is moved(Keyboard\controller).
    void OnAxis(AxisInfo info)
    {
        model.SendMessage("OnAxis", info, SendMessageOptions.DontRequireReceiver);
    }
}

//Where we store the instantiated control.
public class UIClassModel : MonoBehaviour
{
    //Get the class
    public GameObject target
    {
        set
        {
            // Each kind of component on the model is told which object it acts for; the order
            // between kinds is not relied on.
            var reactions = GetComponents<UIReaction>();
            var i = reactions.Length;
            while (i-->0)
            {
                reactions[i].SetMyItem(value);
            }
            var controls = GetComponents<UIControl>();
            i = controls.Length;
            while (i-- > 0)
            {
                controls[i].SetMyItem(value);
            }
            var controlsReactions = GetComponents<UIControlReaction>();
            i = controlsReactions.Length;
            while (i-- > 0)
            {
                controlsReactions[i].SetMyItem(value);
            }
        }
    }
}
