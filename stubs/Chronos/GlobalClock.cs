// Stand-in for Chronos (time control): GlobalClock, a clock whose localTimeScale the game slows or speeds
// (slow motion), with the project's static theClock (its copy of the plug-in was patched to add it).
using UnityEngine;

namespace Chronos
{
    public class GlobalClock : MonoBehaviour
    {
        private static GlobalClock global;

        static GlobalClock()
        {
            // A new world (Engine.Reset) starts without a clock.
            Engine.OnReset += () => global = null;
        }

        // The clock's own scale (1: normal time, 0: stopped).
        public float localTimeScale = 1f;

        // The clock this one runs under; none for the global root.
        public GlobalClock parent;

        // The game's global clock: the first clock in the scene, or a new one made on first use.
        public static GlobalClock theClock
        {
            get
            {
                if (global == null)
                {
                    global = FindObjectOfType<GlobalClock>();
                    if (global == null)
                    {
                        global = new GameObject("Timekeeper").AddComponent<GlobalClock>();
                    }
                }
                return global;
            }
        }

        // The scale in effect: this clock's own scale times its parent's.
        public float timeScale
        {
            get { return parent == null ? localTimeScale : localTimeScale * parent.timeScale; }
        }

        private void Awake()
        {
            if (global == null)
            {
                global = this;
            }
        }
    }
}
