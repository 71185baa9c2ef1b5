/*
 * Stand-in for the NativeUI menu library: menu items. A plain item has a text, two badges and an
 * Activated event; a checkbox item also has a check state. Written from the program's calls.
 */
namespace NativeUI
{
    public class UIMenuItem
    {
        public enum BadgeStyle { None, Heart, Ammo, Alert, Tick }

        BadgeStyle leftBadge;
        BadgeStyle rightBadge;

        public UIMenuItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        /// <summary>Raised when the item is selected in its menu.</summary>
        public event ItemActivatedEvent Activated;

        public void SetLeftBadge(BadgeStyle badge) { leftBadge = badge; }
        public void SetRightBadge(BadgeStyle badge) { rightBadge = badge; }

        internal void RaiseActivated(UIMenu menu)
        {
            Activated?.Invoke(menu, this);
        }

        /// <summary>The line drawn for this item, without the selection mark.</summary>
        internal virtual string Label => Text;
    }

    public class UIMenuCheckboxItem : UIMenuItem
    {
        public UIMenuCheckboxItem(string text, bool check) : base(text)
        {
            Checked = check;
        }

        public bool Checked { get; set; }

        internal override string Label => (Checked ? "[x] " : "[ ] ") + Text;
    }

    /// <summary>Only named by the program's ListChangedEvent and ItemListEvent delegates.</summary>
    public class UIMenuListItem : UIMenuItem
    {
        public UIMenuListItem(string text) : base(text) { }
    }
}
