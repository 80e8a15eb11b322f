using UnityEngine;

/// <summary>
/// The shadow of a shop card. The card moves it out of the flipping part of its hierarchy and sets
/// toFollow; the shadow then keeps its horizontal offset from the card and stays on the ground while
/// the card lifts to flip.
/// </summary>
public class CardShadow : MonoBehaviour
{
    public Transform toFollow;

    Transform followed;
    float offsetX;

    void LateUpdate()
    {
        if (toFollow == null)
        {
            return;
        }
        // The offset is taken the first time a card is followed, where the layout placed both.
        if (followed != toFollow)
        {
            followed = toFollow;
            offsetX = transform.position.x - toFollow.position.x;
        }
        Vector3 pos = transform.position;
        pos.x = toFollow.position.x + offsetX;
        transform.position = pos;
    }
}
