/*
 * Drives a hero re-rolling panel in which four checkboxes pick a row of the Foster table. The
 * "again" button sends the hero's slot and the chosen row to the server, and "save" commits the
 * result. Results come back as a GUI_HERO_REFRESHFOSTER event: type 0 carries four new values,
 * previews them and enables save, while type 1 redraws the hero's current values. OnEnable resets
 * the selection to row 0, disables save and clears the preview. SetHero must run before save or
 * again, since both read _CurrentHero.slot.
 */
using UnityEngine;
using System.Collections;

public class GUIDevelop : MonoBehaviour
{
    /// <summary>
    /// Indexed 0 to 3 as force, physique, knack and tactic, both here and in m_AptitudeNew.
    /// </summary>
    public UILabel[] m_AptitudeCurrent;
    public UILabel[] m_AptitudeNew;
    /// <summary>
    /// The index of each checkbox is also the Foster record index it stands for, and m_Cost must be
    /// at least this long.
    /// </summary>
    public UICheckbox[] m_DevelopSelect;
    public UIButton m_Save;                 //确认洗练属性的
    public UIButton m_Again;                //再次洗练的按钮
    public UILabel[] m_Cost;                //钻石洗或者金币洗的值
    Transform _AttributeInfo;               //左上角的属性面板

    /// <summary>
    /// -1 means nothing is checked yet, so DevelopSelect has no previous box to uncheck.
    /// </summary>
    int _SelectedDevelop = -1;              //表示当前的选择类型
    HeroInfo _CurrentHero;                  //操作的武将
    bool _OpenFinal = false;                //开启了特级洗属性功能

    void Awake()
    {
        for (int i = 0; i < m_DevelopSelect.Length; ++i)
        {
            UIButton button = m_DevelopSelect[i].GetComponent<UIButton>();
            // The index is passed as the click argument so that one handler serves every row.
            button.onClick = DevelopSelect;
            button.onClickArg = i;

            if (m_Cost[i] != null)
            {
                // The gold price comes first and rmb is the fallback. For example, with gold 0 and
                // rmb 20, the label reads the develop_i text followed by 20.
                int cost = DBCManager.getDBC("Foster").getRecord(i).get("gold").intVal();
                if (cost == 0)
                {
                    cost = DBCManager.getDBC("Foster").getRecord(i).get("rmb").intVal();
                }
                m_Cost[i].text = Dic.get("develop_" + i) + cost.ToString();
            }
        }
        m_Save.onClick += DevelopSave;
        m_Again.onClick += DevelopAgain;

        // OnDestroy removes this handler with a fresh delegate that wraps the same method.
        EventSystem.NotifyEvent("GUI_HERO_REFRESHFOSTER", new EventDelegate(OnEvent));
    }

    void OnEnable()
    {
        RefreshItemCost();
        DevelopSelect(0);
        m_Save.isEnabled = false;
        RefreshNewZiZhi(0, 0, 0, 0);

        // The VIP record is chosen by the user's VIP level, and final_develop equal to 1 unlocks
        // row 3.
        if (DBCManager.getDBC("VIP").getRecord(GameData.UserInfo.getInt(GDUserInfo.IDX_vip)).get("final_develop").intVal() == 1)
        {
            _OpenFinal = true;
        }
        else
        {
            _OpenFinal = false;
        }
    }
    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_HERO_REFRESHFOSTER", new EventDelegate(OnEvent));
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_HERO_REFRESHFOSTER":
                // args[0] picks the result kind; for kind 0, args[2] to args[5] hold the new
                // force, physique, knack and tactic values in that order.
                int type = (int)args[0];

                RefreshItemCost();

                switch (type)
                {
                    case 0:
                        m_Save.isEnabled = true;
                        HeroInfo info0 = (HeroInfo)args[1];
                        int force = (int)args[2];
                        int physique = (int)args[3];
                        int knack = (int)args[4];
                        int tactic = (int)args[5];
                        RefreshNewZiZhi(force, physique, knack, tactic);
                        break;

                    case 1:
                        HeroInfo info1 = (HeroInfo)args[1];
                        RefreshDevelop();
                        break;
                }
                break;
        }
    }

    void RefreshItemCost()
    {
        for (int i = 0; i < m_DevelopSelect.Length; ++i)
        {
            // Hidden rows are skipped, so their child cost label and icon are never looked up.
            if (!m_DevelopSelect[i].gameObject.activeSelf)
            {
                continue;
            }

            UILabel cost = m_DevelopSelect[i].transform.FindChild("GUIDevelop_ItemCost").GetComponent<UILabel>();            //材料的数量显示            
            UISprite icon = m_DevelopSelect[i].transform.FindChild("GUIDevelop_ItemCost_Icon").GetComponent<UISprite>();        //图标

            DBCRecord rec = DBCManager.getDBC("Foster").getRecord(i);
            int costItemCode = rec.get("cost_item").intVal();
            int costItemNum = rec.get("cost_item_num").intVal();

            // A required count of 0 means the row needs no material, so both the count and the
            // icon are hidden.
            if (costItemNum != 0)
            {
                cost.gameObject.SetActive(true);
                icon.gameObject.SetActive(true);

                int num = GameData.Bag.GetItemNumByCode(costItemCode);

                cost.text = num.ToString() + "/" + costItemNum.ToString();
                // For example, with 3 in the bag and 5 needed, the label shows "3/5" in red.
                cost.color = (num >= costItemNum) ? Color.white : Color.red;

                // The item is built only to read its icon name.
                Item item = Item.Gen(0, costItemCode, costItemNum);
                icon.spriteNameEx = item.getIcon();
            }
            else
            {
                cost.gameObject.SetActive(false);
                icon.gameObject.SetActive(false);
            }
        }
    }

    public void SetHero(HeroInfo info)
    {
        if (info == null)
        {
            return;
        }

        _CurrentHero = info;
        RefreshDevelop();
    }

    void RefreshDevelop()
    {
        if(_CurrentHero != null)
        {
            // A positive Ex is appended in green markup; force 80 with forceEx 5 gives "...:
            // 80[00FF00]+5[-]".
            if(_CurrentHero.forceEx <=0)
            {
                m_AptitudeCurrent[0].text = Dic.get("hero_zizhi_wuli") + ": " + _CurrentHero.force.ToString();
            }
            else
            {
                m_AptitudeCurrent[0].text = Dic.get("hero_zizhi_wuli") + ": " + _CurrentHero.force.ToString() + "[00FF00]+" + _CurrentHero.forceEx.ToString () + "[-]";
            }

            if(_CurrentHero.physiqueEx <=0)
            {
                m_AptitudeCurrent[1].text = Dic.get("hero_zizhi_tizhi") + ": " + _CurrentHero.physique.ToString();
            }
            else
            {
                m_AptitudeCurrent[1].text = Dic.get("hero_zizhi_tizhi") + ": " + _CurrentHero.physique.ToString() + "[00FF00]+" + _CurrentHero.physiqueEx.ToString() + "[-]";
            }

            if(_CurrentHero.knackEx <=0)
            {
                m_AptitudeCurrent[2].text = Dic.get("hero_zizhi_lingqiao") + ": " + _CurrentHero.knack.ToString();
            }
            else
            {
                m_AptitudeCurrent[2].text = Dic.get("hero_zizhi_lingqiao") + ": " + _CurrentHero.knack.ToString() + "[00FF00]+" + _CurrentHero.knackEx.ToString() + "[-]";
            }

            if(_CurrentHero.tacticEx <=0)
            {
                m_AptitudeCurrent[3].text = Dic.get("hero_zizhi_moulue") + ": " + _CurrentHero.tactic.ToString();
            }
            else
            {
                m_AptitudeCurrent[3].text = Dic.get("hero_zizhi_moulue") + ": " + _CurrentHero.tactic.ToString() + "[00FF00]+" + _CurrentHero.tacticEx.ToString() + "[-]";
            }
        }
        // Runs even with no hero, which is harmless because RefreshNewZiZhi returns early on null.
        RefreshNewZiZhi(0, 0, 0, 0);
    }

    void DevelopSelect(object arg)
    {
        // Row 3 is the special tier; without the VIP unlock, its box is unchecked, a message opens
        // and the old selection stays.
        if ((int)arg == 3 && !_OpenFinal)
        {
            m_DevelopSelect[(int)arg].isChecked = false;
            GameData.Message.OpenMessage((int)Message.FixedString.OPEN_FINAL_DEVELOP);
            return;
        }

        // Clicking the box that is already selected re-checks it, so exactly one box stays
        // checked.
        if ((int)arg == _SelectedDevelop)
        {
            m_DevelopSelect[_SelectedDevelop].isChecked = true;
            return;
        }

        if (_SelectedDevelop >= 0)
        {
            m_DevelopSelect[_SelectedDevelop].isChecked = false;
        }

        _SelectedDevelop = (int)arg;
        m_DevelopSelect[_SelectedDevelop].isChecked = true;
    }

    //--------保存洗属性的结果------------
    void DevelopSave(object arg)
    {
        GameData.Unit.RequestSaveHeroFoster(_CurrentHero.slot);
        // Save stays disabled until the next type 0 result re-enables it.
        m_Save.isEnabled = false;
    }

    //--------再次洗属性-----------
    void DevelopAgain(object arg)
    {
        // Sends the current row, which is 0 after OnEnable unless the user picked another.
        GameData.Unit.RequestHeroFoster(_CurrentHero.slot, _SelectedDevelop);
    }

    //-------洗属性之后属性的变化------
    void RefreshNewZiZhi(int force, int physique, int knack, int tactic)
    {
        if(_CurrentHero == null)
        {
            return;
        }

        m_AptitudeNew[0].text = Dic.get("hero_zizhi_wuli") + ": " + GetColor(_CurrentHero.forceEx, force);
        m_AptitudeNew[1].text = Dic.get("hero_zizhi_tizhi") + ": " + GetColor(_CurrentHero.physiqueEx, physique);
        m_AptitudeNew[2].text = Dic.get("hero_zizhi_lingqiao") + ": " + GetColor(_CurrentHero.knackEx, knack);
        m_AptitudeNew[3].text = Dic.get("hero_zizhi_moulue") + ": " + GetColor(_CurrentHero.tacticEx, tactic);
    }

    /// <summary>
    /// Colours the new value against the hero's current extra value. 0 is white even when the
    /// current value is positive, a lower value is red, and an equal or higher value is green; with
    /// currA 5, newA 3 gives "[FF0000]3[-]" and newA 7 gives "[00FF00]7[-]".
    /// </summary>
    string GetColor(int currA, int newA)
    {
        if(newA == 0)
        {
            return "[FFFFFF]" + newA.ToString() + "[-]";
        }

        if(currA > newA)
        {
            return "[FF0000]" + newA.ToString() + "[-]";
        }
        else
        {
            return "[00FF00]" + newA.ToString() + "[-]";
        }        
    }
}
