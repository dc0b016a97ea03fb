/*
 * Drives an alchemy screen that refines souls into a temporary bag and animates the results. The
 * buttons call Alche or AlcheOneKey, which check jade and bag space, disable the buttons and send
 * a refine request. The GUI_ALCHEMY_SUCCESS event then starts an animation. For one refine, Update
 * waits for the furnace animation to end and flies the soul icon to its slot. For a batch, Update
 * replays each stored result every 0.2 seconds. Each fly's finish calls RefreshBagSlot, which
 * re-enables the buttons after the last result; picking up and selling go through the remaining
 * two events.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIAlchemy : GUIBagBase
{
    /// <summary>
    /// Index into _Furnaces (0 to 4) of the furnace now shown, used by Update and ActiveFurnace to
    /// pick which animation to play or poll.
    /// </summary>
    private int _ActiveFurnace;
    public AudioClip m_AudioSell;
    public UIButton m_Alche;
    public UIButton m_AlcheOneKey;
    public UIButton m_PickUpOneKey;
    public UIButton m_SellOneKey;
    public UIButton m_ToSoulBag;
    public UILabel m_Soul;
    public UIButton m_FurnaceAlche;
    public Transform m_FurnaceSlot;
    /// <summary>
    /// Bag slot that the single-refine fly targets, taken from the GUI_ALCHEMY_SUCCESS event
    /// arguments.
    /// </summary>
    private int _RefreshBagPos;
    private float _AlcheOneKeyTimer;
    private bool _IsOpenFurnace;
    /// <summary>
    /// Set by GUI_BAG_REFRESHTEMP so that the next RefreshBagSlot call is treated as a removal
    /// rather than a finished refine.
    /// </summary>
    private bool _RemoveOP;
    private bool _IsAlcheOneKey;
    private GameObject[] _Furnaces = new GameObject[5];
    public GameObject m_TempGag;
    public GameObject m_SoulTemplate;
    
    private bool _StartCount;
    /// <summary>
    /// Index of the next refine result to replay during one-key playback.
    /// </summary>
    private int _AlcheCount;
    
    /// <summary>
    /// Counts batch flies that have finished, so RefreshBagSlot can tell when the last one lands.
    /// </summary>
    private int _RefreshCount;

    /// <summary>
    /// Chooses between the fly-to-soul-bag effect (pick up) and the sell sound when a temp slot
    /// empties.
    /// </summary>
    private bool _SaleOP;

    public float endoffset = 100f;

    protected override void Initialize()
    {
        m_Alche.onClick = Alche;
        m_FurnaceAlche.onClick = Alche;
        m_AlcheOneKey.onClick = AlcheOneKey;
        m_PickUpOneKey.onClick = PickUpOneKey;
        m_SellOneKey.onClick = SellOneKey;
        for (int i = 0; i < PageSize; i++)
        {
            // Each bag slot wraps a child named GUIBag_0 up to GUIBag_{PageSize-1}; pressing it
            // passes the slot itself as the press argument.
            _BagItem item = new _BagItem(m_TempGag.transform.Find("GUIBag_" + i),this);
            item.button.onPress = BePressed;
            item.button.onPressArg = item;
            _Bag.Add(item);
        }

        for (int i = 0; i < _Furnaces.Length; i++ )
        {
            try
            {
                // Furnace i is built from model 30000000 + i under m_FurnaceSlot, so the five
                // furnaces use models 30000000 to 30000004.
                Generator.Generate(new Generator.ModelInfo()
                {
                mModelID = 30000000 + i,
                mParent = m_FurnaceSlot,
                mPosition = Vector3.zero,
                mLayer = 9
                }, delegate(GameObject obj)
                {
                    this._Furnaces[i] = obj;
                });
                // This reads the slot filled by the callback, so it expects the callback to have
                // run by now; any exception is logged and the loop moves on to the next furnace.
                _Furnaces[i].SetActive(false);
            }
            catch (Exception exception)
            {
                string msg = "Furnace : \n " + exception.Message + "\n" + exception.StackTrace;
                Logger.LogError(msg);
            }
        }
    }

    protected override void OnEnable()
    {
        InitializeBag();
        RefreshFurnace();
        EnableButtons();
        // Subscriptions added here are removed one for one in OnDisable.
        EventSystem.NotifyEvent("GUI_BAG_REFRESHTEMP", OnEvent);
        EventSystem.NotifyEvent("GUI_ALCHEMY_SUCCESS", OnEvent);
        EventSystem.NotifyEvent("GUI_BAG_SALETEMP", OnEvent);
    }

    private void RefreshFurnace()
    {
        for (int i = 0; i < _Furnaces.Length; i++)
        {
            // Only the furnace matching the stored stove index stays visible; it also sets the
            // jade cost label.
            if (i == GameData.UserInfo.getInt(GDUserInfo.IDX_stove))
            {
                // The top furnace (index 4) also opens message 12.
                if (i == 4) 
                {
                    GameData.Message.OpenMessage(12);
                }
                
                _Furnaces[i].SetActive(true);
                _Furnaces[i].GetComponent<Animation>().Play("root");
                _ActiveFurnace = i;
                m_Soul.text = Dic.get("soul_cost") + GameData.WarriorSoul.GetJadeCost(i).ToString();
            }
            else
            {
                _Furnaces[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Like the parameterless version but driven by a refine result's quality, so batch playback
    /// can show the furnace each result came from without opening any message.
    /// </summary>
    private void RefreshFurnace(int quality)
    {
        for (int i = 0; i < _Furnaces.Length; i++)
        {
            if (i == quality)
            {
                _Furnaces[i].SetActive(true);
                _Furnaces[i].GetComponent<Animation>().Play("root");
                _ActiveFurnace = i;
                m_Soul.text = Dic.get("soul_cost") + GameData.WarriorSoul.GetJadeCost(i).ToString();
            }
            else
            {
                _Furnaces[i].SetActive(false);
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventSystem.RemoveEvent("GUI_BAG_REFRESHTEMP", OnEvent);
        EventSystem.RemoveEvent("GUI_ALCHEMY_SUCCESS", OnEvent);
        EventSystem.RemoveEvent("GUI_BAG_SALETEMP", OnEvent);

        _StartCount = false;
        _IsAlcheOneKey = false;
        // Besides removing the handlers, this stops any one-key playback so it does not resume on
        // the next enable.
        GameData.NewEvent.CloseNewEvent(GDNewEvent.eventStove);
    }

    private void ActiveFurnace()
    {
        // During one-key refining Update drives the furnace animation per result, so the
        // single-refine flag is not set.
        if (_IsAlcheOneKey) return;
        _IsOpenFurnace = true;
        _Furnaces[_ActiveFurnace].GetComponent<Animation>().Play("Ideal");
    }

    protected override void Update()
    {
        base.Update();

        // The single-refine fly waits until the "Ideal" animation started in ActiveFurnace has
        // finished, then starts once and clears the flag.
        if(_IsOpenFurnace && !_Furnaces[_ActiveFurnace].GetComponent<Animation>().isPlaying)
        {
            // The fly starts 156 units above the furnace slot, and z is pushed to -1000 so the
            // icon draws in front of the UI.
            Vector3 start = m_FurnaceSlot.position + new Vector3(0f, 156f, 0);
            start.z = -1000;
            
            Vector3 end = _Bag[_RefreshBagPos].icon.transform.position;
            end.z = -1000;

            GUIFlyObj fly = new GUIFlyObj(m_SoulTemplate, start, end);
            fly.SetIcon(GameData.Bag.getTemp(_RefreshBagPos).getIcon());
            fly.disableEndFade = true;
            fly.onFinish = RefreshBagSlot;
            fly.onFinishArg = _RefreshBagPos;
            _Furnaces[_ActiveFurnace].GetComponent<Animation>().Play("Close");
            _IsOpenFurnace = false;
        }

        if (_IsAlcheOneKey && _StartCount)
        {
            if (_AlcheCount != GameData.WarriorSoul.refineResult.Count)
            {
                // Time adds up across frames and one result is released per 0.2 seconds; at 60
                // frames per second that is roughly one every 12 frames.
                _AlcheOneKeyTimer += Time.deltaTime;
                GDWarriorSoul.RefineResult result = GameData.WarriorSoul.refineResult[_AlcheCount];
                if (_AlcheOneKeyTimer >= 0.2f)
                {
                    _AlcheOneKeyTimer = 0;
                    
                    Vector3 start = m_FurnaceSlot.position + new Vector3(0f, 180f, 0);
                    start.z = -1000;

                    Vector3 end = _Bag[result.pos].icon.transform.position;
                    end.z = -1000;

                    GUIFlyObj fly = new GUIFlyObj(m_SoulTemplate, start, end);
                    fly.SetIcon(result.item.getIcon());
                    fly.disableEndFade = true;
                    fly.onFinish = RefreshBagSlot;
                    fly.onFinishArg = result.pos;
                    RefreshFurnace(result.quality);

                    _Furnaces[_ActiveFurnace].GetComponent<Animation>().Play("Ideal");
                    ++_AlcheCount;
                }
            }
            else
            {
                // All results are replayed, so the furnace goes back to the player's own stove
                // level.
                RefreshFurnace(GameData.UserInfo.getInt(GDUserInfo.IDX_stove));
                _StartCount = false;
            }
        }
    }

    protected override void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_ALCHEMY_SUCCESS":
                ActiveFurnace();
                _RefreshCount = 0;
                if (!_IsAlcheOneKey)
                {
                    EventSystem.PushEvent("GUIDE_SOULREFINE");
                    // args[0] is the temp bag slot that received the new soul.
                    _RefreshBagPos = (int) args[0];
                }
                else
                {
                    _StartCount = true;
                    _AlcheCount = 0;
                }
                break;
            case "GUI_BAG_REFRESHTEMP":
                _RemoveOP = true;
                if (!_SaleOP)
                {
                    // Picked-up souls fly from their slot to the soul bag button; sold souls only
                    // play m_AudioSell.
                    GUIFlyObj fly = new GUIFlyObj(m_SoulTemplate, _Bag[(int)args[0]].icon.transform.position + new Vector3(0,0,-3000), m_ToSoulBag.transform.position+ new Vector3(0,0,-3000));
                    fly.SetIcon(_Bag[(int)args[0]].icon.spriteName);
                }
                else
                {
                    NGUITools.PlaySound(m_AudioSell, GameData.Config.getUIVolume());
                }
                // The slot is cleared at once, without waiting for the fly to finish.
                RefreshBagSlot(args[0]);
                EventSystem.PushEvent("GUIDE_SOULSALE");
                break;
            case "GUI_BAG_SALETEMP":
                CreateFly((int)args[0], (int)args[1]);
                break;

        }

    }
    private void CreateFly(int pos, int val)
    {
        // A "+val" label rises 80 units, from 40 below the slot icon to 40 above it.
        new GUIFlyObj(m_SoulTemplate, "+"+val.ToString(), _Bag[pos].icon.transform.position + new Vector3(0, -40, -1000), _Bag[pos].icon.transform.position + new Vector3(0, 40, -1000));
    }

    protected override void BePressed(object arg, bool isPress)
    {
        base.BePressed(arg, isPress);
        // The slot becomes the current item only on release of a filled slot, and only while
        // _ButtonDown is 0.
        if (arg != null && ((_BagItem)arg).item != null && _ButtonDown == 0 && !isPress)
        {
            _CurrentItem = (_BagItem)arg;
        }
    }

    private void InitializeBag()
    {
        for (int i = 0; i < _Bag.Count; i++)
            _Bag[i].reset(GameData.Bag.getTemp(i));
    }

    /// <summary>
    /// Called on fly finish with a boxed slot index, and also directly from the refresh event.
    /// </summary>
    private void RefreshBagSlot(object arg)
    {
        _Bag[(int)arg].reset(GameData.Bag.getTemp((int)arg));
        if (_RemoveOP)
        {
            _RemoveOP = false;
        }
        else
        {
            if (!_IsAlcheOneKey)
            {
                EnableButtons();
                RefreshFurnace();
                return;
            }
            // With three results, flies finishing at counts 0, 1 and 2 hit Count - 1 = 2 on the
            // last one, which restores buttons and furnace.
            if (_RefreshCount == GameData.WarriorSoul.refineResult.Count - 1)
            {
                EnableButtons();
                RefreshFurnace();
                _RefreshCount = 0;
                _IsAlcheOneKey = false;
            }
            ++_RefreshCount;
        }
    }

    private void EnableButtons()
    {
        m_AlcheOneKey.isEnabled = true;
        m_Alche.isEnabled = true;
        m_PickUpOneKey.isEnabled = true;
        m_SellOneKey.isEnabled = true;
        m_ToSoulBag.isEnabled = true;
        m_FurnaceAlche.isEnabled = true;
    }
    private void DisableButtons()
    {
        m_AlcheOneKey.isEnabled = false;
        m_Alche.isEnabled = false;
        m_PickUpOneKey.isEnabled = false;
        m_SellOneKey.isEnabled = false;
        m_ToSoulBag.isEnabled = false;
        m_FurnaceAlche.isEnabled = false;
    }

    private void Alche(object arg)
    {
        // The jade check uses the cost of the player's stove level, not of the furnace on display.
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_jade) < GameData.WarriorSoul.GetJadeCost(GameData.UserInfo.getInt(GDUserInfo.IDX_stove)))
        {
            GameData.Message.OpenMessage(303);
            // Buttons are re-enabled on failure so the screen is never left locked.
            EnableButtons();
            return;
        }
        if (GameData.Bag.IsTempFull())
        {
            GameData.Message.OpenMessage(504);
            EnableButtons();
            return;
        }
        
        DisableButtons();
        _IsAlcheOneKey = false;
        GameData.WarriorSoul.RequestRefine();
    }

    private void AlcheOneKey(object arg)
    {
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_jade) < GameData.WarriorSoul.GetJadeCost(GameData.UserInfo.getInt(GDUserInfo.IDX_stove)))
        {
            GameData.Message.OpenMessage(303);
            return;
        }
        if (GameData.Bag.IsTempFull())
        {
            GameData.Message.OpenMessage(504);
            return;
        }

        DisableButtons();
        _IsAlcheOneKey = true;

        // Buttons stay disabled until RefreshBagSlot sees the last batch fly land.
        GameData.WarriorSoul.RequestRefineAll();
    }

    private void PickUpOneKey(object arg)
    {
        GameData.WarriorSoul.RequestPick();
        _SaleOP = false;
        // The flag is read by the GUI_BAG_REFRESHTEMP handler when the emptied slots are reported.
        EventSystem.PushEvent("GUIDE_SOULPICKUP");
    }

    private void SellOneKey(object arg)
    {
        GameData.WarriorSoul.RequestSale();
        _SaleOP = true;
    }

    protected override void ResetEx(_BagItem item)
    {
        UISpriteAnimation anim = item.icon.GetComponent<UISpriteAnimation>();

        if (item.item != null)
        {
            // The quality prefix from GameData.ItemQuality is closed by NGUI's "[-]" tag so only
            // the name is styled.
            item.name.text = GameData.ItemQuality[item.item.getQuality()] + item.name.text + "[-]";
            // The item is cast to Item_Soul, so this slot view expects every item to be a soul.
            anim.framesPerSecond = ((Item_Soul)item.item).getFrameRate();
            // The icon's current sprite name is used as the animation frame prefix.
            anim.namePrefix = item.icon.spriteName;
            anim.Reset();
            item.icon.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Paging is left empty, so the screen shows a single page of PageSize slots.
    /// </summary>
    protected override void ChangePage()
    {
        
    }

    protected override void RefreshPagePoint()
    {
        
    }

    protected override void AddNewPage()
    {
        
    }

    protected override void AddPagePoint()
    {
       
    }
}
