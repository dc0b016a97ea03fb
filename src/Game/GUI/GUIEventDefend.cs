/*
 * Wires the defend panel's buttons. Start, give up and rush each send a request through
 * GameData.Defend, and the hero button fills the selector with the defend list before showing it.
 */
using UnityEngine;

public class GUIEventDefend : MonoBehaviour
{
	public GUIEvent_HeroSelector	m_Selector;

	public UIButton					m_Rush;
	public UIButton					m_BeginDefend;
	public UIButton					m_GiveUp;
	public UIButton					m_SelectHero;
	public UILabel					m_RULE;

	// Use this for initialization
	void Start ()
	{
		m_RULE.text = Dic.get("defend_rule");
		m_BeginDefend.onClick = BeginDefend;
		m_GiveUp.onClick		= EndDefend;
		m_Rush.onClick = RushDefend;
		m_SelectHero.onClick = OpenSelectHero;
	}

	void BeginDefend(object arg)
	{
		GameData.Defend.RequestStartDefend();
	}
	
	void EndDefend(object arg)
	{
		GameData.Defend.RequestEndDefend();
	}
	
	void OpenSelectHero(object arg)
	{
		// The list is loaded first, and then the selector object is activated.
		m_Selector.SetDefendMode(GameData.Defend.GetHeroSelectList());
		m_Selector.gameObject.SetActive(true);
	}
	
	void RushDefend(object arg)
	{
		GameData.Defend.RequestPass();
	}
}
