/*
 * Fills one pay button per m_Pay entry from the Money table record of the same index, so m_Money
 * and m_RMB need at least as many labels. After a recharge request, further pay clicks are ignored
 * for two seconds while Update counts _LockTimer down.
 */
using UnityEngine;

public class GUIPay : GUIBase
{
	
    public UILabel[] m_Money;
    public UILabel[] m_RMB;
    public UIButton[] m_Pay;
    public UIButton m_GetFirstPay;
    float _LockTimer = 0;
	void Start () 
    {
        for(int i = 0; i < m_Pay.Length; i++)
        {
            DBCRecord record = DBCManager.getDBC("Money").getRecord(i);
            m_Money[i].text = record.get("money").strVal();
            m_RMB[i].text = record.get("rmb").strVal();
            m_Pay[i].onClick = Pay;
            m_Pay[i].onClickArg = i;
        }

        m_GetFirstPay.onClick = getFirstPay;
	}
    void Pay(object arg)
    {
        if(_LockTimer > 0)
        {
            return;
        }
        // The two-second lock stops repeated clicks from sending duplicate recharge requests.
        _LockTimer = 2;
        int id = (int)arg;
        GameData.Recharge.RequestRecharge(id);
    }
    void Update()
    {
        if(_LockTimer > 0)
        {
            _LockTimer -= Time.deltaTime;
        }
    }

    void getFirstPay(object arg)
    {
        GameData.Recharge.RequestGetFirstPay();
    }
}
