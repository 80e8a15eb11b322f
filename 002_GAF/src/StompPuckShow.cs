using UnityEngine;
using DG.Tweening;

/// <summary>
/// A stomp puck won from a boost (MainCharEffects/stompPuckShow): it pops up from where it was
/// placed, then flies back into the main character, which gets giveStomp stomp points when it
/// arrives.
/// </summary>
public class StompPuckShow : MonoBehaviour
{
    public float giveStomp;

    Puppet pup;
    float speed;

    void Awake()
    {
        pup = GetComponent<Puppet>();
    }

    /// <summary>
    /// The spawner places the puck after this runs, so the pop is relative to where it ends up.
    /// </summary>
    void OnInstantiate()
    {
        speed = 0;
        pup.Tween("pop", transform.DOMoveY(150, 0.25f).SetRelative().SetEase(Ease.OutQuad).OnComplete(() =>
        {
            pup.SetUpdate(GoToChar, "mainUpdate");
        }));
    }

    /// <summary>
    /// Gains 2.5 units of speed a frame, never overshooting the character.
    /// </summary>
    void GoToChar()
    {
        Vector3 dif = MainChar.instance.transform.position - transform.position;
        dif.z = 0;
        speed += 2.5f;
        if (dif.magnitude <= speed)
        {
            MainChar.instance.sompHudFeedback(giveStomp);
            pup.Pool();
            return;
        }
        transform.position += dif.normalized * speed;
    }
}
