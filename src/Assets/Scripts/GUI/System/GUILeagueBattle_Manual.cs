/*
 * Shows the league battle manual text with real line breaks, and destroys its own object when the
 * close button is clicked.
 */
using UnityEngine;

public class GUILeagueBattle_Manual : MonoBehaviour {
	public UIButton				m_Close;
	public UILabel				m_Text;
	// Use this for initialization
	void Awake () 
	{
		m_Close.onClick = Close;
		m_Text.text = Dic.get("league_bm").Replace("\\n","\n");
	}
	
	void Close(object arg)
	{
		Destroy(gameObject);
	}
}
