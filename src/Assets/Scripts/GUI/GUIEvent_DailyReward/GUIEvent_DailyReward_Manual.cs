/*
 * Shows the event_signdesc dictionary text with real line breaks and destroys itself when closed.
 */
using UnityEngine;

public class GUIEvent_DailyReward_Manual : MonoBehaviour {
	public UILabel	m_Desc;
	public UIButton	m_Close;

	void Awake()
	{
		m_Desc.text = Dic.get("event_signdesc").Replace("\\n", "\n");
		
		m_Close.onClick = Close;
	}
	
	private void Close(object arg)
	{
		Destroy(gameObject);
	}
}
