/*
 * Shows a message with either an OK-only button or an OK/Cancel pair, depending on whether
 * GameData.Message has a cancel handler, and lists currency amounts. Parameter i is the amount for
 * icon i in s_MoneyIcons. Only positive amounts take a slot, and slots are packed from index 0.
 * The backgrounds are then shrunk, and the message, slots and buttons are shifted, by the number
 * of unused slots out of five.
 */
using System;
using UnityEngine;

public class GUIMessage4 : GUIMessage {

    /// <summary>
    /// The layout is sized for this many money slots, so m_Moneys needs at least this many entries.
    /// </summary>
    private int MaxInfo = 5;
    public UIButton m_OK;
    public UIButton m_OK2;
	public UIButton m_Cancel;
	public UILabel m_Message;
	public GameObject[] m_Moneys;

    public Transform m_back;
    public Transform m_backForm;
    public Transform m_back2;

    /// <summary>
    /// Indexed by parameter position, not by slot, so the order of parameters decides which
    /// currency each amount belongs to.
    /// </summary>
    public static string[] s_MoneyIcons = new string[] {
        "UI_juwai_yuanbao",
        "UI_shangcheng_jinqian",
        "UI_juwai_yu",
        "UI_zhanhun_01_01",
        "UI_zhanhun_02_01"
    };
	void Start() {

        // A null cancel handler means a single OK button; otherwise OK2 and Cancel are shown as a
        // pair.
        if (GameData.Message._MessageCancel == null)
        {
            m_OK.onClick = MessageOK;
            m_OK.gameObject.SetActive(true);
            m_OK2.gameObject.SetActive(false);
            m_Cancel.gameObject.SetActive(false);
        }
        else
        {
            m_OK2.onClick = MessageOK;
            m_Cancel.onClick = MessageCancel;
            m_OK.gameObject.SetActive(false);
            m_OK2.gameObject.SetActive(true);
            m_Cancel.gameObject.SetActive(true);
        }
        String message = GameData.Message.getMessage();

        /*跳行消息，替换：*/
        message = message.Replace("\\n", "\n");
		m_Message.text = message;
	    
	    int moneyCount = GameData.Message.getParamCount();
	    		
		string temp;
		int money;
		int moneyIteration = 0;
		// Each parameter must be an integer string, or int.Parse throws. Zero or negative amounts
		// are skipped without taking a slot.
		for(int i=0;i<moneyCount;i++) {
			temp = GameData.Message.getParam(i);
			money = int.Parse(temp);
			if(money>0) {
				m_Moneys[moneyIteration].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = s_MoneyIcons[i];
				m_Moneys[moneyIteration].transform.FindChild("Num").GetComponent<UILabel>().text = money.ToString();
		        m_Moneys[moneyIteration].SetActive(true);
		        moneyIteration++;
			}
		}

        // Example: two positive amounts leave three unused slots. The offset is 60, m_back and
        // m_backForm lose 120 of x scale, and m_back2 loses 120 of y scale. The slots and message
        // move down 60 and the buttons move up 60.
        Vector3 offset = new Vector3(0, (MaxInfo - moneyIteration) *20 , 0);
        m_back.localScale -= new Vector3((MaxInfo - moneyIteration) * 40, 0, 0);
        m_backForm.localScale -= new Vector3((MaxInfo - moneyIteration) * 40, 0, 0);
        m_back2.localScale -= new Vector3(0, (MaxInfo - moneyIteration) * 40, 0);


        m_Moneys[0].transform.parent.localPosition -= offset;
        m_Message.transform.localPosition -= offset;
        m_OK.transform.localPosition += offset;
        m_OK2.transform.localPosition += offset;
        m_Cancel.transform.localPosition += offset;
	    // Hides every slot from the first unused one up to MaxInfo.
	    for(int i=moneyIteration;i<MaxInfo;i++) {
	        m_Moneys[i].SetActive(false);
	    }

	}		
}
