/*
 * Keeps the object to describe and opens a tooltip window whose name is picked from that object's
 * runtime type, remembering the window so Hide can destroy it. Show stores the object and calls
 * Open, and Open hides the current window before requesting a new one.
 */
using System;

/// <summary>
/// ToolTip GD
/// </summary>
public class GDToolTip : GDBase
{
    public const int NoSale = 1;
    public const int NoAction = 2;
    private object tipObject;
    private UnityEngine.GameObject guiToolTip;

    public GDToolTip()
    {
    }

    public override void Initialize()
    {
        // Forgets both references without destroying any open window.
        tipObject = null;
        guiToolTip = null;
    }

    /// <summary>
    /// 显示ToolTip
    /// </summary>
    /// <param name="tip"></param>
    public void Show(object tip)
    {
        tipObject = tip;
        Open();
    }

    public object GetTipObject()
    {
        return tipObject;
    }

    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
        if (tipObject == null)
        {
            return;
        }
        Hide();
        string guiName = "GUIToolTip_";
        // ToString gives the full type name, so the nested type Train inside HeroInfo appears as
        // "HeroInfo+Train". Item_Equip leaves with no window open, since Hide has already run. An
        // unlisted type opens the bare "GUIToolTip_" name.
        switch (tipObject.GetType().ToString())
        {
            case "Item_Soul":
                guiName += "ItemSoul";
                break;
            case "Item_Equip":
                return;
            case "Item_Hero":
                guiName += "ItemHero";
                break;
            case "Item_Normal":
                guiName += "ItemNormal";
                break;
            case "Item_Box":
                guiName += "ItemBox";
                break;
            case "Item_Res":
                guiName += "ItemRes";
                break;
            case "HeroInfo":
                guiName += "Hero";
                break;
            case "HeroInfo+Train":
                guiName += "Train";
                break;
            case "ArmInfo":
                guiName += "Arm";
                break;
            case "LeagueShopUnit":
                guiName += "LeagueShopUnit";
                break;
        }
        GUISystem.Open(guiName, delegate(UnityEngine.GameObject objUI)
        {
            // Set only when GUISystem hands back the created window.
            this.guiToolTip = objUI;
        });
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        if (guiToolTip != null)
        {
            UnityEngine.Object.Destroy(guiToolTip);
        }
        guiToolTip = null;
    }
}
