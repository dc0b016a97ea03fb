/*
 * Shows pending league join applications with accept and reject buttons, plus a checkbox for the
 * league's audit mode. Awake keeps a reference to the manager's applyList instead of a copy.
 * Because of that, Clear, Accept and Reject change the manager's list itself, and Refresh redraws
 * the pooled rows from it. Closing sends the checkbox state and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILeagueApply : MonoBehaviour
{
    private class _MemberInfo
    {
        public UIButton button;
        public UIButton accept;
        public UIButton reject;
        public UILabel name;
        public UILabel power;
        public GUIVIP_Level vip;
        public GameObject obj;
        public LeagueApplyInfo info;
        /// <summary>
        /// Looks up the row's name, power, VIP, accept and reject children by name, so the template
        /// must provide all of them.
        /// </summary>
        public _MemberInfo(Transform trans)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            name = trans.FindChild("GUILeagueMemberList_Name").GetComponent<UILabel>();
            power = trans.FindChild("GUILeagueMemberList_Power").GetComponent<UILabel>();
            vip = trans.FindChild("GUIVIP_Level").GetComponent<GUIVIP_Level>();
            accept = trans.FindChild("GUILeagueMemberList_Accept").GetComponent<UIButton>();
            reject = trans.FindChild("GUILeagueMemberList_Reject").GetComponent<UIButton>();
        }
        public void Reset(LeagueApplyInfo info)
        {
            this.info = info;
            if (info != null)
            {
                obj.SetActive(true);
                name.text = info.name;
                power.text = info.power.ToString();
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
    }
    public Transform m_MemberTemplate;
    public UIButton m_Close;
    public UIButton m_Clear;
    public UICheckbox m_OpenApply;
    public UIDraggablePanel m_MemberList;
    List<_MemberInfo> _MemberList = new List<_MemberInfo>();
    _MemberInfo _LastSelect;
    List<LeagueApplyInfo> _InfoList = new List<LeagueApplyInfo>();
    void Awake()
    {
        m_Clear.onClick = Clear;
        m_Close.onClick = Close;
        // This is the same List object the manager holds, so removals here show up there as well.
        _InfoList = GameData.League.Manager.applyList;
        gameObject.SetActive(true);
        // The checkbox is ticked only when applytype is 1. Close writes back 1 or 0 from the
        // checkbox.
        m_OpenApply.isChecked = GameData.League.Manager.myLeague.applytype == 1;
        Refresh();
    }
    void AddNewMember()
    {
        _MemberInfo membertmp = new _MemberInfo((GameObject.Instantiate(m_MemberTemplate.gameObject) as GameObject).transform);
        membertmp.obj.SetActive(true);
        membertmp.obj.transform.parent = m_MemberList.transform;
        membertmp.obj.transform.localScale = Vector3.one;
        // Same layout as the member lists: y = 110 - 40 × index, so row 1 sits at 70.
        membertmp.obj.transform.localPosition = new Vector3(0, 110 - _MemberList.Count * 40, 0);
        // Each button gets its own row as the click argument, so one handler serves every row.
        membertmp.button.onClick = SearchFriend;
        membertmp.button.onClickArg = membertmp;
        membertmp.accept.onClick = Accept;
        membertmp.accept.onClickArg = membertmp;
        membertmp.reject.onClick = Reject;
        membertmp.reject.onClickArg = membertmp;
        _MemberList.Add(membertmp);
    }
    /// <summary>
    /// Clicking a row searches for the applicant by name. The 4 is passed through as it is.
    /// </summary>
    void SearchFriend(object arg)
    {
		_MemberInfo info = arg as _MemberInfo;
        GameData.Friend.RequestSearchPlayer(info.info.name, 4);
    }
    /// <summary>
    /// Grows the pool to the list size, hides the surplus rows, then rebinds entries by index. Rows
    /// are reused, never destroyed.
    /// </summary>
    void Refresh()
    {
        for (int i = _MemberList.Count; i < _InfoList.Count; i++)
        {
            AddNewMember();
        }
        for (int i = _InfoList.Count; i < _MemberList.Count; i++)
        {
            _MemberList[i].Reset(null);
        }
        for (int i = 0; i < _InfoList.Count; i++)
        {
            _MemberList[i].Reset(_InfoList[i]);
        }
    }
    void Clear(object arg)
    {
        // Empties the shared list locally and sends no request for the cleared applicants.
        _InfoList.Clear();
        Refresh();
    }
    void Close(object arg)
    {
        // The audit mode is sent on every close, whether or not the checkbox changed.
        GameData.League.Manager.RequestSetAuditMode(m_OpenApply.isChecked ? 1 : 0);
        Destroy(gameObject);
    }
    void Accept(object arg)
    {
		_MemberInfo info = arg as _MemberInfo;
        // The request is sent, then the entry is removed at once without waiting for a reply.
        // Remove drops the first matching reference.
        GameData.League.Manager.RequestApply(info.info.uid, true);
        _InfoList.Remove(info.info);
        Refresh();
    }
    void Reject(object arg)
    {
		_MemberInfo info = arg as _MemberInfo;
        GameData.League.Manager.RequestApply(info.info.uid, false);
        _InfoList.Remove(info.info);
        Refresh();
    }
}
