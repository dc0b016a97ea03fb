/*
 * Fills up to four preset item buttons in the report panel from the invade mission's item list
 * each time the object is enabled, and shows a tooltip when a button is clicked. OnEnable caches
 * the four child buttons, then ResetItem writes each slot's quality frame, icon, name and count,
 * and binds TipItem with the item as its click argument.
 */
using UnityEngine;
using System.Collections;
public class GUIReportItem : MonoBehaviour {

    private UIButton[] ItemList = new UIButton[4];

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    /// <summary>
    /// 添加物品到面板
    /// </summary>
    private void OnEnable(){
        
        // Slots are looked up by the child paths ItemList/Item0 through ItemList/Item3, which
        // match the four-element array.
        for (int i = 0; i < 4; i++)
        { 
            string name = "ItemList/Item" + i;
            Transform trans = transform.Find(name);
            ItemList[i] = trans.GetComponent<UIButton>();   
        }    
        ResetItem();
    }
    /// <summary>
    /// 更新道具
    /// </summary>
    private void ResetItem()
    { 
        ArrayList itemList = GameData.Mission.InvadeMission.getItemList();
        Item item = null;
        for (int i = 0; i < itemList.Count; i++ )
        {
            // Only the first four items get a slot; reaching a fifth item ends the method.
            if (i == 4)
                return;
            item = (Item)itemList[i];
            ItemList[i].onClick = TipItem;
            ItemList[i].onClickArg = item;

            UISprite uiSprite = null;
            UILabel uiLabel = null;
            uiSprite = ItemList[i].transform.Find("ItemQuality").GetComponent<UISprite>();
            uiSprite.spriteNameEx = GameData.QualityIcon[item.getQuality()];
            uiSprite.transform.localScale = new Vector3(62, 62, 1);
            uiSprite = ItemList[i].transform.Find("ItemIcon").GetComponent<UISprite>();
            uiSprite.spriteNameEx = item.getIcon();
            uiSprite.transform.localScale = new Vector3(56, 56, 1);
            uiLabel = ItemList[i].transform.Find("ItemName").GetComponent<UILabel>();
            uiLabel.text = GameData.ItemQuality[item.getQuality()] + item.getDicName();
            uiLabel = ItemList[i].transform.Find("ItemNum").GetComponent<UILabel>();
            uiLabel.text = item.tile.ToString();
            ItemList[i].gameObject.SetActive(true);
        }
    }

    private void TipItem(object arg)
    {
        // The argument is the Item stored in onClickArg by ResetItem.
        Item item = (Item)arg;
        item.tooltip(3);       
    }
}
