/*
 * Fills a server-picker panel from GameData.Login.mWorldServerList each time the panel is enabled.
 * Grid entries are cloned from the first recommended slot and kept in _ServerList for reuse, so
 * the grid only grows, and surplus entries are hidden. Recommended worlds are also copied into the
 * fixed m_RecommandServers slots, and a separate entry shows the currently selected world.
 * Clicking any entry passes the world's name to SelectServer, which closes the panel, stores the
 * choice in GameData.Login and asks m_ProLogin to refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUISeverList : MonoBehaviour {

    public UIDraggablePanel m_ServerList;
    public Transform m_CurrentServer;
    public Transform[] m_RecommandServers;
    public Pro_Login m_ProLogin;
    public UIButton m_Close;

    /// <summary>
    /// Created on first use in RefreshSelect and reused on later enables.
    /// </summary>
    private _Server _CurrentServer;
    private List<_Server> _ServerList = new List<_Server>();

    void Start()
    {
        m_Close.onClick = Close;
    }

    void OnEnable()
    {
        RefreshList();
        RefreshSelect();
    }

    void RefreshList()
    {
        int size = GameData.Login.getWorldSize();

        int indexServer = 0;
        int indexRecommand = 0;
        foreach (var world in GameData.Login.mWorldServerList)
        {
            // Entries are reused in order; a new one is cloned only when the loop runs past the
            // existing ones.
            if (indexServer == _ServerList.Count)
            {
                AddNew();
            }
            _Server serShow = _ServerList[indexServer];
            serShow.Reset(world.Value);
            // The click handler was set once in AddNew; only the argument changes on each refresh.
            serShow.button.onClickArg = world.Value.name;
            indexServer++;

            if (world.Value.recommend && indexRecommand < m_RecommandServers.Length)
            {
                m_RecommandServers[indexRecommand].gameObject.SetActive(true);
                // A new wrapper is built on each pass, but it binds to the same slot's child
                // widgets.
                _Server serRecommange = new _Server(m_RecommandServers[indexRecommand]);
                serRecommange.Reset(serShow.ser);
                serRecommange.button.onClick = SelectServer;
                serRecommange.button.onClickArg = world.Value.name;
                indexRecommand++;
            }
        }

        for (int i = indexServer; i < _ServerList.Count; ++i)
        {
            _ServerList[i].Reset(null);
        }
        for (int i = indexRecommand; i < m_RecommandServers.Length; ++i)
        {
            m_RecommandServers[i].gameObject.SetActive(false);
        }

        // Dragging is enabled only at 12 or more entries, which is four full rows of three in the
        // layout from AddNew.
        if (indexServer >= 12)
        {
            m_ServerList.enabled = true;
        }
        else
        {
            m_ServerList.enabled = false;
        }
    }

    void RefreshSelect()
    {
        if (_CurrentServer == null)
        {
            _CurrentServer = new _Server(m_CurrentServer);
            _CurrentServer.button.onClick = SelectServer;
        }
        _CurrentServer.Reset(GameData.Login.getSelectedWorld());
        // The argument is read from the label that Reset just wrote. If getSelectedWorld returns
        // null, the label keeps its old text and the entry is hidden.
        _CurrentServer.button.onClickArg = _CurrentServer.name.text;
    }

    void AddNew()
    {
        // Clones m_RecommandServers[0], so that slot must exist and have "Name", "Status" and
        // "New" children.
        _Server serAdd = new _Server(((GameObject)Instantiate(m_RecommandServers[0].gameObject)).transform);
        serAdd.obj.SetActive(true);
        serAdd.obj.transform.parent = m_ServerList.transform;
        serAdd.obj.transform.localScale = Vector3.one;
        // Three columns 218 apart and rows 48 apart. The fifth entry (Count 4) lands at x = -218 +
        // 1*218 = 0 and y = 84 - 1*48 = 36.
        serAdd.obj.transform.localPosition = new Vector3(-218 + _ServerList.Count % 3 * 218, 84 - _ServerList.Count / 3 * 48, 0);
        serAdd.button.onClick = SelectServer;
        _ServerList.Add(serAdd);
    }

    void SelectServer(object arg)
    {
        gameObject.SetActive(false);
        // arg is the world name string that was set as onClickArg.
        GameData.Login.SelectServer((string)arg);
        m_ProLogin.RefreshSelectServer();
    }

    void Close(object arg)
    {
        gameObject.SetActive(false);
    }

    class _Server
    {
        public UILabel name;
        public UILabel status;
        public UISprite newIcon;
        public UIButton button;
        public GameObject obj;
        public _WorldServer ser;

        public _Server(Transform trans)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            name = trans.FindChild("Name").GetComponent<UILabel>();
            status = trans.FindChild("Status").GetComponent<UILabel>();
            newIcon = trans.FindChild("New").GetComponent<UISprite>();
        }

        /// <summary>
        /// A null world hides the entry; otherwise the entry is shown and the "New" badge follows
        /// newServer.
        /// </summary>
        public void Reset(_WorldServer ser)
        {
            this.ser = ser;

            if (ser != null)
            {
                obj.SetActive(true);

                name.text = ser.name;
                status.text = ser.getState();

                if (ser.newServer)
                {
                    newIcon.gameObject.SetActive(true);
                }
                else
                {
                    newIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                obj.SetActive(false);
            }
        }
    }
}
