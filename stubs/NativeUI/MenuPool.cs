/*
 * Stand-in for the NativeUI menu library: the pool of menus that a script processes every frame.
 * ProcessMenus lets at most one visible menu of the pool act on a bound key pressed this frame,
 * then draws the pool's visible menus (and any menu that the action opened elsewhere).
 */
using System.Collections.Generic;

namespace NativeUI
{
    public class MenuPool
    {
        readonly List<UIMenu> menus = new List<UIMenu>();

        /// <summary>True while a menu handles a key, so that menus opened by it are noted.</summary>
        internal static bool Acting;
        /// <summary>Menus shown during the current ProcessMenus call's key action.</summary>
        internal static readonly List<UIMenu> OpenedByAction = new List<UIMenu>();

        public void Add(UIMenu menu) => menus.Add(menu);

        /// <summary>The pool's own list: menus added to it belong to the pool.</summary>
        public List<UIMenu> ToList() => menus;

        public bool IsAnyMenuOpen() => menus.Exists(m => m.Visible);

        public void CloseAllMenus()
        {
            foreach (UIMenu menu in menus.ToArray())
                menu.Visible = false;
        }

        public void ProcessMenus()
        {
            OpenedByAction.Clear();

            // Snapshot first: a menu opened by this frame's key press must not act on it again.
            foreach (UIMenu menu in menus.FindAll(m => m.Visible))
            {
                Acting = true;
                try
                {
                    if (menu.HandleKeys())
                        break;
                }
                finally
                {
                    Acting = false;
                }
            }

            List<UIMenu> shown = menus.FindAll(m => m.Visible);
            foreach (UIMenu menu in OpenedByAction)
                if (menu.Visible && !shown.Contains(menu))
                    shown.Add(menu);
            foreach (UIMenu menu in shown)
                menu.Draw();
        }
    }
}
