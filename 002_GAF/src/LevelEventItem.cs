/*
 * Base for level pickups. Once its x falls below 200 it calls Touched a single time, which saves
 * its id as caught. Below -500 it rearms and returns to the pool.
 */
using UnityEngine;

public class LevelEventItem : Base
{
    bool hasBeenTouched;
    public float strength;
    public int id;

    private void Update()
    {
        if (x < 200)
        {
            if (hasBeenTouched == false)
            {
                hasBeenTouched = true;
                Touched();
            }
        }

        if (x < -500)
        {
            hasBeenTouched = false;
            pup.Pool();
        }
    }
    protected virtual void Touched()
    {
        SaveObject.Get<Progress>().listOfCaughtSpecials.Add(id);
    }
}
