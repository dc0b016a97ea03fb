/*
 * Shows the siege damage ranking. The rows are rebuilt from Battle.rankList each time the tab is
 * enabled, and nothing else triggers a redraw. Rows are pooled: new ones are made only when the
 * list is longer than the pool, and surplus rows are hidden rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILeagueBattle_Rank : GUIBase
{
    /// <summary>
    /// Looks up the rank, icon, name, arm damage, HP damage and point children by name on the row
    /// template.
    /// </summary>
    private class _RankInfo
    {
        public UILabel rank;
        public UISprite rankIcon;
        public UILabel name;
        public UILabel armDmg;
        public UILabel hpDmg;
        public UILabel point;
        public SiegeRankInfo info;
        public GameObject obj;
        public _RankInfo(Transform trans)
        {
            obj = trans.gameObject;
            rank = trans.FindChild("GUILeagueRankList_Rank").GetComponent<UILabel>();
            rankIcon = trans.FindChild("GUILeagueRankList_RankIcon").GetComponent<UISprite>();
            name = trans.FindChild("GUILeagueRankList_Name").GetComponent<UILabel>();
            armDmg = trans.FindChild("GUILeagueRankList_ArmDMG").GetComponent<UILabel>();
            hpDmg = trans.FindChild("GUILeagueRankList_HPDMG").GetComponent<UILabel>();
            point = trans.FindChild("GUILeagueRankList_Point").GetComponent<UILabel>();
        }
        /// <summary>
        /// Takes the zero-based list index and shows it one-based. Index 0 shows "1" with the rank
        /// icon, and index 3 shows "4" without it.
        /// </summary>
        public void Reset(SiegeRankInfo info, int rank)
        {
            this.info = info;
			// A null entry hides the row, and the rank argument is ignored.
			if (info == null)
			{
				obj.gameObject.SetActive(false);
				return;
			}
            obj.gameObject.SetActive(true);
            rank++;
            this.rank.text = rank.ToString();
            if (rank == 1)
                rankIcon.gameObject.SetActive(true);
            else
                rankIcon.gameObject.SetActive(false);
            name.text = info.name;
            armDmg.text = info.armDmg.ToString();
            hpDmg.text = info.hpDmg.ToString();
            point.text = info.point.ToString();
        }
    }
    public UIDraggablePanel m_RankList;
    public Transform m_RankTemplate;
    List<_RankInfo> _RankList = new List<_RankInfo>();

    void OnEnable()
    {
        Refresh();
    }
    /// <summary>
    /// Grow, hide, rebind: the list order gives the displayed rank.
    /// </summary>
    void Refresh()
    {
        for (int i = _RankList.Count; i < GameData.League.Battle.rankList.Count; i++)
        {
            AddNew();
        }
        for (int i = GameData.League.Battle.rankList.Count; i < _RankList.Count; i++)
        {
            _RankList[i].Reset(null,0);
        }
        for (int i = 0; i < GameData.League.Battle.rankList.Count; i++)
        {
            _RankList[i].Reset(GameData.League.Battle.rankList[i], i);
        }
    }
    void AddNew()
    {
        _RankInfo memberTmp = new _RankInfo(((GameObject)GameObject.Instantiate(m_RankTemplate.gameObject)).transform);
        memberTmp.obj.SetActive(true);
        memberTmp.obj.transform.parent = m_RankList.transform;
        memberTmp.obj.transform.localScale = Vector3.one;
        // Rows start at y=156 and step down by 40.
        memberTmp.obj.transform.localPosition = new Vector3(0, 156 - _RankList.Count * 40, 0);
        _RankList.Add(memberTmp);
    }
}
