/*
 * Balloon whose parent at Awake is its wielder enemy. While the wielder lives, it sits at the
 * wielder's position plus its starting offset each frame. Once the wielder is dead, it takes the
 * wielder's vX and coasts through the base movement, with vX shrinking by 10% per frame. On
 * pooling, and on disable while the wielder lives, it goes back under the wielder.
 */
using UnityEngine;

public class EnemyBalloon : BasicEnemy
{
    BasicEnemy wielder;
    Vector3 startingPos;

    protected override void Awake()
    {
        wielder = transform.parent.GetComponent<BasicEnemy>();
        startingPos = transform.localPosition;
        base.Awake();
        pup.SetUpdate(update,"mainUpdate",priority:-1000);
    }

    public override void update()
    {
        if (wielder.isDead)
        {
            vX = wielder.vX;
            transform.parent = wielder.transform.parent;
            transform.position = transform.position + new Vector3(-vX, 0, 0); //so it matches
            pup.SetUpdate(updateWielderDead, "mainUpdate",priority:-1000);
            base.update();
        } else
        {
            transform.position = wielder.transform.position + startingPos;
        }
    }

    void updateWielderDead()
    {
        vX *= 0.9f;
        base.update();
    }

    void OnEnable()
    {
        if (!wielder.isDead)
        {
            transform.parent = wielder.transform.parent;
            transform.position = startingPos;
        }
    }

    void OnPool()
    {
        transform.parent = wielder.transform;
    }

    void OnDisable()
    {
        if (!wielder.isDead)
        {
            transform.parent = wielder.transform; //Transform might stop enumerating itself since its pool becomes deactive!
        }
    }


}
