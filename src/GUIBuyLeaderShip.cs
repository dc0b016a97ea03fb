/*
 * Lets the player buy missing leadership, using a slider to pick how many points. Start reads the
 * per-point price for the current user level and wires the buttons. OnEnable sizes the slider so
 * each step is one point and starts it at the full missing amount. RefreshValue turns the slider
 * position into a count and a cost. Confirm checks the cost against the player's rmb, then sends a
 * CW_MALL request and destroys the window.
 */
using UnityEngine;
using ProtoBuf;
 
public class GUIBuyLeaderShip : MonoBehaviour 
{
    #region Editor Vars
    public UISlider m_Slider;
    public UILabel m_GoldValue;
    public UILabel m_TokenValue;
    public UILabel m_Price;
    public UIButton m_Confirm;
    public UIButton m_Cancel;
    public UIButton m_Increase;
    public UIButton m_Substract;    
    #endregion
    
    #region My Vars
    int _CurrentToken = 0;
    int _CurrentCost = 0;
    int _Price = 0;
    #endregion
    
    #region Class Private Functions
    #endregion
    
    #region Class Public Functions

	// Use this for initialization
	void Start () 
    {
        _Price = DBCManager.getDBC("UserLevel").getRecord(GameData.UserInfo.getInt(GDUserInfo.IDX_level)).get("leadership_price").intVal();
        m_Price.text = _Price.ToString();

        m_Confirm.onClick = Confirm;
        m_Cancel.onClick = Cancel;
        m_Increase.onClick = Increase;
        m_Substract.onClick = Substract;
	}

    void OnEnable()
    {
        int maxLeaderShip = DBCManager.getDBC("UserLevel").findValue("max_leadership", "level", "" + GameData.UserInfo.getInt(GDUserInfo.IDX_level)).intVal();
        _CurrentToken = maxLeaderShip - GameData.UserInfo.getInt(GDUserInfo.IDX_leadership);
        // One step per point plus one for zero; e.g. 10 missing points give 11 steps, covering
        // values 0 to 10.
        m_Slider.numberOfSteps = (_CurrentToken + 1);
        m_Slider.sliderValue = 1;
        m_TokenValue.text = _CurrentToken.ToString();
        m_GoldValue.text = (_CurrentToken * _Price).ToString();

        m_Slider.onValueChange = RefreshValue;
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}
    
    void RefreshValue(float f)
    {
        // E.g. 11 steps at value 0.5 give floor(10 * 0.5) = 5 points, costing 5 * price.
        _CurrentToken = Mathf.FloorToInt((m_Slider.numberOfSteps - 1) * m_Slider.sliderValue);
        _CurrentCost = _CurrentToken * _Price;
        m_GoldValue.text = _CurrentCost.ToString();
        m_TokenValue.text = _CurrentToken.ToString();
    }

    void Cancel(object arg)
    {
        gameObject.SetActive(false);
    }

    void Confirm(object arg)
    {
		if (_CurrentCost > GameData.UserInfo.getInt(GDUserInfo.IDX_rmb))
		{
			// Shows message 302 and keeps the window open when the player cannot pay.
			GameData.Message.OpenMessage(302);
			return;
		}
		
        NetEvent evt = new NetEvent(Protocol.CW_MALL);
        evt.putInt(1, 8);
		evt.putInt(_CurrentToken, 32);
        evt.flip();
        NetWork.sendWorldEvent(evt);
		
        GameObject.Destroy(this.gameObject);
    }

    void Increase(object arg)
    {
        if (_CurrentToken >= m_Slider.numberOfSteps)
            return;
        // Moves the slider by exactly one step; the slider's value-change callback then updates
        // the count through RefreshValue.
        m_Slider.sliderValue = 1.0f / (m_Slider.numberOfSteps - 1) + m_Slider.sliderValue;
    }    
    
    void Substract(object arg)
    {
        if (_CurrentToken <= 0)
            return;
        m_Slider.sliderValue = m_Slider.sliderValue - 1.0f / (m_Slider.numberOfSteps - 1);
    }    
    #endregion
}
