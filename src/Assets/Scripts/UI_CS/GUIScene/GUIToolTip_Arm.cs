// The tip GDToolTip opens for an ArmInfo (GUIArmyProduce): a BaseInfo, shown as the hero's.
public class GUIToolTip_Arm : GUIToolTip_Hero
{
}
