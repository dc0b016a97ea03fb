// The tip GDToolTip opens for an Item_Hero.
public class GUIToolTip_ItemHero : GUIToolTip_Item
{
}
