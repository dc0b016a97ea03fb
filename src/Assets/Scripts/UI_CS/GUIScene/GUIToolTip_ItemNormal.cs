// The tip GDToolTip opens for an Item_Normal.
public class GUIToolTip_ItemNormal : GUIToolTip_Item
{
}
