/*
 * Shows the cost and remaining chances for buying stamina and sends the purchase request. Start
 * computes remaining buys as the base allowance plus the VIP bonus minus today's buys. It looks up
 * the price row by the number already bought. It also removes any other popup with the same name,
 * so only this one stays open.
 */
using UnityEngine;

public class GUIBuyStamina : MonoBehaviour {
    #region Editor Vars
    public UILabel m_Cost;
    public UILabel m_CurrentStamina;
    public UILabel m_LeftChance;

    public UIButton m_Buy;
    public UIButton m_Close;    
    #endregion
    
    #region My Vars
    #endregion
    
    #region Class Private Functions
    #endregion
    
    #region Class Public Functions

	// Use this for initialization
	void Start () {
        m_Buy.onClick = Buy;
        m_Close.onClick = Close;

        int curBuyTimes = GameData.UserInfo.getByteNum(GDUserInfo.DAILY_BUYSTAMINA_TIME);
        int baseTimes = DBCManager.getDBC("Conf").findValue("value", "name", "num_buy_energy").intVal();
        DBCItem vipDBC = DBCManager.getDBC("VIP");
        int vipStaminaBuy = vipDBC.getRecord(GameData.UserInfo.getInt(GDUserInfo.IDX_vip)).get("buy_energy").intVal();
        int realLeftTimes = baseTimes + vipStaminaBuy - curBuyTimes;

        // Init Information
        DBCItem buyStaminaDBC = DBCManager.getDBC("Mall_Energy");
        // The price row is keyed by buys so far; e.g. the first buy of the day reads tid 0.
        m_Cost.text = buyStaminaDBC.findValue("money", "tid", "" + curBuyTimes).strVal();
        m_CurrentStamina.text = Dic.get("energy_current") + "  " + GameData.UserInfo.getInt(GDUserInfo.IDX_energy) + "/" + GameData.UserInfo.getInt(GDUserInfo.IDX_maxenergy);
        // Zero or negative remaining counts are wrapped in a red colour tag; e.g. base 2 plus VIP
        // 3 minus 5 bought shows a red 0.
        m_LeftChance.text = Dic.get("energy_left") + (realLeftTimes > 0 ? realLeftTimes.ToString() : "[FF0000]" + realLeftTimes + "[-]");

        GameObject popup = GUISystem.getPopupPanel();
        
        if (popup != null)
        {
            for(int i = 0; i < popup.transform.GetChildCount(); i++)
            {
                Transform tran = popup.transform.GetChild(i);
                if (tran.name == gameObject.name && tran != this.transform)
                {
                    Destroy(tran.gameObject);
                }
            }
        }
	}

    void Buy(object arg)
    {
        GameData.Mall.RequestStaminaBuy();
        Close(null);
    }

    void Close(object arg)
    {
        GameObject.Destroy(this.gameObject);
    }
    #endregion
}
