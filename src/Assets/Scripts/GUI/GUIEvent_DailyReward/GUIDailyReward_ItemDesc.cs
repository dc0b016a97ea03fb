/*
 * Shows the description popup for one daily reward entry, driven by the list in
 * GameData.Event.dailyRewardArgs: index 1 is the reward id used for the description lookup and the
 * claim request, index 2 picks the claim button's colour, and index 0 is the Item passed to the
 * award display. The claim button only sends the request. The award display opens, and the popup
 * closes, when the "GUI_USERINFO_DAILY" event arrives.
 */
using UnityEngine;
using System.Collections;

public class GUIDailyReward_ItemDesc : MonoBehaviour {
	public UILabel		m_ItemDesc;
	public UIButton		m_ItemGet;
	public UIButton		m_ItemClose;

	// Use this for initialization
	void Start () {
		m_ItemClose.onClick = CloseReward;
		m_ItemGet.onClick = GetReward;
		
		ArrayList args = GameData.Event.dailyRewardArgs;
		
		// Finds the Sign_Package row whose tid matches args[1], then turns its escaped "\n"
		// sequences into real line breaks.
		m_ItemDesc.text = Dic.get(DBCManager.getDBC("Sign_Package").findValue("dic_desc", "tid", args[1].ToString()).strVal()).Replace("\\n", "\n");
		
		// Only the sprite changes here; the claim handler stays assigned either way.
		if ((bool)args[2])
		{
			m_ItemGet.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_anniu_lv";
		}
		else
		{
			m_ItemGet.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_anniu_hui";
		}
		
		EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
	}
	
	void OnDestroy()
	{
		// Unregisters the handler so the event never calls back into a destroyed popup.
		EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
	}

	private void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr)
		{
			case "GUI_USERINFO_DAILY":
				// The first array slot is left null, and the reward Item goes in the second.
				GameData.Event.OpenAward(new Item[] {null, (Item)GameData.Event.dailyRewardArgs[0]});
				
				Destroy(gameObject);
				
				break;
		}
	}
	
	private void CloseReward(object arg)
	{
		Destroy(gameObject);
	}
	
	private void GetReward(object arg)
	{
		GameData.Event.DailyReward.RequestGetReward((int)GameData.Event.dailyRewardArgs[1]);
	}
}
