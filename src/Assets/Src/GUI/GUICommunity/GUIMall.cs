/*
 * Builds a shop screen with three tabbed lists (resource, item, mechanism) from the records of the
 * "Mall" table, one instantiated row per record, and sends purchases through a quantity picker.
 * Awake sorts each record into a list by its "class" column, lays the rows out side by side, then
 * shows the resource tab. The tab handlers fade the chosen list in and the others out, and
 * DisableSelf deactivates a list once its fade has played back to zero. Clicking a row stores it
 * in _CurrentItem and opens GUINumSelect; a later GUI_USERINFO_REFRESH event uses that stored row
 * to pick which list to recount and which sound to play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIMall : GUIBase
{
    /// <summary>
    /// Played on GUI_USERINFO_REFRESH, chosen by the class of the last clicked row: 0 resource, 1
    /// item, 2 mechanism.
    /// </summary>
    public AudioClip m_AudioResourceGet;
    public AudioClip m_AudioItemGet;
    public AudioClip m_AudioMechanismGet;

    /// <summary>
    /// Tab containers: each is the parent of its rows, carries that tab's UIDraggablePanel, and is
    /// played forward to show and in reverse to hide.
    /// </summary>
    public TweenAlpha m_ListResource;
    public TweenAlpha m_ListItem;
    public TweenAlpha m_ListMechanism;

    public UIButton m_VIP;
    public UIButton m_ToResource;
    public UIButton m_ToItem;
    public UIButton m_ToMechanism;

    public UIButton m_Pay;

    public UIDragPanelContents m_Dragger;

    private TweenAlpha _LastInterface;
    /// <summary>
    /// Index of the shown tab (0 resource, 1 item, 2 mechanism), returned by GetCurrentInterface.
    /// </summary>
    private int _CurrentInterface;

    /// <summary>
    /// Row last clicked in ClickMall; OnEvent reads its class and does nothing while it is null.
    /// </summary>
    private _MallItem _CurrentItem;

    /// <summary>
    /// Rows per tab in table order; a row's index in its list sets its x position in Awake.
    /// </summary>
    List<_MallItem> _ListResource = new List<_MallItem>();
    List<_MallItem> _ListItem = new List<_MallItem>();
    List<_MallItem> _ListMechanism = new List<_MallItem>();

    /// <summary>
    /// Row prefabs indexed by the record's class value, so entries 0 to 2 must exist.
    /// </summary>
    public GameObject[] _MallListModels;

    /// <summary>
    /// Wraps one instantiated row: caches its child widgets, fills them from a Mall record, and
    /// tracks how many of the product the player owns against the product's limit.
    /// </summary>
    class _MallItem
    {

        public UISprite icon;
        public UISprite priceIcon;

        public UILabel price;
        public UILabel name;
        public UILabel description;
        public UIButton button;
        public UIButton buy;

        public UISprite discount;
        public UISprite iconbk;
        public UISprite status;

        public UILabel num;

        public GameObject obj;
        public int id;
        public DBCRecord record;
        public int currentNum;

        /// <summary>
        /// A maxNum of 0 means no limit: the count is shown without "/max" and ClickMall offers up
        /// to 99.
        /// </summary>
        public int maxNum;

        bool isShowInfo = false;

        private OnClick orgEvent;

        private object orgEventArg;

        private Unit un;

        static Dictionary<string, int> hm;

        /// <summary>
        /// Finds each widget by its fixed child name; the status sprite sits under a child of the
        /// same name, so the row prefab must keep that hierarchy or the lookups fail.
        /// </summary>
        public _MallItem(Transform trans)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            icon = trans.FindChild("GUIMallList_Icon").GetComponent<UISprite>();
            priceIcon = trans.FindChild("GUIMallList_PriceIcon").GetComponent<UISprite>();
            price = trans.FindChild("GUIMallList_Price").GetComponent<UILabel>();
            name = trans.FindChild("GUIMallList_Name").GetComponent<UILabel>();
            description = trans.FindChild("GUIMallList_Description").GetComponent<UILabel>();
            buy = trans.FindChild("GUIMallList_Buy").GetComponent<UIButton>();
            num = trans.FindChild("GUIMallList_Num").GetComponent<UILabel>();

            discount = trans.FindChild("GUIMallList_Discount").GetComponent<UISprite>();
            iconbk = trans.FindChild("GUIMallList_IconBK").GetComponent<UISprite>();
            status = trans.FindChild("GUIMallList_Status").FindChild("GUIMallList_Status").GetComponent<UISprite>();
        }

        public void Reset(DBCRecord record)
        {
            this.record = record;
            id = record.get("tid").intVal();
            // The quality's prefix from GameData.ItemQuality is put before the localized name, and
            // "[-]" closes it as an NGUI color tag.
            name.text = GameData.ItemQuality[record.get("quality").intVal()] + Dic.get(record.get("dic_name").strVal()) + "[-]";
            icon.spriteNameEx = record.get("icon").strVal();
            description.text = Dic.get(record.get("dic_desc").strVal());

            // A "safetime" product is limited to one; other types take max_num from the table,
            // where 0 means unlimited.
            if (record.get("type").strVal() == "safetime")
            {
                maxNum = 1;
            }
            else
            {
                maxNum = record.get("max_num").intVal();
            }

            // RefreshNum formats the count with maxNum, so it has to run after the limit is set.
            RefreshNum();
            discount.spriteName = "UI_ICON_shangcheng_" + record.get("discount").strVal();
            iconbk.color = GameData.QualityColor[record.get("quality").intVal()];

            // Status 0 hides the badge's parent object; 1 and 2 each pick a badge sprite; any
            // other value keeps the prefab's sprite.
            switch (record.get("status").intVal())
            {
                case 0:
                    status.transform.parent.gameObject.SetActive(false);
                    break;
                case 1:
                    status.spriteName = "UI_BK_panel_shangcheng_biaozhi_xin";
                    break;
                case 2:
                    status.spriteName = "UI_BK_panel_shangcheng_biaozhi_re";
                    break;
            }
            // Currency picks both the price icon and the column the price is read from: 0 money, 1
            // gold, 2 jade, 3 exploit, 4 bless, the last two with no icon. ClickMall later parses
            // price.text as an int, so that column must hold a plain integer.
            switch (record.get("currency").intVal())
            {
                case 0:
                    priceIcon.spriteName = "UI_juwai_yuanbao";
                    price.text = record.get("money").strVal();
                    break;
                case 1:
                    priceIcon.spriteName = "UI_shangcheng_jinqian";
                    price.text = record.get("gold").strVal();
                    break;
                case 2:
                    priceIcon.spriteName = "UI_juwai_yu";
                    price.text = record.get("jade").strVal();
                    break;
                case 3:
                    priceIcon.spriteName = string.Empty;
                    price.text = record.get("exploit").strVal();
                    break;
                case 4:
                    priceIcon.spriteName = string.Empty;
                    price.text = record.get("bless").strVal();
                    break;
            }
        }

        /// <summary>
        /// Recounts ownership from live game state: "item" counts bag items with the record's code,
        /// and "unit" reads the num of the tactic arm unit with that code, 0 if there is none. Any
        /// other type hides the count label and leaves currentNum unchanged.
        /// </summary>
        public void RefreshNum()
        {
            switch (record.get("type").strVal())
            {
                case "item":
                    currentNum = GameData.Bag.GetItemNumByCode(record.get("code").intVal());
                    // For example, with 3 owned and maxNum 10 the label shows the "mall_have" text
                    // followed by "3/10"; with maxNum 0 it shows just "3".
                    num.text = Dic.get("mall_have") + currentNum.ToString() + (maxNum == 0 ? string.Empty : ("/" + maxNum.ToString()));
                    break;
                case "unit":
                   un = GameData.Tactic.TacticArm.GetUnitByID(record.get("code").intVal());
                   currentNum = un == null ? 0 : un.num;
                   num.text = Dic.get("mall_have") + currentNum.ToString() + (maxNum == 0 ? string.Empty : ("/" + maxNum.ToString()));
                    break;
                default:
                    num.gameObject.SetActive(false);
                    break;
            }
        }
    }


    static Dictionary<string, int> hl;

    /// <summary>
    /// Runs once: wires the buttons and fade callbacks, builds a row for every Mall record, sets
    /// drag scrolling per tab, then opens the resource tab.
    /// </summary>
    private void Awake()
    {
        DBCItem mall = DBCManager.getDBC("Mall");

        m_ToResource.onClick = ToResource;
        m_ToItem.onClick = ToItem;
        m_ToMechanism.onClick = ToMechanism;
        // Each list deactivates itself after fading out; see DisableSelf.
        m_ListResource.onFinished = DisableSelf;
        m_ListItem.onFinished = DisableSelf;
        m_ListMechanism.onFinished = DisableSelf;

        m_Pay.onClick = Pay;

        m_VIP.onClick = GoToVIP;


        for (int i = 0; i < mall.getRecordCount(); i++)
        {
            List<_MallItem> currentList = null;
            Transform listTrans = null;

            // The class value picks the tab (0 resource, 1 item, 2 mechanism) and also indexes
            // _MallListModels.
            int k = mall.getRecord(i).get("class").intVal();

            switch (k)
            {
                case 0:
                    currentList = _ListResource;
                    listTrans = m_ListResource.transform;
                    break;
                case 1:
                    currentList = _ListItem;
                    listTrans = m_ListItem.transform;
                    break;
                case 2:
                    currentList = _ListMechanism;
                    listTrans = m_ListMechanism.transform;
                    break;
                default:
                    Logger.LogError("erro " + mall.getRecord(i).get("class").intVal());
                    break;
            }

            GameObject listModel = (GameObject)Instantiate(_MallListModels[k]);
            _MallItem item = new _MallItem(listModel.transform);
            listModel.transform.parent = listTrans;
            // Rows sit 180 apart starting at x = -268: the third row of a tab (Count 2) lands at
            // -268 + 360 = 92.
            listModel.transform.localPosition = new Vector3(-268 + currentList.Count * 180, 22, 0);
            listModel.gameObject.SetActive(true);
            // Set after parenting, because assigning a parent keeps world scale and can alter the
            // local scale.
            listModel.transform.localScale = Vector3.one;
            item.Reset(mall.getRecord(i));
            // The row passes itself as the click argument so ClickMall knows which product was
            // picked.
            item.button.onClick = ClickMall;
            item.button.onClickArg = item;
            currentList.Add(item);
        }


        // A tab with fewer than five rows gets no drag scrolling; five or more enables it.
        if (_ListItem.Count < 5)
        {
            m_ListItem.GetComponent<UIDraggablePanel>().enabled = false;
        }
        else
        {
            m_ListItem.GetComponent<UIDraggablePanel>().enabled = true;
        }
        if (_ListResource.Count < 5)
        {
            m_ListResource.GetComponent<UIDraggablePanel>().enabled = false;
        }
        else
        {
            m_ListResource.GetComponent<UIDraggablePanel>().enabled = true;
        }
        if (_ListMechanism.Count < 5)
        {
            m_ListMechanism.GetComponent<UIDraggablePanel>().enabled = false;
        }
        else
        {
            m_ListMechanism.GetComponent<UIDraggablePanel>().enabled = true;
        }

        // Opens the resource tab as the initial view; the argument is not used.
        ToResource(null);
    }

    /// <summary>
    /// Registers OnEvent for both events while the shop is enabled; OnDisable removes them, and
    /// OnEvent acts only on GUI_USERINFO_REFRESH.
    /// </summary>
    void OnEnable()
    {
        EventSystem.NotifyEvent("GUI_NUMSELECT_ONOPEN", new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("GUI_USERINFO_REFRESH", new EventDelegate(OnEvent));
    }

    private void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_USERINFO_REFRESH", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("GUI_NUMSELECT_ONOPEN", new EventDelegate(OnEvent));
    }

    /// <summary>
    /// On a user-info refresh after a row has been clicked, recounts ownership in that row's tab
    /// and plays the tab's sound. For the resource tab only the sound plays, as its rows are not
    /// recounted.
    /// </summary>
    private void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_USERINFO_REFRESH":

                if (_CurrentItem == null)
                {
                    return;
                }
                switch (_CurrentItem.record.get("class").intVal())
                {
                    case 0:
                        NGUITools.PlaySound(m_AudioResourceGet, GameData.Config.getUIVolume());
                        break;
                    case 1:
                        for (int i = 0; i < _ListItem.Count; i++)
                        {
                            _ListItem[i].RefreshNum();
                        }
                        NGUITools.PlaySound(m_AudioItemGet, GameData.Config.getUIVolume());
                        break;
                    case 2:
                        for (int i = 0; i < _ListMechanism.Count; i++)
                        {
                            _ListMechanism[i].RefreshNum();
                        }
                        NGUITools.PlaySound(m_AudioMechanismGet, GameData.Config.getUIVolume());
                        break;
                    default:
                        break;
                }
                break;
        }
    }


    /// <summary>
    /// Each tab handler follows the same steps: store the tab index, activate the chosen list and
    /// play its fade forward, play the others in reverse, give the chosen tab button the "03"
    /// background and the others "02", and point the shared drag area at the chosen list's panel.
    /// </summary>
    private void ToResource(object arg)
    {
        if (_LastInterface == m_ListResource) return;

        _CurrentInterface = 0;

        // Activated before playing, because DisableSelf deactivates a list once it has faded out.
        m_ListResource.gameObject.SetActive(true);
        m_ListResource.Play(true);
        m_ListItem.Play(false);
        m_ListMechanism.Play(false);

        m_ToResource.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu03";
        m_ToItem.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu02";
        m_ToMechanism.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu02";

        m_Dragger.draggablePanel = m_ListResource.GetComponent<UIDraggablePanel>();
    }
    private void ToItem(object arg)
    {
        if (_LastInterface == m_ListItem) return;

        _CurrentInterface = 1;

        m_ListResource.Play(false);

        m_ListItem.gameObject.SetActive(true);
        m_ListItem.Play(true);
        m_ListMechanism.Play(false);

        m_ToResource.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu02";
        m_ToItem.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu03";
        m_ToMechanism.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu02";

        m_Dragger.draggablePanel = m_ListItem.GetComponent<UIDraggablePanel>();
    }
    private void ToMechanism(object arg)
    {
        if (_LastInterface == m_ListMechanism) return;
        _CurrentInterface = 2;

        m_ListResource.Play(false);
        m_ListItem.Play(false);

        m_ListMechanism.gameObject.SetActive(true);
        m_ListMechanism.Play(true);

        m_ToResource.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu02";
        m_ToItem.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu02";
        m_ToMechanism.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_shangchenganniu03";

        m_Dragger.draggablePanel = m_ListMechanism.GetComponent<UIDraggablePanel>();
    }

    /// <summary>
    /// Refuses a row already at its limit with message 41; otherwise opens GUINumSelect and, once
    /// it is loaded, passes the remaining allowance, id, currency, unit price, the value 1 and the
    /// display name.
    /// </summary>
    private void ClickMall(object arg)
    {
        _CurrentItem = (_MallItem)arg;
        if (_CurrentItem.maxNum != 0 && _CurrentItem.currentNum >= _CurrentItem.maxNum)
        {
            GameData.Message.OpenMessage(41);
            return;
        }
        DBCRecord record = _CurrentItem.record;
        GameObject obj = null;
        GUISystem.Open("GUINumSelect", delegate(GameObject objUI)
        {
            obj = objUI;
            GUINumSelect select = obj.GetComponent<GUINumSelect>();
            // The allowance is the limit minus the owned count, e.g. max 10 with 3 owned allows 7;
            // an unlimited row allows 99. The price comes back from the label text Reset filled.
            select.SetBuy(_CurrentItem.maxNum == 0 ? 99 : (_CurrentItem.maxNum - _CurrentItem.currentNum), _CurrentItem.id, record.get("currency").intVal(), int.Parse(_CurrentItem.price.text), 1, _CurrentItem.name.text);
        });
    }

    /// <summary>
    /// Called when a list's fade finishes; a tweenFactor of 0 means it ended at the start after
    /// playing in reverse, so only lists being hidden are deactivated.
    /// </summary>
    private void DisableSelf(UITweener tweener)
    {
        if (tweener.tweenFactor == 0)
        {
            tweener.gameObject.SetActive(false);
        }
    }
    private void Pay(object arg)
    {
        GUISystem.Open("GUIPay");
    }

    public int GetCurrentInterface()
    {
        return _CurrentInterface;
    }
    /// <summary>
    /// Gives the row object at index in the mechanism tab; index must be less than that list's
    /// count.
    /// </summary>
    public Transform GetObjInMechanism(int index)
    {
        return _ListMechanism[index].obj.transform;
    }
    private void GoToVIP(object arg)
    {
        GUISystem.Open("GUIVIP");
    }
}
