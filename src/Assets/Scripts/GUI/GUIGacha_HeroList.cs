/*
 * Shows the gacha results as a scrolling list of up to 20 hero rows and animates each newly drawn
 * hero into it. A "GUI_GACHA_ADD" event starts a chain of callbacks wired in Awake. Add moves the
 * new row toward the flash effect, ShowNew starts the flash, ChangeParent moves the row into the
 * list, MoveAll shifts the list down one row, and UnLockA runs at the end. While the animation
 * runs, two lock flags keep the list from being dragged. One flag is released when the list tween
 * finishes and the other by a "GUI_GACHA_UNLOCK" event. Clicking a row toggles a description panel
 * for that hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIGacha_HeroList : MonoBehaviour
{
    public AudioClip m_AudioFlash;

    public UIDraggablePanel m_HeroList;
    public SpringPanel m_ListSpring;
    public TweenPosition m_MoveAll;
    public TweenGlobalPosition m_MoveNew;
    public TweenAlpha m_ShowNew;
    public Effect_Gacha_Flash m_GachaFlash;

    //Desc
    public UILabel m_Desc;
    public TweenAlpha m_AlphaDesc;
    public UISprite m_DescQuality;

    //Item
    public UILabel m_ItemNum;

    /// <summary>
    /// Row built for the hero currently being animated, kept so ChangeParent can move it into the
    /// list once the flash appears.
    /// </summary>
    private _HeroInfo _NewHero;
    /// <summary>
    /// Number of rows created since the last Refresh; it sets each new row's vertical offset and
    /// keeps growing even after the tracked list drops old rows.
    /// </summary>
    private int _PosCount = 0;

    /// <summary>
    /// Hero whose description is showing, or null when the panel is hidden; ShowHero compares
    /// against it so a second click on the same hero hides the panel.
    /// </summary>
    private HeroInfo _DescHero = null;

    private List<_HeroInfo> _HeroInfos = new List<_HeroInfo>();

    /// <summary>
    /// _LockA is released when the list-shift tween finishes and _LockB by the unlock event;
    /// dragging is re-enabled only when both are clear.
    /// </summary>
    private bool _LockA, _LockB;

    void Awake()
    {
        EventSystem.NotifyEvent("GUI_GACHA_ADD", new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("GUI_GACHA_REFRESH", new EventDelegate(OnEvent));
        EventSystem.NotifyEvent("GUI_GACHA_UNLOCK", new EventDelegate(OnEvent));

        // The tween callbacks form one chain per added hero: move finishes, then flash, then
        // reparent on appear, then list shift on flash end, then unlock A.
        m_MoveNew.onFinished = ShowNew;
        m_MoveAll.onFinished = UnLockA;
        m_GachaFlash.onApear = ChangeParent;
        m_GachaFlash.onFinish = MoveAll;
    }

    void OnEnable()
    {
        RefreshItem();
        Refresh();

        EventSystem.NotifyEvent("GUI_BAG_REFRESHMAIN", new EventDelegate(OnEvent));
    }

    void OnDisable()
    {
        m_MoveNew.enabled = false;
        m_ShowNew.enabled = false;
        m_GachaFlash.gameObject.SetActive(false);
        m_ShowNew.GetComponent<UISprite>().color = new Color32(0xff, 0xff, 0xff, 0x00);

        // Hides the description panel so a stale description is not shown when the view is opened
        // again.
        m_AlphaDesc.GetComponent<UIPanel>().alpha = 0;

        EventSystem.RemoveEvent("GUI_BAG_REFRESHMAIN", new EventDelegate(OnEvent));

        // Clears both locks so an animation cut off by disabling cannot leave the list
        // undraggable.
        _LockA = _LockB = false;
        CheckLock();
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_GACHA_ADD", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("GUI_GACHA_REFRESH", new EventDelegate(OnEvent));
        EventSystem.RemoveEvent("GUI_GACHA_UNLOCK", new EventDelegate(OnEvent));
    }

    void Start()
    {
        // Start runs after the first OnEnable; this captures the row's resting world position so
        // every Add tween starts from the same place.
        m_MoveNew.from = m_MoveNew.transform.position;
    }

    public GameObject _HeroListModel;

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_GACHA_ADD":
                Lock();
                Add((HeroInfo)args[0]);
                // Fades out the previous description before switching _DescHero to the new hero
                // and fading back in.
                m_AlphaDesc.Play(false);
                _DescHero = (HeroInfo)args[0];
                ShowHeroDesc();
                break;
            case "GUI_GACHA_REFRESH":
                Refresh();
                break;
            case "GUI_GACHA_UNLOCK":
                UnLockB();
                break;
            case "GUI_BAG_REFRESHMAIN":
                RefreshItem();
                break;
        }
    }

    void RefreshItem()
    {
        m_ItemNum.text = GameData.Bag.GetItemNumByCode(100009).ToString();
    }

    void Refresh()
    {
        // Destroy is deferred until the end of the frame, so the child count does not change
        // during this loop.
        for (int i = 0; i < m_MoveAll.transform.GetChildCount(); ++i)
        {
            Destroy(m_MoveAll.transform.GetChild(i).gameObject);
        }
        _HeroInfos.Clear();
        _PosCount = 0;
        m_ListSpring.target = Vector3.zero;
        m_ListSpring.enabled = true;
        m_MoveAll.enabled = false;
        m_MoveAll.Reset();
        m_MoveAll.transform.localPosition = Vector3.zero;
        // _HeroInfos was just cleared, so this builds one row per gacha hero, and AddNew caps the
        // tracked rows at 20.
        for (int i = _HeroInfos.Count; i < GameData.Gacha.heroList.Count; ++i)
        {
            AddNew(m_MoveAll.transform);
        }
        
        // Fills the rows in reverse, so the first (top) row shows the newest hero. With 3 heroes,
        // row 0 gets heroList[2] and row 2 gets heroList[0].
        for (int i = 0; i < _HeroInfos.Count; ++i)
        {
            _HeroInfos[i].Reset(GameData.Gacha.heroList[_HeroInfos.Count - i - 1]);
        }
    }

    void Add(HeroInfo info)
    {
        // The target keeps the row's own z and takes only the flash's x and y, so the row slides
        // in the plane without changing depth.
        m_MoveNew.to = new Vector3(m_GachaFlash.transform.position.x, m_GachaFlash.transform.position.y, m_MoveNew.transform.position.z);

        m_ListSpring.target = Vector3.zero;
        m_ListSpring.enabled = true;

        // AddNew gives the row an offset based on _PosCount, but it sits under the flash and is
        // zeroed right after. It stays hidden until ChangeParent shows it when the flash appears.
        _NewHero = AddNew(m_GachaFlash.transform);
        _NewHero.obj.transform.localPosition = Vector3.zero;
        _NewHero.Reset(info);
        _NewHero.obj.SetActive(false);

        m_MoveNew.Reset();
        m_MoveNew.Play(true);

        m_ShowNew.Reset();
        m_ShowNew.Play(true);
    }

    void ShowNew(UITweener tweener)
    {
        m_ShowNew.Play(false);
        m_GachaFlash.gameObject.SetActive(true);
        NGUITools.PlaySound(m_AudioFlash, GameData.Config.getUIVolume());
    }

    void ChangeParent()
    {
        _NewHero.obj.SetActive(true);
        // Setting transform.parent keeps the world position, so the row stays where the flash is
        // and then moves with the list when MoveAll shifts it.
        _NewHero.obj.transform.parent = m_MoveAll.transform;
    }

    void MoveAll()
    {
        m_MoveAll.from = m_MoveAll.transform.localPosition;
        // Shifts the whole list down by one row height (108), which makes room at the top where
        // the new row was placed.
        m_MoveAll.to = m_MoveAll.from + new Vector3(0, -108, 0);
        m_MoveAll.Reset();
        m_MoveAll.Play(true);
    }

    void Lock()
    {
        _LockA = _LockB = true;
        CheckLock();
    }

    void UnLockA(UITweener tweener)
    {
        _LockA = false;
        CheckLock();
    }

    void UnLockB()
    {
        _LockB = false;
        CheckLock();
    }

    void CheckLock()
    {
        // Disabling the draggable panel also makes ShowHero ignore clicks, because ShowHero checks
        // m_HeroList.enabled.
        if (_LockA || _LockB)
        {
            m_HeroList.enabled = false;
        }
        else
        {
            m_HeroList.enabled = true;
        }
    }

    _HeroInfo AddNew(Transform parent)
    {
        // Only the oldest tracked entry is removed once 20 are held; the row's GameObject is not
        // destroyed here.
        if (_HeroInfos.Count == 20)
        {
            _HeroInfos.RemoveAt(0);
        }

        _HeroInfo obj = null;

        GameObject objNew = (GameObject)Instantiate(_HeroListModel);
        objNew.transform.parent = parent;
        // Rows are stacked 108 units apart from y = 74, so the first three rows sit at 74, -34 and
        // -142.
        objNew.transform.localPosition = new Vector3(0, 74 - _PosCount * 108, 0);
        ++_PosCount;
        objNew.SetActive(true);
        objNew.transform.localScale = Vector3.one;

        obj = new _HeroInfo(objNew.transform);

        if (parent != m_MoveNew)
        {
            _HeroInfos.Add(obj);
        }
        // The click argument is set in _HeroInfo.Reset, so ShowHero receives the HeroInfo bound to
        // the row.
        obj.button.onClick = ShowHero;

        return obj;
    }

    void ShowHero(object arg)
    {
        // Clicks arrive with a null argument before Reset is called, and they are ignored while
        // the list is locked by an animation.
        if (arg == null || m_HeroList.enabled == false)
        {
            return;
        }
        string evtStr = "GUI_GACHA_SHOWHERO";
        ArrayList args = new ArrayList();
        args.Add((HeroInfo)arg);
        EventSystem.PushEvent(evtStr, args);

        // A second click on the hero already described hides the panel instead of playing it
        // again.
        if (_DescHero == (HeroInfo)arg)
        {
            m_AlphaDesc.Play(false);
            _DescHero = null;
            return;
        }

        _DescHero = (HeroInfo)arg;
        ShowHeroDesc();
    }

    void ShowHeroDesc()
    {
        if (_DescHero == null)
        {
            return;
        }
        // Uses the hero id divided by 10000 as the hero_code key to look up the detail text. For
        // example, id 1234567 gives key 123.
        string str = Dic.get(DBCManager.getDBC("Hero_Show").findValue("dic_hero_detail", "hero_code", (_DescHero.id / 10000).ToString()).strVal());
        // The table text holds the literal two characters backslash and n, which are turned into
        // real line breaks for the label.
        str = str.Replace("\\n", "\n");
        m_AlphaDesc.Play(true);
        m_Desc.text = str;
        m_DescQuality.spriteName = "UI_ICONS_Quality_" + _DescHero.quality.ToString();
        // Restarts every tween on the quality sprite so its highlight animation plays again for
        // each hero shown.
        UITweener[] tweens = m_DescQuality.GetComponents<UITweener>();
        for (int i = 0; i < tweens.Length; ++i)
        {
            tweens[i].Reset();
            tweens[i].Play(true);
        }
    }

    /// <summary>
    /// Caches a row's parts, found by fixed child names, so Reset can rebind the row to another
    /// hero without searching again.
    /// </summary>
    class _HeroInfo
    {
        public UIButton button;
        public UISprite icon;
        public UISprite iconbk;
        public UILabel name;
        public GameObject obj;

        public HeroInfo info;

        public _HeroInfo(Transform trans)
        {
            obj = trans.gameObject;
            button = trans.GetComponent<UIButton>();
            icon = trans.FindChild("GUICombine_Icon").GetComponent<UISprite>();
            iconbk = trans.FindChild("GUICombine_Icon_Background").GetComponent<UISprite>();
            name = trans.FindChild("GUICombine_Name").GetComponent<UILabel>();
        }

        public void Reset(HeroInfo info)
        {
            this.info = info;
            icon.spriteNameEx = info.GetIcon();
            iconbk.spriteNameEx = GameData.QualityIcon[info.quality];
            name.text = info.GetName();
            button.onClickArg = info;
        }
    }
}
