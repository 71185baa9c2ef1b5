/*
 * Delegate signatures for menu events. The menu-level ones receive the UIMenu that raises them,
 * plus the item, index or check state involved. The last two are item-level and receive only the
 * item itself.
 */
namespace NativeUI
{
    public delegate void ItemSelectEvent(UIMenu sender, UIMenuItem selectedItem, int index);
    public delegate void ItemActivatedEvent(UIMenu sender, UIMenuItem selectedItem);
    public delegate void IndexChangedEvent(UIMenu sender, int newIndex);
    public delegate void CheckboxChangeEvent(UIMenu sender, UIMenuCheckboxItem checkboxItem, bool Checked);
    public delegate void ListChangedEvent(UIMenu sender, UIMenuListItem listItem, int newIndex);
    public delegate void MenuChangeEvent(UIMenu oldMenu, UIMenu newMenu, bool forward);
    public delegate void MenuCloseEvent(UIMenu sender);

    public delegate void ItemCheckboxEvent(UIMenuCheckboxItem sender, bool Checked);
    public delegate void ItemListEvent(UIMenuListItem sender, int newIndex);
}
