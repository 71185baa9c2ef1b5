/*
 * A game-time timer. Start enables it and sets Waiter one Interval past the current game time;
 * callers compare Game.GameTime > Waiter and call Reset for the next Waiter from now.
 */
using GTA;

namespace ScriptBase
{
    public class Timer
    {
        public int Interval { get; set; }
        public bool Enabled { get; set; }
        public int Waiter { get; set; }

        public Timer() : this(0)
        {
        }

        public Timer(int interval)
        {
            Interval = interval;
        }

        public void Start()
        {
            Enabled = true;
            Waiter = Game.GameTime + Interval;
        }

        public void Reset()
        {
            Waiter = Game.GameTime + Interval;
        }
    }
}
