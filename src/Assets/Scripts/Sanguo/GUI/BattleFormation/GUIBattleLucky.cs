/*
 * Runs a panel of five face-down reward cards, where each card's contents come from GameData.Lucky
 * when the panel is enabled. Clicking a card only sends an open request; the card flips when the
 * matching event arrives, and that event also uses up the single chance. After the chance is used,
 * the return button reveals the remaining cards without the "got" mark and starts a five-second
 * countdown that ends in the virtual ReturnLucky. The open-all path works the same way through its
 * own event. _LuckyChance, _OpenCardNum and _ItemList carry the state between the click handlers,
 * the event handler and Update.
 */
using System.Collections;
using UnityEngine;

public class GUIBattleLucky : MonoBehaviour
{
    public UIButton returnButton;
    public UIButton _getAllCard;
    public Transform _TimeCountDown;
    public UILabel _LastTimeLabel;
    public UILabel _LuckChanceLabel;
    public GameObject[] CardList;

    public AudioClip _AudioOpenCard;

    /// <summary>
    /// Opens still allowed; OnEnable sets it back to 1, and clickBox ignores clicks at 0.
    /// </summary>
    protected int _LuckyChance = 1;
    /// <summary>
    /// Seconds left on the countdown; it only runs while _BeginCountDown is true.
    /// </summary>
    protected float _LastTime = 5;
    protected bool _BeginCountDown = false;

    protected ArrayList _ItemList = new ArrayList();
    /// <summary>
    /// Reaches 5 once everything is revealed, which makes OpenRandom do nothing.
    /// </summary>
    protected int _OpenCardNum = 0;

    protected System.Random r = new System.Random();

    /// <summary>
    /// Holds one card's display strings, built from a reward array, and drives the flip tween and
    /// the face-up state of one card transform.
    /// </summary>
    public class ItemCard
    {
        private string itemIcon = string.Empty;
        private string itemQuality = string.Empty;
        private string itemName = string.Empty;
        private string itemNum = string.Empty;

        Transform m_Card;

        TweenRotation m_Tween;

        bool m_IsGet = false;
        bool m_IsOpen = false;

        /// <summary>
        /// iList[0] selects the reward kind and the meaning of the other slots. For kind 0, [1] is
        /// the resource subtype and [2] the amount. For kind 1, [1] is the item id and [2] the
        /// count. For kind 2, [1] is the hero id, [2] the quality index, [3] is passed to Gen and
        /// [4] is the count. For kind 3, [1] is the soldier id and [2] the count. An unknown kind
        /// leaves the display strings empty.
        /// </summary>
        public ItemCard(Transform t, int[] iList)
        {
            m_Card = t;

            switch (iList[0])
            {
                case 0:
                    // An unmatched subtype leaves the icon and name empty but still sets the frame
                    // and amount.
                    switch (iList[1])
                    {
                        case 0:
                            itemIcon = "UI_juwai_yuanbao";
                            itemName = Dic.get("money");
                            break;
                        case 1:
                            itemIcon = "UI_ICON_shangcheng_jinqian01";
                            itemName = Dic.get("gold");
                            break;
                        case 2:
                            itemIcon = "UI_ICON_shangcheng_hunyu01";
                            itemName = Dic.get("jade");
                            break;
                        case 3:
                            itemIcon = "UI_ICON_Exp";
                            itemName = Dic.get("exp");
                            break;
                        case 4:
                            itemIcon = "UI_juwai_youqing";
                            itemName = Dic.get("friendpoint");
                            break;
                        case 5:
                            itemIcon = "UI_ICON_tili";
                            itemName = Dic.get("spirit");
                            break;
                        case 6:
                            itemIcon = "UI_ICON_jiangling";
                            itemName = Dic.get("hufu");
                            break;
                        case 7:
                            itemIcon = "UI_ICON_hunzhi";
                            itemName = Dic.get("soulvalue");
                            break;
                        case 8:
                            itemIcon = "UI_ICONS_gongxun";
                            itemName = Dic.get("honour");
                            break;
                    }
                    itemQuality = "UI_ICON_daojubeiban02";
                    // Large amounts are shown in units of ten thousand with integer division:
                    // 250000 gives "x25" plus the suffix, and 123456 gives "x12".
                    if (iList[2] >= 100000)
                    {
                        int num = iList[2] / 10000;
                        itemNum = "x" + num + Dic.get("resource_wan");
                    }
                    else
                    {
                        itemNum = "x" + iList[2];
                    }
                    break;
                case 1:
                    Item _item = Item.Gen(0, iList[1], iList[2]);
                    itemIcon = _item.getIcon();
                    itemName = GameData.ItemQuality[_item.getQuality()] + _item.getDicName();
                    itemQuality = GameData.QualityIcon[_item.getQuality()];
                    itemNum = "x" + iList[2];
                    break;
                case 2:
                    BaseInfo _hero = BaseInfo.Gen(0, iList[1], iList[3]);
                    itemIcon = _hero.GetIcon();
                    itemName = _hero.GetName();
                    itemQuality = GameData.QualityIcon[iList[2]];
                    itemNum = "x" + iList[4];
                    break;
                case 3:
                    BaseInfo _soldier = BaseInfo.Gen(1, iList[1], 1);
                    itemIcon = _soldier.GetIcon();
                    itemName = _soldier.GetName();
                    itemQuality = "UI_ICON_dikuang_xia01";
                    itemNum = "x" + iList[2];
                    break;
            }
            m_Tween = m_Card.GetComponent<TweenRotation>();
            // The card flips only through this callback, so the tween must exist on the card
            // transform.
            m_Tween.onFinished = OnTweenFinish;
        }

        public void Hide()
        {
            m_Card.FindChild("GUIBag_Back").GetComponent<UISprite>().spriteName = "UI_BK_kapian01";
            m_Card.FindChild("GUIBag_Icon").gameObject.SetActive(false);
            m_Card.FindChild("GUIBag_Name").gameObject.SetActive(false);
            m_Card.FindChild("GUIBag_Quality").gameObject.SetActive(false);
            m_Card.FindChild("GUIBag_Get").gameObject.SetActive(false);
            m_Card.FindChild("GUIBag_ItemNum").gameObject.SetActive(false);
            m_Card.FindChild("GUIBag_BackK").gameObject.SetActive(false);
            m_Card.GetComponent<UIButton>().isEnabled = true;
            m_IsGet = false;
            m_IsOpen = false;
        }

        /// <summary>
        /// Fills the icon, frame, name and amount for the current reward and hides the icon, frame
        /// and name so the card starts face-down; the amount label's visibility is left as it is.
        /// </summary>
        public void Reset()
        {
            UISprite _sprite = null;
            _sprite = m_Card.FindChild("GUIBag_Icon").GetComponent<UISprite>();
            _sprite.spriteNameEx = itemIcon;
            _sprite.depth = 6;
            _sprite.transform.localScale = new Vector3(56, 56, 1);
            _sprite.gameObject.SetActive(false);

            _sprite = m_Card.FindChild("GUIBag_Quality").GetComponent<UISprite>();
            _sprite.spriteNameEx = itemQuality;
            _sprite.depth = 5;
            _sprite.transform.localScale = new Vector3(62, 62, 1);
            _sprite.gameObject.SetActive(false);
            m_Card.FindChild("GUIBag_Name").GetComponent<UILabel>().text = itemName;
            m_Card.FindChild("GUIBag_Name").gameObject.SetActive(false);
            m_Card.FindChild("GUIBag_ItemNum").GetComponent<UILabel>().text = itemNum;
        }

        /// <summary>
        /// isget decides whether the "got" marker appears when the card turns face-up; the button
        /// is disabled so the same card cannot be opened twice.
        /// </summary>
        public void Open(bool isget)
        {
            m_IsOpen = true;
            m_IsGet = isget;
            m_Tween.Toggle();
            m_Card.GetComponent<UIButton>().isEnabled = false;
        }

        /// <summary>
        /// Only the forward end (factor 1) reveals the face and plays the tween back; the callback
        /// that fires when the reverse play ends at factor 0 does nothing.
        /// </summary>
        public void OnTweenFinish(UITweener tween)
        {
            if (tween.tweenFactor == 1)
            {
                tween.Toggle();
                m_Card.Find("GUIBag_Back").GetComponent<UISprite>().spriteName = "UI_BK_kapian02";
                m_Card.Find("GUIBag_Icon").gameObject.SetActive(true);
                m_Card.Find("GUIBag_Name").gameObject.SetActive(true);
                m_Card.Find("GUIBag_Quality").gameObject.SetActive(true);
                m_Card.Find("GUIBag_BackK").gameObject.SetActive(true);
                m_Card.Find("GUIBag_ItemNum").gameObject.SetActive(true);
                if (m_IsGet)
                {
                    m_Card.Find("GUIBag_Get").gameObject.SetActive(true);
                }
            }
        }

        public bool isOpen()
        {
            return m_IsOpen;
        }
    }

    /// <summary>
    /// Every card button passes its index, 0 to 4, to clickBox, so CardList needs at least five
    /// entries. Before any card is opened, the return button opens a random card.
    /// </summary>
    protected void Start()
    {
        for (int i = 0; i < 5; i++)
        {
            CardList[i].GetComponent<UIButton>().onClick = clickBox;
            CardList[i].GetComponent<UIButton>().onClickArg = i;
            CardList[i].GetComponent<UIButton>().isEnabled = true;
        }
        returnButton.onClick = OpenRandom;
        _getAllCard.onClick = OpenAllCard;
        EventSystem.NotifyEvent("GUI_BATTELUCKY_OPENBOX", OnEvent);
        EventSystem.NotifyEvent("GUI_BATTELUCKY_OPENBOX_ALL", OnEvent);
    }

    /// <summary>
    /// Runs on every activation, so each showing starts with one chance, no countdown and freshly
    /// built cards.
    /// </summary>
    protected void OnEnable()
    {
        _LuckyChance = 1;
        _LastTime = 5;
        _OpenCardNum = 0;
        _BeginCountDown = false;
        _LuckChanceLabel.text = _LuckyChance.ToString();
        ResetItemIcon();
    }

    /// <summary>
    /// The label is rewritten only when the whole second changes; for example, 3.7 to 3.2 keeps
    /// "3". When time runs out the countdown stops first, so ReturnLucky is called only once.
    /// </summary>
    protected void Update()
    {
        if (_BeginCountDown)
        {
            _LastTime -= Time.deltaTime;
            if (_LastTime <= 0)
            {
                _LastTimeLabel.text = "0" ;
                _BeginCountDown = false;
                ReturnLucky(0);
            }
            else
            {
                int showTime = Mathf.FloorToInt(_LastTime);
                if (_LastTimeLabel.text != showTime.ToString())
                {
                    _LastTimeLabel.text = showTime.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Unregisters the handlers added in Start so events do not reach a destroyed panel.
    /// </summary>
    protected void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_BATTELUCKY_OPENBOX", OnEvent);
        EventSystem.RemoveEvent("GUI_BATTELUCKY_OPENBOX_ALL", OnEvent);
    }

    protected void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_BATTELUCKY_OPENBOX":
                OpenCard(args);
                NGUITools.PlaySound(_AudioOpenCard, GameData.Config.getUIVolume());
                break;
            case "GUI_BATTELUCKY_OPENBOX_ALL":
                GetAllCard();
                NGUITools.PlaySound(_AudioOpenCard, GameData.Config.getUIVolume());
                break;
        }
    }

    /// <summary>
    /// Rebuilds all five cards from GameData.Lucky.GetCardItem(i), so it must run after that data
    /// is ready for this showing.
    /// </summary>
    protected void ResetItemIcon()
    {
        _ItemList.Clear();
        for (int i = 0; i < 5; ++i)
        {
            ItemCard _item = new ItemCard(CardList[i].transform, GameData.Lucky.GetCardItem(i));
            _item.Reset();
            _ItemList.Add(_item);
        }
    }

    /// <summary>
    /// 打开卡片
    /// 用于展示服务器发来的结果
    /// </summary>
    /// <param name="arr"></param>
    protected void OpenCard(ArrayList arr)
    {
        // arr[0] is the card index sent by the event; it indexes _ItemList directly.
        int index = (int)arr[0];
        ItemCard _item = (ItemCard)_ItemList[index];
        _item.Open(true);
        _OpenCardNum++;

        _LuckyChance -= 1;
        _LuckChanceLabel.text = _LuckyChance.ToString();
        // With the chance used, the return button changes from picking a random card to revealing
        // the rest.
        if (_LuckyChance == 0)
        {
            returnButton.onClick = ReturnOpenAll;
            returnButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("Lucky_Return");
        }
    }

    /// <summary>
    /// Only sends a request and changes no local state; the card flips later in OpenCard.
    /// </summary>
    protected virtual void clickBox(object arg)
    {
        if (_LuckyChance == 0)
        {
            return;
        }
        GameData.Lucky.RequestOpenBattleCard((int)arg);
        Logger.LogInfo("SendClickBox --------------------------------");
    }

    protected virtual void OpenAllCard(object arg)
    {
        // Shows message 57, passing RequestOpenAllBattleCard as its callback; the cards open only
        // when the OPENBOX_ALL event arrives.
        GameData.Message.OpenMessage(57, null, GameData.Lucky.RequestOpenAllBattleCard);
    }

    /// <summary>
    /// Handles the server's open-all reply: every closed card is opened as gained, and the
    /// countdown starts toward ReturnLucky.
    /// </summary>
    protected void GetAllCard()
    {
        returnButton.onClick = ReturnLucky;
        returnButton.transform.Find("Label").GetComponent<UILabel>().text = Dic.get("Lucky_Return");
        _TimeCountDown.gameObject.SetActive(true);
        _BeginCountDown = true;
        // Setting 5 here blocks OpenRandom from sending further requests.
        _OpenCardNum = 5;
        foreach (ItemCard iCard in _ItemList)
        {
            if (!iCard.isOpen())
            {
                iCard.Open(true);
            }
        }
    }

    /// <summary>
    /// Reveals the leftover cards without the "got" mark, disables open-all and starts the
    /// countdown.
    /// </summary>
    protected void EndOpenAll()
    {
        returnButton.onClick = ReturnLucky;
        _getAllCard.isEnabled = false;
        _TimeCountDown.gameObject.SetActive(true);
        _BeginCountDown = true;
        _OpenCardNum = 5;
        foreach (ItemCard iCard in _ItemList)
        {
            if (!iCard.isOpen())
            {
                iCard.Open(false);
            }
        }
    }

    protected void OpenRandom(object arg)
    {
        if (_OpenCardNum == 5)
        {
            return;
        }

        // Next(0, 4) gives 0 to 3 steps to walk through the closed cards.
        int rNum = r.Next(0, 4);
        int num = 0;
        ArrayList aList = new ArrayList();
        for (int i = 0; i < 5; ++i)
        {
            ItemCard itemCard = (ItemCard)_ItemList[i];
            if (!itemCard.isOpen())
            {
                aList.Add(i);
            }
        }

        // Steps cyclically through the closed indices. For example, with closed cards [1, 3, 4]
        // and rNum 3, num goes 1, 2, 0, which picks card 1.
        for (int i = 0; i < rNum; ++i)
        {
            num++;
            if (num == aList.Count)
            {
                num = 0;
            }
        }
        num = (int)aList[num];
        // Goes through clickBox, so it does nothing once the chance is used.
        clickBox(num);
    }

    /// <summary>
    /// Called when the countdown ends and, after open-all, from the return button; the body here is
    /// empty and virtual.
    /// </summary>
    protected virtual void ReturnLucky(object arg)
    {
    }

    protected void ReturnOpenAll(object arg)
    {
        EndOpenAll();
    }
}
