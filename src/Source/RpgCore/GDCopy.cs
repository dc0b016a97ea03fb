/*
 * Loads one copy's layout from an XML config and keeps the parsed unit infos, tactic scenes and
 * story lists in memory. It also edits and saves that XML document and exchanges copy, rush and
 * ransom messages with the world server. loadCopy looks the id up in the Copy DBC table, then
 * loadXml parses the config named by that record's Code column into Container, _CopyTactics and
 * Story. The getters read those arrays and m_XmlTactic afterwards, so they only reflect a copy
 * once loadCopy has succeeded. addInfoToXml and subInfoToXml change m_XmlDoc only, and saveXml
 * writes it out. GoCopy records the copy and stage that RequestCopyPlay later sends, and each Res
 * method first reads a one-bit success flag from the reply.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using UnityEngine;

public class GDCopy : GDBase
{
    /// <summary>
    /// Bounds the number of tactic scenes: _CopyTactics and Story are sized by it, so a config with
    /// more Tactic nodes makes loadXml index past the arrays, which its catch turns into false.
    /// </summary>
    public const int MaxCopyNum = 3;
    /// <summary>
    /// Operation codes written as the first 8-bit field of every CW_COPY request.
    /// </summary>
    public const int OP_COPY_PLAY = 4;
    public const int OP_COPY_MATCH = 5;
    public const int OP_COPY_SCORE = 6;
    public const int OP_RUSH = 7;
    public const int OP_RUSH_INFO = 8;
    public const int OP_RANSOM = 9;
    public const int OP_RANSOM_TIME_UP = 10;

    /// <summary>
    /// Set by GoCopy and replaced by the copy id in a successful ResCopyPlay reply; RequestCopyPlay
    /// sends it.
    /// </summary>
    private int _PlayCopyID;
    /// <summary>
    /// Sent by RequestCopyPlay in a 3-bit field, so only stages 0 to 7 go through intact.
    /// </summary>
    private int _PlayCopyStage;
    private GameLevel _CurrentLevel;
    private DBCRecord _CopyInfo;
    private int _CopyTacticCount;
    /// <summary>
    /// Filled once by the constructor; loadXml changes these instances in place instead of
    /// replacing them.
    /// </summary>
    private TacticInfo[] _CopyTactics = new TacticInfo[MaxCopyNum];
    //story
    private List<Story_BaseInfo> StoryList = new List<Story_BaseInfo>();
    /// <summary>
    /// One story list per tactic scene, with the same index as _CopyTactics; an entry stays null
    /// until loadXml reaches that scene.
    /// </summary>
    private List<Story_BaseInfo>[] Story = new List<Story_BaseInfo>[MaxCopyNum];
    public UnitList InvadeArm = new UnitList();
    //xmlmanager
    private XmlDocument m_XmlDoc;
    private XmlNodeList m_XmlBaseInfo;
    /// <summary>
    /// The Tactic nodes of the loaded document; addInfoToXml, subInfoToXml and the city getters
    /// index into it by scene.
    /// </summary>
    private XmlNodeList m_XmlTactic;
    /// <summary>
    /// Unit infos keyed by their position among the BaseInfo/Info nodes; Cell/Unit "info"
    /// attributes refer to these positions.
    /// </summary>
    public InfoContainer Container = new InfoContainer();
    //rush copy properties
    private bool _LockPlay;
    private CopyCity _CurrentCity;
    private CopyCity _RushCity;
    private int _RushStage;
    private DateTime _RushCD;
    
    /// <summary>
    /// Creating every TacticInfo up front lets GetCopyInfo return a non-null object for any index
    /// below MaxCopyNum, even before a copy is loaded.
    /// </summary>
    public GDCopy()
    {
        for (int i = 0; i < MaxCopyNum; i++)
        {
            _CopyTactics[i] = new TacticInfo(1);
        }
    }
    public void setRushData(CopyCity city, int stage, DateTime cd)
    {
        _RushCity = city;
        _RushStage = stage;
        _RushCD = cd;
    }
    public CopyCity getRushCity() { return _RushCity; }
    public int getRushStage() { return _RushStage; }
    public DateTime getRushCD() { return _RushCD; }
    public int getTacticCount() { return _CopyTacticCount; }

    public override void Initialize() { }
    /// <summary>
    /// Only stores the copy and stage and opens the battle screen in copy mode; nothing is sent
    /// until RequestCopyPlay.
    /// </summary>
    public void GoCopy(int copyID,int stage)
    {
        _PlayCopyID = copyID;
        _PlayCopyStage = stage;

        GameData.Invade.battleMode = GDInvade.modeCopy;

        GUISystem.Open("GUIBattle");
    }
    public int getStoryCount() { return StoryList.Count; }
    public Story_BaseInfo getStoryInfo(int scene,int index)
    {
        // Out-of-range scenes and indexes, and scenes that have not been loaded, give null instead
        // of throwing.
        if (index < 0 || scene < 0 || scene >= MaxCopyNum)
            return null;

        List<Story_BaseInfo> list = Story[scene];
        if (list == null || index >= list.Count)
            return null;

        return list[index];
    }
    /// <summary>
    /// Parses in two passes: BaseInfo nodes first, so that the Tactic cells read afterwards can
    /// resolve their units through Container. Any exception, including a missing attribute or a
    /// non-numeric value, is logged and returns false, and the members filled before the failure
    /// stay partly updated.
    /// </summary>
    bool loadXml(string code)
    {
        try
        {
            TextAsset tAsset = ResourceManager.loadConfig(code);
            if (tAsset == null)
            {
                Logger.LogInfo("Can not find tAsset!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }
            m_XmlDoc = new XmlDocument();
            // A null resolver stops the parser from loading external resources the document refers
            // to.
            m_XmlDoc.XmlResolver = null;
            m_XmlDoc.LoadXml(tAsset.text);
            m_XmlBaseInfo = m_XmlDoc.SelectNodes("/Copy/BaseInfo/Info");
            
            
            // Container is cleared before refilling, so positions from a previously loaded copy do
            // not remain.
            Container.clear();
            for (int i = 0; i < m_XmlBaseInfo.Count; i++)
            {
                XmlNode node = m_XmlBaseInfo[i];
                int tag = Int32.Parse(node.Attributes["tag"].Value);
                int id = Int32.Parse(node.Attributes["id"].Value);
                int level = Int32.Parse(node.Attributes["level"].Value);

                // A BaseInfo.Gen result of null aborts the whole load, not just this entry.
                BaseInfo info = BaseInfo.Gen(tag, id, level);

                if (info != null)
                {
                    Container.push(i, info);
                }
                else
                {
                    Logger.LogError("load Xml BaseInfo fail by id [" + i + "]");
                    return false;
                }
            }

            m_XmlTactic = m_XmlDoc.SelectNodes("/Copy/Tactic");
            // Both GetCopySceneCount and this count come from the same node list; with three
            // Tactic nodes, for example, scenes 0 to 2 are filled.
            _CopyTacticCount = m_XmlTactic.Count;

            for (int i = 0; i < m_XmlTactic.Count; i++)
            {
                TacticInfo tInfo = _CopyTactics[i];
                XmlNode node = m_XmlTactic[i];
                tInfo.userlevel = Int32.Parse(node.Attributes["level"].Value);
                // The "scene" attribute goes to city_scene and the numeric "city" attribute goes
                // to scene.
                tInfo.city_scene = node.Attributes["scene"].Value;
                tInfo.scene = Int32.Parse(node.Attributes["city"].Value);
                tInfo.tacitcID = 8;
                tInfo.tacticlevel = 0;
                tInfo.flag = 0;
                tInfo.refresh();
                //读取剧情
                List<Story_BaseInfo> list = new List<Story_BaseInfo>();
                XmlNodeList storyNodeList = node.SelectNodes("./Story");
                for (int j = 0; j < storyNodeList.Count; j++)
                {
                    // Story entries that Story_BaseInfo.Gen rejects are skipped silently, unlike
                    // bad cells, which fail the load.
                    Story_BaseInfo info = Story_BaseInfo.Gen(storyNodeList[j]);
                    if (info != null)
                    {
                        list.Add(info);
                    }
                }
                Story[i] = list;
                //读取战术
                XmlNodeList cellNodeList = node.SelectNodes("./Cell");
                for (int j = 0; j < cellNodeList.Count; j++)
                {
                    XmlNode cellNode = cellNodeList[j];
                    int id = Int32.Parse(cellNode.Attributes["id"].Value);
                    // The cell id from XML picks an existing cell of the TacticInfo; a null cell
                    // fails the load.
                    TacticCell cell = tInfo.cells[id];
                    if (cell != null)
                    {
                        XmlNodeList cellUnitNodeList = cellNode.SelectNodes("./Unit");
                        for (int k = 0; k < cellUnitNodeList.Count; k++)
                        {
                            // Only the first four Unit nodes of a cell are applied; extra ones are
                            // ignored, matching the four-unit cap in addInfoToXml.
                            if (k >= 4) continue;
                            XmlNode cellUnitNode = cellUnitNodeList[k];
                            int unitInfoID = Int32.Parse(cellUnitNode.Attributes["info"].Value);
                            int num = Int32.Parse(cellUnitNode.Attributes["num"].Value);
                            cell.upDateUnit(k, Container.get(unitInfoID), num);
                        }
                    }
                    else
                    {
                        Logger.LogError("load Xml Tactic cell fail by id [" + id + "]");
                        return false;
                    }
                }
            }
        }
        catch (Exception e)
        {
            string info = "load Copy Xml : \n " + e.Message + "\n" + e.StackTrace;
            Logger.LogError(info);
            return false;
        }
        return true;

    }

    /// <summary>
    /// Writes the current, possibly edited, document under persistentDataPath/Resources named after
    /// the copy code, creating the folder first.
    /// </summary>
    public void saveXml()
    {
        string path = Application.persistentDataPath + "/Resources/" + GetCode() + ".txt";
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        m_XmlDoc.Save(path);
    }

    /// <summary>
    /// Returns false without touching the loaded data when no Copy record has this id.
    /// </summary>
    public bool loadCopy(int id)
    {
        _CopyInfo = DBCManager.getDBC("Copy").getRecord("id", id.ToString());
        if (_CopyInfo == null)
            return false;
        return loadXml(GetCode());
    }

    /// <summary>
    /// Adds one unit of info index to the given cell in the XML only; the in-memory TacticInfo is
    /// not updated. If a Unit with that info exists its num is raised by one (num 3 becomes 4);
    /// otherwise a new Unit with num 1 is appended only if the cell holds fewer than four. A full
    /// cell without a match is left unchanged, and a missing cell is created with a single Unit.
    /// </summary>
    public void addInfoToXml(int scene,int slot,int index)
    {
        XmlNode root = m_XmlTactic[scene];
        XmlNodeList cells = root.SelectNodes("./Cell");
        bool findSlot = false;
        foreach (XmlNode cell in cells)
        {
            if (cell.Attributes["id"].Value == slot.ToString())
            {
                findSlot = true;
                XmlNodeList units = cell.SelectNodes("./Unit");
                bool findUnit = false;
                foreach(XmlNode unit in units)
                {
                    if (unit.Attributes["info"].Value == index.ToString())
                    {
                        findUnit = true;
                        XmlAttribute attrNum = unit.Attributes["num"];
                        attrNum.Value = (Int32.Parse(unit.Attributes["num"].Value)+1).ToString();
                        break;
                    }
                }
                if(!findUnit && units.Count < 4)
                {
                    XmlNode cellUnit = m_XmlDoc.CreateNode(XmlNodeType.Element, "Unit",string.Empty);
                    cell.AppendChild(cellUnit);
                    XmlAttribute attrInfo = m_XmlDoc.CreateAttribute("info");
                    attrInfo.Value = index.ToString();
                    cellUnit.Attributes.Append(attrInfo);
                    XmlAttribute attrNum = m_XmlDoc.CreateAttribute("num");
                    attrNum.Value = "1";
                    cellUnit.Attributes.Append(attrNum);
                    break;
                }
            }
        }
        // Reached only when no Cell carried this slot id, so a full matching cell never gets a
        // duplicate cell.
        if (!findSlot)
        {
            XmlNode cell = m_XmlDoc.CreateNode(XmlNodeType.Element, "Cell", string.Empty);
            root.AppendChild(cell);
            XmlAttribute attrSlot = m_XmlDoc.CreateAttribute("id");
            attrSlot.Value = slot.ToString();
            cell.Attributes.Append(attrSlot);

            XmlNode cellUnit = m_XmlDoc.CreateNode(XmlNodeType.Element, "Unit", string.Empty);
            cell.AppendChild(cellUnit);
            XmlAttribute attrInfo = m_XmlDoc.CreateAttribute("info");
            attrInfo.Value = index.ToString();
            cellUnit.Attributes.Append(attrInfo);
            XmlAttribute attrNum = m_XmlDoc.CreateAttribute("num");
            attrNum.Value = "1";
            cellUnit.Attributes.Append(attrNum);
        }
    }

    /// <summary>
    /// Reverses addInfoToXml in the XML only: num is lowered by one, and at zero the Unit is
    /// removed, or the whole Cell when it was the cell's last Unit. For example, a cell holding
    /// only info 5 with num 1 disappears entirely. Nothing changes if the slot or info is not
    /// found.
    /// </summary>
    public void subInfoToXml(int scene, int slot, int index)
    {
        XmlNode root = m_XmlTactic[scene];
        XmlNodeList cells = root.SelectNodes("./Cell");
        foreach (XmlNode cell in cells)
        {
            if (cell.Attributes["id"].Value == slot.ToString())
            {
                XmlNodeList units = cell.SelectNodes("./Unit");
                foreach (XmlNode unit in units)
                {
                    if (unit.Attributes["info"].Value == index.ToString())
                    {
                        int num = Int32.Parse(unit.Attributes["num"].Value);
                        --num;
                        if (num == 0)
                        {
                            if (units.Count == 1)
                                root.RemoveChild(cell);
                            else
                                cell.RemoveChild(unit);
                        }
                        else
                            unit.Attributes["num"].Value = num.ToString();
                        break;
                    }
                }
            }
        }
    }
    
    public string GetCode()
    {
        // Empty string when no copy record is loaded, which also names the config loadXml tries to
        // read.
        return _CopyInfo == null ? string.Empty : _CopyInfo.get("Code").strVal();
    }
    public int GetMissionTime()
    {
        return _CopyInfo == null ? 0 : _CopyInfo.get("time").intVal();
    }
    public int GetCopyID() 
    {
        return _PlayCopyID;
    }
    public TacticInfo GetCopyInfo(int scene)
    {
        if (scene < 0 || scene >= MaxCopyNum)
            return null;
        return _CopyTactics[scene];
    }
    public int GetCopySceneCount()
    {
        return m_XmlTactic == null ? 0 : m_XmlTactic.Count;
    }
    /// <summary>
    /// Indexes at or past the scene count fall back to "City_0".
    /// </summary>
    public string GetCityScene(int scene)
    {
        if (scene >= GetCopySceneCount())
            return "City_0";
        return m_XmlTactic[scene].Attributes["scene"].Value;
    }
    public int GetCityEnvironment(int scene)
    {
        // Any failure, such as a missing environment attribute, a non-numeric value, an unloaded
        // document or a bad index, gives 0.
        try
        {
            return Int32.Parse(m_XmlTactic[scene].Attributes["environment"].Value);
        }
        catch (Exception)
        {
        }
        return 0;
    }
    public void onEnterLevel(GameLevel level)
    {
        _CurrentLevel = level;
    }
    public void onDestroyLevel()
    {
        _CurrentLevel = null;
    }
    public GameLevel GetGameLevel()
    {
        return _CurrentLevel;
    }
    /// <summary>
    /// Adds the population of heroes in slots 0 to 8 that are marked as invading, then the units of
    /// the invading army, skipping null entries.
    /// </summary>
    public int GetSelfPopulation()
    {
        int ret = 0;
        for (int i = 0; i < 9; ++i)
        {
            HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
            if (info == null || info.isInvade() == false)
                continue;
            ret += info.GetPopulation();
        }
        int c = InvadeArm.GetCount();
        for (int i = 0; i < c; ++i)
        {
			Unit unit = GameData.Invade.InvadeArm.GetUnitByIndex(i);
			if (unit == null)
					continue;
			ret += unit.GetPopulation();
        }
        return ret;
    }
    /// <summary>
    /// Same walk as GetSelfPopulation, summing combat values instead.
    /// </summary>
    public int GetSelfCombat()
    {
        int ret = 0;
        for (int i = 0; i < 9; ++i)
        {
            HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
            if (info == null || info.isInvade() == false)
                continue;
            ret += info.getCombat();
        }
        int c = InvadeArm.GetCount();
        for (int i = 0; i < c; ++i)
        {
			Unit unit = GameData.Invade.InvadeArm.GetUnitByIndex(i);
			if (unit == null)
					continue;
			ret += unit.GetCombat();
        }
        return ret;
    }

    public CopyCity GetCurrentCity() { return _CurrentCity; }
    /// <summary>
    /// Ignored while a previous play request is still pending; the field widths are 8, 8 and 3 bits
    /// in that order. The current city is taken from the copy id locally, without waiting for the
    /// reply.
    /// </summary>
    public void RequestCopyPlay()
    {
        if (_LockPlay)
            return;
        _LockPlay = true;
        NetEvent evt = new NetEvent(Protocol.CW_COPY);
        evt.putInt(OP_COPY_PLAY, 8);
        evt.putInt(_PlayCopyID, 8);
        evt.putInt(_PlayCopyStage, 3);
        evt.flip();

        NetWork.sendWorldEvent(evt);
        _CurrentCity = GameData.City.getByID(_PlayCopyID);
    }
    public void RequestRushCD()
    {
        NetEvent evt = new NetEvent(Protocol.CW_COPY);
        evt.putInt(OP_RUSH, 8);
        evt.flip();

        NetWork.sendWorldEvent(evt);
    }
    /// <summary>
    /// Packs the copy id, time, total population and a unit count of 8 bits, then 14 bits of info
    /// id and 16 bits of count per unit, so the server reads them in exactly this order.
    /// </summary>
    public void RequestRush(int copyid, int time, UnitList units)
    {
        NetEvent evt = new NetEvent(Protocol.CW_COPY);
        evt.putInt(OP_RUSH_INFO, 8);
        evt.putInt(copyid, 32);
        evt.putInt(time, 8);
        int totalPopu = units.GetPopulation();
        evt.putInt(totalPopu, 32);
        evt.putInt(totalPopu, 32);
        int c = units.GetCount();
        evt.putInt(c, 8);

        for (int i = 0; i < c; ++i)
        {
            Unit unit = units.GetUnitByIndex(i);
            evt.putInt(unit.info.id, 14);
            evt.putInt(unit.num, 16);
        }
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }
    public void RequestRansom(int cityID)
    {
        NetEvent evt = new NetEvent(Protocol.CW_COPY);
        evt.putInt(OP_RANSOM, 8);
        evt.putInt(cityID, 8);
        evt.flip();

        NetWork.sendWorldEvent(evt);
    }
    public void RequestRansomTimeUp(int cityID)
    {
        NetEvent evt = new NetEvent(Protocol.CW_COPY);
        evt.putInt(OP_RANSOM_TIME_UP, 8);
        evt.putInt(cityID, 8);
        evt.flip();

        NetWork.sendWorldEvent(evt);
    }
    /// <summary>
    /// On success reads the copy id and loads that copy through the global GameData.Copy before the
    /// mission reads the rest of the event for its support hero. On failure it shows the message
    /// read from the reply and drops the chosen support hero.
    /// </summary>
    public void ResCopyPlay(NetEvent evt)
    {
        _LockPlay = false;
        if (evt.getInt(1) == 1)
        {
            _PlayCopyID = evt.getInt(32);
            GameData.Copy.loadCopy(_PlayCopyID);
            GameData.Mission.CopyMission.RefreshSuppprtHero(evt);
            
			GameData.Mission.CopyMission.StartMission();
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(OP_RANSOM_TIME_UP));
            GameData.Friend.supportHero = null;
        }
    }
    /// <summary>
    /// Reads an 8-bit reward count, then lets each CopyReward unpack its own fields in sequence,
    /// and hands the whole list to the GUI as the single element of the event argument.
    /// </summary>
    public void ResRush(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
            List<CopyReward> rewards = new List<CopyReward>();
            int c = evt.getInt(8);
            for (int i = 0; i < c; ++i)
            {
                CopyReward reward = new CopyReward();
                reward.unPack(evt);
                rewards.Add(reward);
            }
            ArrayList list = new ArrayList();
            list.Add(rewards);
            EventSystem.PushEvent("GUI_RUSH_REWARD", list);
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(OP_RANSOM_TIME_UP));
        }
    }
    /// <summary>
    /// The 32-bit cooldown is added to the server time unscaled, so both must be in the unit
    /// MainProcedure.ConvertTime takes; the resulting moment is pushed to the GUI.
    /// </summary>
    public void ResRushCD(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
            long now = evt.getLong();
            int cd = evt.getInt(32);
            DateTime cdTime = MainProcedure.ConvertTime(now + cd);
            ArrayList list = new ArrayList();
            list.Add(cdTime);
            EventSystem.PushEvent("GUI_RUSH_SHOW",list);
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(OP_RANSOM_TIME_UP));
        }
    }
    public void ResRansom(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
        }
        else
        {
            GameData.Message.OpenMessage(evt.getInt(OP_RANSOM_TIME_UP));
        }
    }
    public void ResRansomTimpUp(NetEvent evt)
    {
        if (evt.getInt(1) == 1)
        {
        }
    }
}
