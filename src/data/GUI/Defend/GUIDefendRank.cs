/*
 * Shows a scrolling list of defend-mode ranking rows built from GameData.Defend.m_RankList. While
 * enabled it listens for the GUI_DEFEND_RESRANK event and rebuilds the rows through Refresh.
 * Refresh reuses a pool of _RankInfo row wrappers that AddNew grows as needed. The panel's
 * restrict callback calls ShowMore, which requests another page of 20 entries based on the drag
 * direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIDefendRank : MonoBehaviour {
    public UIButton m_Close;
    public Transform m_List;
    public GameObject m_DefendRankUnit;
    public UIDraggablePanel m_Panel;

    /// <summary>
    /// Row wrappers are kept in display order. The pool grows to the largest list seen and never
    /// shrinks, and surplus rows are hidden instead.
    /// </summary>
    List<_RankInfo> _RankList = new List<_RankInfo>();

	void Awake () {
        m_Close.onClick = Close;
        // The panel's onRestrict callback hands ShowMore a direction vector, and its y value
        // decides which page to request.
        m_List.GetComponent<UIDraggablePanel>().onRestrict = ShowMore;
	}

    void Close(object arg) {
        Destroy(gameObject);
    }

    /// <summary>
    /// Subscribing in OnEnable and removing in OnDisable means a hidden list ignores ranking
    /// updates.
    /// </summary>
    void OnEnable() {
        EventSystem.NotifyEvent("GUI_DEFEND_RESRANK", OnEvent);
    }

    void OnDisable() {
        EventSystem.RemoveEvent("GUI_DEFEND_RESRANK", OnEvent);
    }

    void OnEvent(string evtStr, ArrayList args) {
        switch (evtStr) {
            case "GUI_DEFEND_RESRANK":
                Refresh();
                break;
        }
    }

    public void Refresh() {
        // The pool is grown first so the fill loop below can index every entry. For example, with
        // 5 rows and 12 entries this adds 7 rows.
        for (int i = _RankList.Count; i < GameData.Defend.m_RankList.Count; ++i)
            AddNew();
        
        for (int i = 0; i < GameData.Defend.m_RankList.Count; ++i)
            _RankList[i].Reset(GameData.Defend.m_RankList[i]);

        // Rows beyond the current data are hidden through Reset(null) rather than destroyed.
        for (int i = GameData.Defend.m_RankList.Count; i < _RankList.Count; ++i)
            _RankList[i].Reset(null);

        if (GameData.Defend.m_RankList.Count != 0) {
            m_Panel.SetDragAmount(0, 0, false);
        }
    }

    void AddNew() {
        GameObject add = (GameObject)Instantiate(m_DefendRankUnit);
        _RankInfo newRank = new _RankInfo(add.transform);

        // Parenting before setting localPosition makes the position relative to the list.
        // localScale is reset afterwards because assigning a parent keeps the world scale.
        add.transform.parent = m_List.transform;
        // Rows stack downward 40 units apart, starting at y = 140. Count is read before the Add
        // below, so it equals this row's index: row 0 sits at 140 and row 3 at 20.
        add.transform.localPosition = new Vector3(0, 140 - 40 * _RankList.Count, 0);
        add.gameObject.SetActive(true);
        add.transform.localScale = Vector3.one;

        _RankList.Add(newRank);
    }

    void ShowMore(Vector3 direction) {
        int start = GameData.Defend.RankStart;
        // A y value above 32 requests the 20 entries before RankStart, clamped at 0: RankStart 45
        // gives 25, and RankStart 10 gives 0. Below -32, the page starting at RankStart is
        // requested, and values in between do nothing.
        if (direction.y > 32) {
            start = start - 20 >= 0 ? start - 20 : 0;
            Logger.LogInfo("show upper");
            GameData.Defend.RequestRankList(start, 20);
        }
        else if (direction.y < -32) {
            GameData.Defend.RequestRankList(start, 20);
        }
    }

    class _RankInfo {
        public UILabel name;
        public UILabel rank;
        public UILabel level;
        public UILabel time;

        public GameObject obj;

        public GDDefend.DefendRankInfo info;

        /// <summary>
        /// Each instance of m_DefendRankUnit must contain these four named child labels.
        /// </summary>
        public _RankInfo(Transform trans) {
            obj = trans.gameObject;
            name = trans.FindChild("GUIDefendRankList_Name").GetComponent<UILabel>();
            rank = trans.FindChild("GUIDefendRankList_Rank").GetComponent<UILabel>();
            level = trans.FindChild("GUIDefendRankList_Level").GetComponent<UILabel>();
            time = trans.FindChild("GUIDefendRankList_Time").GetComponent<UILabel>();
        }

        /// <summary>
        /// Null hides the row but keeps it in the pool for reuse. Otherwise the row is shown and
        /// all four labels are filled from info.
        /// </summary>
        public void Reset(GDDefend.DefendRankInfo info) {
            this.info = info;
            if (info != null) {
                obj.gameObject.SetActive(true);
                name.text = info.name;
                // rank is zero-based, so rank 0 shows as NO.1.
                rank.text = "NO." + (info.rank + 1);
                level.text = info.floor.ToString();
                // Formats the time in seconds as mm:ss with two-digit padding: 75 gives 01:15, 45
                // gives 00:45 and 700 gives 11:40. The test seconds / 600 > 0 means ten minutes or
                // more, where no padding is needed.
                int seconds = info.time;
                string mintues = string.Empty;
                if (seconds / 60 > 0) {
                    if (seconds / 600 > 0)
                        mintues = (seconds / 60).ToString();
                    else
                        mintues = "0" + (seconds / 60);
                }
                else
                    mintues = "00";

                string second = string.Empty;
                if (seconds % 60 >= 10)
                    second = (seconds % 60).ToString();
                else
                    second = "0" + (seconds % 60);

                time.text = mintues + ":" + second;
            }
            else
                obj.gameObject.SetActive(false);
        }

    }
}
