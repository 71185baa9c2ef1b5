/*
 * Stand-in for the NativeUI menu library: a menu with a title, a subtitle and a list of items, one
 * of them selected. It is shown while Visible; its pool handles the keys set with SetKey and draws
 * it as lines of text through GTA.UIText. Selecting an item may open the menu bound to that item,
 * and going back shows the menu this one was opened from.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GTA;

namespace NativeUI
{
    public class UIMenu
    {
        public enum MenuControls { Up, Down, Select, Back }

        static readonly MenuControls[] ControlOrder = { MenuControls.Up, MenuControls.Down, MenuControls.Select, MenuControls.Back };
        const int LineHeight = 25;

        readonly string title;
        readonly string subtitle;
        readonly Point offset;
        readonly Dictionary<MenuControls, Keys> keys = new Dictionary<MenuControls, Keys>();
        readonly Dictionary<UIMenuItem, UIMenu> boundMenus = new Dictionary<UIMenuItem, UIMenu>();
        UIMenu parent;
        bool visible;
        int index;
        /// <summary>Game time of the frame in which this menu was last shown.</summary>
        int? openedAt;
        /// <summary>Game time at which this menu was last drawn.</summary>
        int? drawnAt;

        public UIMenu(string title, string subtitle) : this(title, subtitle, Point.Empty) { }

        public UIMenu(string title, string subtitle, Point offset)
        {
            this.title = title;
            this.subtitle = subtitle;
            this.offset = offset;
        }

        public List<UIMenuItem> MenuItems { get; } = new List<UIMenuItem>();

        public event ItemSelectEvent OnItemSelect;
        public event IndexChangedEvent OnIndexChange;
        public event CheckboxChangeEvent OnCheckboxChange;

        public bool Visible
        {
            get { return visible; }
            set
            {
                // A menu shown during a frame (by a key action or by a script's tick) acts on
                // no key in that frame.
                if (value && !visible && Host.InFrame)
                    openedAt = Game.GameTime;
                if (value && !visible && MenuPool.Acting)
                    MenuPool.OpenedByAction.Add(this);
                visible = value;
            }
        }

        public void AddItem(UIMenuItem item) => MenuItems.Add(item);

        public void SetKey(MenuControls control, Keys key) => keys[control] = key;

        /// <summary>Selecting the item will hide this menu and show the given one.</summary>
        public void BindMenuToItem(UIMenu menu, UIMenuItem item) => boundMenus[item] = menu;

        public void RefreshIndex() => index = 0;

        /// <summary>Hides this menu and shows the one it was opened from, if any.</summary>
        public void GoBack()
        {
            Visible = false;
            if (parent != null)
                parent.Visible = true;
        }

        /// <summary>Acts on the first bound key pressed this frame; true when it did.</summary>
        internal bool HandleKeys()
        {
            if (openedAt == Game.GameTime)
                return false;

            foreach (MenuControls control in ControlOrder)
            {
                Keys key;
                if (keys.TryGetValue(control, out key) && Game.IsKeyPressed(key))
                {
                    Act(control);
                    return true;
                }
            }
            return false;
        }

        void Act(MenuControls control)
        {
            if (control == MenuControls.Back)
            {
                GoBack();
                return;
            }
            if (MenuItems.Count == 0)
                return;
            if (index >= MenuItems.Count)
                index = 0;

            if (control == MenuControls.Select)
            {
                Select(MenuItems[index], index);
                return;
            }

            int step = control == MenuControls.Up ? -1 : 1;
            index = (index + step + MenuItems.Count) % MenuItems.Count;
            OnIndexChange?.Invoke(this, index);
        }

        void Select(UIMenuItem item, int itemIndex)
        {
            UIMenuCheckboxItem checkbox = item as UIMenuCheckboxItem;
            if (checkbox != null)
            {
                checkbox.Checked = !checkbox.Checked;
                OnCheckboxChange?.Invoke(this, checkbox, checkbox.Checked);
            }
            else
            {
                item.RaiseActivated(this);
                OnItemSelect?.Invoke(this, item, itemIndex);
            }

            UIMenu bound;
            if (boundMenus.TryGetValue(item, out bound))
            {
                Visible = false;
                bound.parent = this;
                bound.Visible = true;
            }
        }

        /// <summary>Draws the title, the subtitle if any, then one line per item, once a frame.</summary>
        internal void Draw()
        {
            if (drawnAt == Game.GameTime)
                return;
            drawnAt = Game.GameTime;

            List<string> lines = new List<string> { title };
            if (!string.IsNullOrEmpty(subtitle))
                lines.Add(subtitle);
            for (int i = 0; i < MenuItems.Count; i++)
                lines.Add((i == index ? "> " : "") + MenuItems[i].Label);

            for (int i = 0; i < lines.Count; i++)
            {
                Point position = new Point(offset.X, offset.Y + i * LineHeight);
                float scale = i == 0 ? 0.7f : 0.4f;
                GTA.Font font = i == 0 ? GTA.Font.HouseScript : GTA.Font.ChaletLondon;
                new UIText(lines[i], position, scale, Color.White, font, false).Draw();
            }
        }
    }
}
