// The tip GDToolTip opens for an Item_Box.
public class GUIToolTip_ItemBox : GUIToolTip_Item
{
}
