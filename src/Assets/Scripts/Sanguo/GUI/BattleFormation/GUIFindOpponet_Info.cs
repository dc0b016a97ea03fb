/*
 * Each time it is enabled, reads the formation whose index GUIFindOpponet stored in
 * GameData.Invade and fills its power, population and one name label per hero slot up to
 * TacticInfo.MaxTacticHero. Slots with no unit or no unit info are hidden; Close destroys this
 * object.
 */
using UnityEngine;

// One defence formation of the matched opponent (GDInvade.GetFindOpponetIndex): its power, troops and heroes.
public class GUIFindOpponet_Info : MonoBehaviour
{
    public UILabel m_Power;
    public UILabel m_Population;
    public UILabel[] m_HeroNames;
    public UIButton m_Close;

    void Awake()
    {
        m_Close.onClick = Close;
    }

    void OnEnable()
    {
        TacticInfo info = GameData.Invade.GetInvadeInfo(GameData.Invade.GetFindOpponetIndex());
        m_Power.text = Dic.get("battle_power") + info.atk.ToString();
        m_Population.text = Dic.get("battle_pop") + info.GetPopulation().ToString();
        for (int i = 0; i < TacticInfo.MaxTacticHero; i++)
        {
            Unit hero = info.units[i];
            m_HeroNames[i].gameObject.SetActive(hero != null && hero.info != null);
            if (hero != null && hero.info != null)
            {
                m_HeroNames[i].text = hero.info.GetName();
            }
        }
    }

    private void Close(object arg)
    {
        Destroy(gameObject);
    }
}
