/*
 * Builds and wraps one record from the "AI" table. Gen picks a subclass by type code, sets id and
 * level, then calls refresh, which loads the record for the subclass's client ID. The getters read
 * columns from that record, and text columns are translated through Dic, so every getter needs
 * refresh to have found a record. The model part creates display models through Generator, keeps
 * their Charactor components in a list, and changeLocators rebuilds weapon locators on each
 * tracked model from weaponID.
 */
using System.Collections.Generic;
using System;

public abstract class BaseInfo
{
    /// <summary>
    /// Type codes accepted by Gen; GetExSkillMsg compares getTag results against these.
    /// </summary>
    public const int TYPE_HERO = 0;
    public const int TYPE_ARM = 1;
    public const int TYPE_ITEM = 2;
    public const int TYPE_CITY = 3;

    public int id;                  // 对应baseinfo表中的ClientID, 和模型相关
    public int level;
    public DBCRecord info;
	public int weaponID;

    public abstract int getClientID();
    public abstract int getTag();
    public abstract Attribute genNetAttribute(Charactor ch);
    public abstract Attribute genTabAttribute(Charactor ch);

    /// <summary>
    /// Charactor components of booth models made by generatorBoothModel; entries that have become
    /// null are pruned in changeLocators.
    /// </summary>
    private List<Charactor> _BoothModelList = new List<Charactor>();

    protected BaseInfo() 
    { }

    /// <summary>
    /// An unknown type returns null before anything is set. id and level are assigned before
    /// refresh so the lookup and any subclass override can use them.
    /// </summary>
    public static BaseInfo Gen(int type, int id, int level)
    {
        BaseInfo info = null;
        switch (type)
        {
            case TYPE_HERO:
                info = new HeroInfo();
                break;
            case TYPE_ARM:
                info = new ArmInfo();
                break;
            case TYPE_ITEM:
                info = new ItemInfo();
                break;
            case TYPE_CITY:
                info = new CityInfo();
                break;
            default:
                return null;
        }

        info.id = id;
        info.level = level;
        info.refresh();

        return info;
    }

    public int GetAttributeID()
    {
        return info.get("Attribute").intVal();
    }

    public int GetModelID()
    {
        return info.get("modelID").intVal();
    }

    public int GetBoothModel()
    {
		return info.get("boothModel").intVal();
    }

    public string GetCharType()
    {
        return info.get("CharType").strVal();
    }

    public string GetAtkType()
    {
        return info.get("AtkType").strVal();
    }

    public string GetDefType()
    {
        return info.get("DefType").strVal();
    }

    public int GetMainAct()
    {
        return info.get("MainAct").intVal();
    }

    public int GetFinalAct()
    {
        return info.get("defaultSkill_" + 3).intVal();
    }

    public int getAngerCost()
    {
        return 500;
    }

    public float GetAtkRadius()
    {
        return info.get("AtkRadius").floatVal();
    }

    public float GetDefRadius()
    {
        return info.get("DefRadius").floatVal();
    }

    public float GetHitRadius()
    {
        return info.get("HitRadius").floatVal();
    }

    public string GetIcon()
    {
        return info.get("icon").strVal();
    }

    public int GetPopulation()
    {
        return info.get("Population").intVal();
    }

    public int GetPlace()
    {
        return info.get("Place").intVal();
    }

    public virtual string GetName()
    {
        return Dic.get(info.get("name").strVal());
    }

    /// <summary>
    /// canInvade value 2 blocks invading and 1 blocks tactics; any other value, such as 0, allows
    /// both.
    /// </summary>
    public bool CanInvade()
    {
        return info.get("canInvade").intVal() != 2;
    }

    public bool CanTactic()
    {
        return info.get("canInvade").intVal() != 1;
    }

    public string GetDicType()
    {
        return Dic.get(info.get("dicType").strVal());
    }

    public float GetHudLength()
    {
        return info.get("HUD_Length").floatVal();
    }

    public float GetHudHeight()
    {
        return info.get("HUD_Height").floatVal();
    }

    public string GetDesc()
    {
        return Dic.get(info.get("desc").strVal());
    }

    public string GetDetail()
    {
        return Dic.get(info.get("detail").strVal());
    }

    public int GetClientWeaponId()
    {
        return info.get("weapon").intVal();
    }

    /// <summary>
    /// Valid indexes run from 0 to MaxSkillCount-1, and anything else gives -1. The last index
    /// skips one column: if MaxSkillCount were 4, indexes 0 to 2 read defaultSkill_0 to
    /// defaultSkill_2, and index 3 reads defaultSkill_4.
    /// </summary>
    public int GetDefaultSkill(int index)
    {
        if (index < 0 || index >= HeroInfo.MaxSkillCount)
            return -1;
        
        if (index == (HeroInfo.MaxSkillCount - 1)) 
        {
            return info.get("defaultSkill_" + (index + 1)).intVal();
        }
        return info.get("defaultSkill_" + (index)).intVal();           
    }

    // must have a "level"
    public virtual void refresh()
    {
        // Matches the "id" column against the client ID as a string. On a miss it logs the error
        // and leaves info null.
        info = DBCManager.getDBC("AI").getRecord("id", (getClientID()).ToString());
        if (info == null)
        {
            Logger.LogError("Load BaseInfo info fail!  id:" + getClientID().ToString());
            return;
        }        
    }

    public virtual int getCombat()
    {
        return 0;
    }

    public virtual void tooltip()
    {
        GameData.Tooltip.Show(this);
    }

    #region Hero Count

    public string GetExSkillMsg()
    {
        // For heroes only the part of id above 10000 is used, so id 120305 gives "exskill_12".
        // Arms use the full id, and other tags get an empty string.
        if (getTag() == TYPE_HERO)
            return Dic.get("exskill_" + (id / 10000).ToString());
        else if( getTag() == TYPE_ARM)
            return Dic.get("exskill_" + (id).ToString());
        else
            return string.Empty;
    }

    #endregion

    #region Model

    public void changeLocators()
    {
        // Runs backward so RemoveAt does not skip the next element. The null check also catches
        // destroyed Unity components, which compare equal to null.
        for (int i = _BoothModelList.Count - 1; i >= 0; --i)
        {
            Charactor ch = _BoothModelList[i];
            if (ch != null)
            {
                // Old locators are cleared first so createLocators replaces them rather than
                // adding to them.
                ch.cleanLocators();
                ch.createLocators(weaponID, true);
            }
            else
            {
                _BoothModelList.RemoveAt(i);
            }
        }
    }



    /// <summary>
    /// fun receives the generated object when Generate calls back, which may be later. If Generate
    /// throws synchronously, fun receives null instead.
    /// </summary>
    public void generatorBoothModel(UnityEngine.Transform slot, Generator.FinishGenerator fun)
    {
        try
        {

            UnityEngine.GameObject gameObj = null;
            Charactor character = null;
            Generator.Generate(new Generator.ModelInfo()
            {
                mModelID = GetBoothModel(),
                mParent = slot,
                mPosition = UnityEngine.Vector3.zero,
                mLayer = 9
            }, (obj) =>
                {
                    gameObj = obj;

                    // Components are added before createLocators, and the model is tracked before
                    // the caller is notified, so changeLocators can already reach it.
                    character = gameObj.AddComponent<Charactor>();

                    gameObj.AddComponent<Movement>();
                    gameObj.AddComponent<GameCommand>();
                    gameObj.AddComponent<SkillAction>();

                    character.createLocators(weaponID, true);
                    _BoothModelList.Add(character);

                    fun(obj);
                });
            return;
        }
        catch (Exception ex)
        {
            string str = "Generator UI Model : \n " + ex.Message + "\n" + ex.StackTrace;
            Logger.LogError(str);
        }

        // Only reached after an exception, because the normal path returns above.
        fun(null);
    }

    #endregion
}
