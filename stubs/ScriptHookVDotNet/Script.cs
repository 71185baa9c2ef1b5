/*
 * Stand-in for the script host's API (GTA namespace): the Script base class that the host
 * constructs, ticks and disposes, and the host-side record of keys and drawn texts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script : IDisposable
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        public static void Wait(int ms)
        {
            if (ms > 0) Host.AdvanceTime(ms);
        }

        /// <summary>Raised by the host once a frame.</summary>
        internal void RaiseTick() { Tick?.Invoke(this, EventArgs.Empty); }
        internal void RaiseKeyDown(Keys key) { KeyDown?.Invoke(this, new KeyEventArgs(key)); }
        internal void RaiseKeyUp(Keys key) { KeyUp?.Invoke(this, new KeyEventArgs(key)); }

        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool A_0) { }
    }

    /// <summary>
    /// The host's side of the stand-in: game time, the keys pressed this frame, the texts drawn
    /// in the last frame and the output lines.
    /// </summary>
    public static class Host
    {
        public const int FrameMs = 33;
        public static int GameTime;
        /// <summary>True while the host runs a frame's ticks.</summary>
        public static bool InFrame;
        public static readonly HashSet<Keys> PressedKeys = new HashSet<Keys>();
        public static List<string> Drawn = new List<string>();
        public static List<string> LastFrameDrawn = new List<string>();
        public static Action<string> Writer = Console.WriteLine;

        public static void Line(string tag, string text) { Writer($"[{tag}] {text}"); }
        public static void AdvanceTime(int ms) { GameTime += ms; WorldModel.Update(); }
    }
}
