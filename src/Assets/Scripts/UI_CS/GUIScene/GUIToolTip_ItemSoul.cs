// The tip GDToolTip opens for an Item_Soul.
public class GUIToolTip_ItemSoul : GUIToolTip_Item
{
}
