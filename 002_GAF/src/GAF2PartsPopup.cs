using UnityEngine;

/// <summary>
/// A popup page made of two parts, one of them the card (myCard) that holds the offer.
/// </summary>
public class GAF2PartsPopup : MonoBehaviour
{
    public GameObject myCard;
}
