using UnityEngine;

// A resource item's tip: used by the number (GUINumSelect.SetUse, which reads Item_Res).
public class GUIToolTip_ItemRes : GUIToolTip_Item
{
    protected override void Use(object arg)
    {
        GUISystem.Open("GUINumSelect", delegate(GameObject objUI)
        {
            objUI.GetComponent<GUINumSelect>().SetUse(_Item);
        });
        GameData.Tooltip.Hide();
    }
}
