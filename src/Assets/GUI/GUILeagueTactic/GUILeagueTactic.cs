/*
 * Shows the league tactic slots. OnEnable reads tactic_num for the league's level and shows that
 * many embattle buttons, spaced evenly around the center. It fills army size and power for each
 * slot, and the hero icons where a hero exists. Clicking a slot enters tactic editing for that
 * index.
 */
using UnityEngine;


public class GUILeagueTactic : GUIBase
{

	public UISprite[] m_HeroIcon;
	public UISprite[] m_QualityIcon;
	public UILabel[] m_Power;
	public UILabel[] m_Population;
	public UIButton[] m_Embattle;
	public UILabel m_Desc;


	void Awake()
	{
		for (int i = 0; i < m_Embattle.Length; i++)
		{
			m_Embattle[i].onClick = this.Embattle;
			m_Embattle[i].onClickArg = i;
		}
		m_Desc.text = Dic.get("league_tacticdesc").Replace("\\n", "\n");
	}

	void OnEnable()
	{
		// The League_Level record is looked up by using the league level directly as the row
		// index.
		int limitNum = DBCManager.getDBC("League_Level").getRecord(GameData.League.Manager.myLeague.level).get("tactic_num").intVal();
		for (int i = 0; i < m_Embattle.Length; i++)
		{
			if (i < limitNum)
			{
				m_Embattle[i].gameObject.SetActive(true);
				UIStretch strech = m_Embattle[i].transform.parent.GetComponent<UIStretch>();
				// With limitNum 2 the anchors are x=66 and x=-66, so the slots sit 132 apart
				// around zero.
				strech.anchorPoint.x = 66 * (limitNum - 1) - 132 * i;
			}
			else
			{
				m_Embattle[i].gameObject.SetActive(false);
			}

			TacticInfo info = GameData.League.Battle.GetLeagueTactic(i);

			// The labels are filled for every slot, including the hidden ones.
			m_Population[i].text = Dic.get("league_tactic_armNum") + info.ArmNum;
			m_Power[i].text = Dic.get("league_tactic_power") + info.FightPower;

			HeroInfo hero = GameData.League.Unit.getSelfHero(i);
			// Without a hero the icons keep whatever sprites they already had.
			if(hero == null)
				continue;
			m_HeroIcon[i].spriteNameEx = hero.GetIcon();
			m_QualityIcon[i].spriteNameEx = GameData.QualityIcon[hero.quality];
		}
	}

	void Embattle(object arg)
	{
		GameData.League.Battle.EnterLeagueTactic((int)arg);
	}




}
