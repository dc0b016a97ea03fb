/*
 * Shows a message plus up to three item entries. Each parameter is parsed as "type=baseID" into an
 * Item, whose icon, name and tile count fill that entry's child widgets. Entries without a
 * parameter are hidden. The anchor is then shifted left by half the last visible entry's x
 * position to center the row. Counts outside 0 to 3 are logged after the text is set, and the
 * entries keep their prefab state.
 */
using System;
using UnityEngine;

public class GUIMessage2 : GUIMessage {
	public GameObject m_PanelAnchor;
	public GameObject[] m_Items;
	public UIButton m_OK;
	
	public UILabel m_Message;
    
    void Start() {                
		m_OK.onClick += MessageOK;		       
		String message = GameData.Message.getMessage();

        /*跳行消息，替换：*/
        message = message.Replace("\\n", "\n");

		m_Message.text = message;
        
        int itemNum = GameData.Message.getParamCount();
		
		if(itemNum < 0 || itemNum > 3) {
	        Logger.LogInfo("GUIMessage2 item num fail!");	
			return;
		}
		
		
		for(int i=0;i<3;i++) {
			if(i<itemNum) {
				m_Items[i].SetActive(true);
				
				string param = GameData.Message.getParam(i);
                // Example: "3=1001" splits into "3" and "1001". A parameter with fewer than two
                // parts, or with non-numeric parts, throws out of Start.
                string[] split = param.Split(new char[]{'='},System.StringSplitOptions.RemoveEmptyEntries);
                int type = Int32.Parse(split[0]);
                int baseID = Int32.Parse(split[1]);                              
                
                Item item = Item.Gen(0,type,baseID);                
                
                // Each entry must have children named Icon, Name and Suffix.
                UISprite icon = m_Items[i].transform.FindChild("Icon").GetComponent<UISprite>();
                UILabel name = m_Items[i].transform.FindChild("Name").GetComponent<UILabel>();
                UILabel suffix = m_Items[i].transform.FindChild("Suffix").GetComponent<UILabel>();
                
                icon.spriteNameEx = item.getIcon();
                name.text = item.getDicName();
                // The suffix label is hidden only when the tile is 0; otherwise it shows the tile
                // value.
                if(item.tile == 0) {
                    suffix.gameObject.SetActive(false);
                }else {
                    suffix.text = item.tile.ToString();
                }
				
			}else {
				m_Items[i].SetActive(false);
			}
		}
        
        if(itemNum > 0) {
            Vector3 se = m_PanelAnchor.transform.localPosition;		        
            // Example: if the first entry sits at x 0 and the last visible one at x 200, the
            // anchor moves to x -100, which centers the row.
            se.x = -m_Items[itemNum-1].transform.localPosition.x/2;
            m_PanelAnchor.transform.localPosition = se;
        }
	}		
}
