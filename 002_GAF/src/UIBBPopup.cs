using UnityEngine;
using I2.Loc;

/// <summary>
/// The unlock popup of the debrief: a page whose texts are set by I2 terms (children "title",
/// "cardTitle" and "description", each with a Localize) and whose icon (child "icon") is a sprite.
/// </summary>
public class UIBBPopup : UIPage
{
    Localize title;
    Localize cardTitle;
    Localize description;
    tk2dSprite icon;

    protected override void Awake2()
    {
        title = transform.FindChild("title").GetComponent<Localize>();
        cardTitle = transform.FindChild("cardTitle").GetComponent<Localize>();
        description = transform.FindChild("description").GetComponent<Localize>();
        icon = transform.FindChild("icon").GetComponent<tk2dSprite>();
        base.Awake2();
    }

    public void Show(string titleTerm, string cardTitleTerm, string descTerm, string iconSprite)
    {
        title.SetTerm(titleTerm);
        cardTitle.SetTerm(cardTitleTerm);
        description.SetTerm(descTerm);
        icon.SetSprite(iconSprite);
        Show();
    }
}
