/*
 * Drives the new-account screen. Awake fills the head icons from the Hero_Show table, preselects
 * the first, subscribes to the registration result events and hides the Pro_Login object. Register
 * checks the typed name for emptiness and banned words, then sends it with the selected head
 * index. A finish event moves on to hero selection, and a fail event clears the name field.
 * RegisterGenName builds a random name from the Gen_Name table.
 */
using UnityEngine;
using System.Collections;

public class GUIRegister : GUIBase
{
    private DBCItem _LoginConfigDBC;
    private DBCItem _GenNameDBC;

    public UIButton _RegisterAction;
    public UIButton _RegisterGenName;

    public UIInput _RegisterName;
    public UIButton[] _RegisterIcons;

    private int _RegisterCurrent = -1;

    private GameObject _LoginPanel;

    void Awake()
    {
        _LoginConfigDBC = DBCManager.getDBC("Hero_Show");
        _GenNameDBC = DBCManager.getDBC("Gen_Name");

        for (int i = 0; i < _RegisterIcons.Length; i++)
        {
            _RegisterIcons[i].onClick = SelectHead;
            _RegisterIcons[i].onClickArg = i;
            // Each icon sprite comes from the Hero_Show row whose index column equals the button
            // index.
            _RegisterIcons[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteNameEx = _LoginConfigDBC.findValue("user_icon", "index", i.ToString()).strVal();
            _RegisterIcons[i].transform.FindChild("Selected").gameObject.SetActive(false);
        }

        _RegisterAction.onClick = Register;
        _RegisterGenName.onClick = RegisterGenName;

        SelectHead(0);

        EventSystem.NotifyEvent("GUI_REGISTE_FINISH", OnEvent);
        EventSystem.NotifyEvent("GUI_REGISTE_FAIL", OnEvent);

        _LoginPanel = GameObject.Find("Pro_Login");
        if (_LoginPanel != null)
        {
            _LoginPanel.SetActive(false);
        }
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_REGISTE_FINISH", OnEvent);
        EventSystem.RemoveEvent("GUI_REGISTE_FAIL", OnEvent);
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_REGISTE_FINISH":
                GameData.Login.EnterSelectHero();
                break;
            case "GUI_REGISTE_FAIL":
                _RegisterName.text = string.Empty;
                break;
        }
    }

    private void SelectHead(object arg)
    {
        // -1 means no head is selected yet, so there is no previous marker to clear.
        if (_RegisterCurrent != -1)
        {
            _RegisterIcons[_RegisterCurrent].transform.FindChild("Selected").gameObject.SetActive(false);
        }
        _RegisterCurrent = (int)arg;
        _RegisterIcons[_RegisterCurrent].transform.FindChild("Selected").gameObject.SetActive(true);
    }

    private void Register(object arg)
    {
        // An empty name is rejected with message 1005 and nothing is sent.
        if (_RegisterName.text == string.Empty)
        {
            GameData.Message.OpenMessage(1005);
            return;
        }

        // 检查屏蔽字
        if (!GameData.CheckBanWord(_RegisterName.text))
        {
            GameData.Message.OpenMessage("49");//名字不能不能包含屏蔽字
            return;
        }

        // The nickname is stored locally right after the request, before any finish or fail event
        // arrives.
        GameData.UserInfo.RequestRegisterUser(_RegisterName.text, _RegisterCurrent);

        GameData.UserInfo.setNickName(_RegisterName.text);
    }

    private void RegisterGenName(object arg)
    {
        string name = string.Empty;
        // Two independent record indexes are drawn in 0 to count-1, so the first and last names
        // usually come from different records, e.g. 3 and 7.
        int ran1 = Random.Range(0, _GenNameDBC.getRecordCount());
        int ran2 = Random.Range(0, _GenNameDBC.getRecordCount());
        name += _GenNameDBC.getRecord(ran1).get("first_name").strVal();
        name += _GenNameDBC.getRecord(ran2).get("last_name").strVal();
        _RegisterName.text = name;
    }
}
