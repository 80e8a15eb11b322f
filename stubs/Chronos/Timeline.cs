// Stand-in for Chronos (time control): Timeline, the component through which an object reads its time. Its
// timeScale is its own scale times the global clock's, so slow motion and a stopped clock reach what reads it.
using UnityEngine;

namespace Chronos
{
    public class Timeline : MonoBehaviour
    {
        private float localScale = 1f;

        // Reads the effective scale (own × clock); setting it sets this timeline's own scale.
        public float timeScale
        {
            get { return localScale * GlobalClock.theClock.timeScale; }
            set { localScale = value; }
        }

        // This frame's time for this object: Time.deltaTime scaled by timeScale.
        public float deltaTime
        {
            get { return Time.deltaTime * timeScale; }
        }

        // Ends a transition of this timeline's own scale. Here the own scale changes at once when it is set, so
        // there is never one left to finish.
        public void FinishTimeScale()
        {
        }
    }
}
