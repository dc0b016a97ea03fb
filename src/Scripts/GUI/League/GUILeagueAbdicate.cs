/*
 * Lets the player hand league leadership to a chosen member. Awake fills the rows from the
 * manager's abdicate list and preselects the first one. Clicking a row moves a single highlight,
 * which _LastSelect tracks. Abdicate opens a confirmation that names the selected member.
 * Confirming sends that member's uid and destroys the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUILeagueAbdicate : MonoBehaviour
{
    /// <summary>
    /// Wraps one row instance and finds its labels, VIP badge and selection sprite by child name,
    /// so the template must contain all of them.
    /// </summary>
    private class _MemberInfo
    {
        public UIButton button;
        public UILabel name;
        public UILabel contribution;
        public UISprite selected;
        public GUIVIP_Level vip;
        public GameObject obj;
        public LeagueMemberInfo info;
        public _MemberInfo(Transform trans)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            name = trans.FindChild("GUILeagueMemberList_Name").GetComponent<UILabel>();
            contribution = trans.FindChild("GUILeagueMemberList_Contribution").GetComponent<UILabel>();
            vip = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();
            selected = trans.FindChild("GUILeagueMemberList_Select").GetComponent<UISprite>();
        }
        /// <summary>
        /// A null entry hides the row. Otherwise the row is shown, and the VIP badge appears only
        /// when the level is non-zero.
        /// </summary>
        public void Reset(LeagueMemberInfo info)
        {
            this.info = info;
            if (info != null)
            {
                obj.SetActive(true);
                name.text = info.name;
                contribution.text = info.contributionTotal.ToString();
                if (info.vip != 0)
                {
                    vip.gameObject.SetActive(true);
                    vip.SetLevel(info.vip);
                }
                else
                {
                    vip.gameObject.SetActive(false);
                }
            }
            else
                obj.SetActive(false);
        }
        public void Select()
        {
            selected.gameObject.SetActive(true);
        }
        public void UnSelect()
        {
            selected.gameObject.SetActive(false);
        }
    }
    public Transform m_MemberTemplate;
    public UIButton m_Close;
    public UIButton m_Abdicate;
    public UIDraggablePanel m_MemberList;
    /// <summary>
    /// Rows are pooled and never destroyed. When the list shrinks, the extra rows are only hidden.
    /// </summary>
    List<_MemberInfo> _MemberList = new List<_MemberInfo>();
    _MemberInfo _LastSelect;
    void Awake()
    {
        m_Abdicate.onClick = Abdicate;
        m_Close.onClick = Close;
        SetList(GameData.League.Manager.abdicateList);
    }
    void AddNewMember()
    {
        _MemberInfo membertmp = new _MemberInfo((GameObject.Instantiate(m_MemberTemplate.gameObject) as GameObject).transform);
        membertmp.obj.SetActive(true);
        membertmp.obj.transform.parent = m_MemberList.transform;
        membertmp.obj.transform.localScale = Vector3.one;
        // Count is read before the Add, so it equals the new row's index. Rows stack 40 units
        // apart from y=110, so row 0 sits at 110 and row 2 at 30.
        membertmp.obj.transform.localPosition = new Vector3(0,110 - _MemberList.Count * 40, 0);
        membertmp.button.onClick = Select;
        membertmp.button.onClickArg = membertmp;
        _MemberList.Add(membertmp);
    }
    public void SetList(List<LeagueMemberInfo> list)
    {
        gameObject.SetActive(true);
        // Works in three passes: grow the pool to the list size, hide the surplus rows, then bind
        // each entry. With 5 rows pooled and 3 entries, rows 3 and 4 are hidden and rows 0 to 2
        // are rebound.
        for (int i = _MemberList.Count; i < list.Count; i++)
        {
            AddNewMember();
        }
        for (int i = list.Count; i < _MemberList.Count; i++)
        {
            _MemberList[i].Reset(null);
        }
        for (int i = 0; i < list.Count; i++)
        {
            _MemberList[i].Reset(list[i]);
        }
        // Scrolling to the top and preselecting happen only when there are entries. With an empty
        // list nothing is selected, so Abdicate does nothing.
        if(list.Count != 0)
            m_MemberList.SetDragAmount(0, 0, false);
		if(list.Count != 0)
        	Select(_MemberList[0]);
    }
    void Select(object arg)
    {
        // Clearing the previous highlight first keeps at most one row marked.
        if (_LastSelect != null)
            _LastSelect.UnSelect();
        _MemberInfo infotmp = (_MemberInfo)arg;
        infotmp.Select();
        _LastSelect = infotmp;
    }
    void Abdicate(object arg)
    {
        // Nothing happens until a row has been selected.
        if (_LastSelect == null)
            return;
		GameData.Message.OpenMessage(2118, new System.Collections.ArrayList(){_LastSelect.info.name}, ConfirmAbdicate, CancelAbdicate);
    }
    void CancelAbdicate()
    {

    }
    void ConfirmAbdicate()
    {
        // The target is read from _LastSelect when the player confirms. Close ignores its argument
        // and destroys the panel.
        GameData.League.Manager.RequestAbdicate(_LastSelect.info.uid);
        Close(0);
    }
    void Close(object arg)
    {
        Destroy(gameObject);
    }
}
