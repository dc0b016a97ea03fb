using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 邮件信息
/// </summary>
public class GDMail : GDBase
{
    /// <summary>
    /// Holds the three mail lists, the opened mail and per-list unread counts, and parses server
    /// replies into them. The report op codes below go with Protocol.CW_REPORT. The mail op codes
    /// overlap them in value and go with Protocol.CW_MAIL, so the protocol tells them apart.
    /// </summary>
    public const int OP_LIST_ATTACK = 0x00;//获取战报
    public const int OP_LIST_DEFENCE = 0x01;//防守战报
    public const int OP_REMOVE = 0x03;//删除战报
    public const int OP_UPDATE_FLAGS = 0x05;//更新战报信息
    public const int OP_BOX_QUERY = 0x06;//翻牌界面
    public const int OP_BOX_GET_ONE = 0x07;//翻牌一次
    public const int OP_BOX_GET_ALL = 0x08;//翻全部牌

    /// <summary>
    /// Mail op codes, sent with Protocol.CW_MAIL.
    /// </summary>
    public const int OP_LIST = 0x00; //信件列表
    public const int OP_SEND = 0x01; //发送信件
    public const int OP_VIEW = 0x02; //查看信件
    public const int OP_PICK = 0x03; //领取
    public const int OP_MAILREMOVE = 0x04; //删除信件
    public const int OP_RECV = 0x05; //推送邮件
    public const int OP_PROCESS_LEAGUE_INVITE = 0x06; //处理联盟邀请

    /// <summary>
    /// 攻击战报邮件
    /// </summary>
    public ArrayList AtkReport;
    /// <summary>
    /// 防守战报邮件
    /// </summary>
    public ArrayList DefReport;
    /// <summary>
    /// 正常信件
    /// </summary>
    public ArrayList NormalMail;
    /// <summary>
    /// 选择查看的信件
    /// </summary>
    private MailContent SelectMailInfo;
    /// <summary>
    /// 未读信件数量
    /// </summary>
    private int[] _UnReadCount = new int[3]; //0:攻击战报 1:防守战报 2:有附件的信件
    /// <summary>
    /// -1 until OpenMail is called.
    /// </summary>
    private int SelectMailType =-1;

    /// <summary>
    /// 信件初始化
    /// </summary>
    public GDMail()
    {
        
    }

    /// <summary>
    /// 初始化将数据写入数据列中
    /// </summary>
    public override void Initialize()
    {
        // Every other member assumes Initialize has run first, because the lists are created here.
        // Unread counts are reset here and not in Clear.
        AtkReport = new ArrayList();
        DefReport = new ArrayList();
        NormalMail = new ArrayList();
        for ( int i =0; i<_UnReadCount.Length; i++)
        {
            _UnReadCount[i] = 0;
        }
    }

    /// <summary>
    /// Null until OpenMail has selected a mail of a known type.
    /// </summary>
    public MailContent GetMailInfo()
    {
        return SelectMailInfo;
    }

    public int GetMailType()
    {
        return SelectMailType;
    }

    /// <summary>
    /// 打开一封邮件
    /// </summary>
    /// <param name="index"></param>
    public void OpenMail(int type, int index)
    {
        // Type 1 is the attack list, 0 the defence list and 2 normal mail. Any other value only
        // sets the type. index must be in range for that list, or ArrayList throws
        // ArgumentOutOfRangeException.
        SelectMailType = type;
        switch (type)
        {
            case 1:
                SelectMailInfo = (MailContent)(AtkReport[index]);
                GUISystem.Open("GUIMain_MailReport");
                break;
            case 0:
                SelectMailInfo = (MailContent)(DefReport[index]);
                GUISystem.Open("GUIMain_MailReport");
                break;
            case 2:
                SelectMailInfo = (MailContent)(NormalMail[index]);
                GUISystem.Open("GUIMain_MailRes");
                break;
        }
    }
    /// <summary>
    /// 请求所有信件
    /// </summary>
    public void RequestAllMail()
    {
        // The report lists are cleared because their handlers merge into them. NormalMail is left
        // alone since ResNormalMail clears it itself.
        AtkReport.Clear();
        DefReport.Clear();

        // Each list has its own request. Both report requests use CW_REPORT and differ only in the
        // op code.
        NetEvent evt = new NetEvent(Protocol.CW_REPORT);
        evt.putInt(GDMail.OP_LIST_ATTACK, Global.NUM_NORMAL8_BITS);
        evt.flip();
        NetWork.sendWorldEvent(evt);

        NetEvent evt2 = new NetEvent(Protocol.CW_REPORT);
        evt2.putInt(GDMail.OP_LIST_DEFENCE, Global.NUM_NORMAL8_BITS);
        evt2.flip();
        NetWork.sendWorldEvent(evt2);

        NetEvent evt3 = new NetEvent(Protocol.CW_MAIL);
        evt3.putInt(GDMail.OP_LIST, Global.NUM_NORMAL8_BITS);
        evt3.flip();
        NetWork.sendWorldEvent(evt3);
    }

    /// <summary>
    /// 反馈普通邮件
    /// </summary>
    public void ResNormalMail(NetEvent evt)
    {
        // Each reply replaces the whole list.
        NormalMail.Clear();
        int num = evt.getInt(Global.NUM_NORMAL8_BITS);
        for (int i = 0; i < num; ++i)
        {
            MailContent mail = new MailContent();
            mail.id = evt.getInt(Global.NUM_UNUM32_BITS);
            
            // 3-bit kind: 0 marks a system mail, 2 a league invite, and any other value neither.
            int mail_type = evt.getInt(Global.NUM_UNUM3_BITS);
            if (mail_type == 0)
            {
                mail.isSystem = true;
            }
            else if (mail_type == 2)
            {
                mail.isLeagueInvide = true;
            }

            // DateTime.Parse uses the current culture and throws FormatException on a string it
            // cannot read. That stops the parse partway through the stream.
            DateTime time = DateTime.Parse(evt.getString());
            mail.ResDate = String.Empty;
            // Zero-padded month/day and hour:minute. Month 3, day 7, hour 9, minute 5 give "03/07"
            // and "09:05".
            if (time.Month < 10)
                mail.ResDate += "0" + time.Month.ToString();
            else
                mail.ResDate += time.Month.ToString();
            mail.ResDate += "/";
            if (time.Day < 10)
                mail.ResDate += "0" + time.Day.ToString();
            else
                mail.ResDate += time.Day.ToString();
            mail.ResTime = String.Empty;
            if (time.Hour < 10)
                mail.ResTime += "0" + time.Hour.ToString();
            else
                mail.ResTime += time.Hour.ToString();
            mail.ResTime += ":";
            if (time.Minute < 10)
                mail.ResTime += "0" + time.Minute.ToString();
            else
                mail.ResTime += time.Minute.ToString();

            mail.PlayerID = evt.getInt(Global.NUM_UNUM32_BITS);
            mail.SendPlayer = evt.getString();
            mail.MailIcon = evt.getInt(Global.NUM_UNUM4_BITS);
            mail.Playerlevel = evt.getInt(Global.NUM_UNUM7_BITS);

            // num3 and stri are read only to advance the stream past these fields.
            int num3 = evt.getInt(Global.NUM_UNUM32_BITS);
            string stri = evt.getString();

            mail.Title = evt.getString();
            mail.info = evt.getString();
            int num2 = evt.getInt(Global.NUM_NORMAL8_BITS);
            for (int j = 0; j < num2; ++j)
            {
                byte[] data;

                // Each attachment is 5 single-byte reads packed into one array. AddItem unpacks
                // the bit fields.
                data = new byte[5];
                data[0] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
                data[1] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
                data[2] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
                data[3] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
                data[4] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);

                mail.AddItem(data);
            }

            int reads = evt.getInt(Global.NUM_UNUM1_BITS);
            if (reads > 0)
            {
                mail.isRead = true;
            }
            else
            {
                mail.isRead = false;
                GameData.NewEvent.OpenNewEvent(GDNewEvent.eventNorMail);
                // Slot 2 counts unread normal mail, with or without attachments.
                _UnReadCount[2]++;
            }
            
            mail.isPick = evt.getBoolean();
            // Inserting at 0 reverses the server order: entries A, B, C end up as C, B, A.
            NormalMail.Insert(0, mail);
        }
    }

    /// <summary>
    /// 收到普通邮件
    /// </summary>
    /// <param name="evt"></param>
    public void RecvNormalMail(NetEvent evt)
    {
        // Reads one mail in the same layout ResNormalMail uses per entry, so a layout change must
        // be made in both places.
        MailContent mail = new MailContent();
        mail.id = evt.getInt(Global.NUM_UNUM32_BITS);

        int mail_type = evt.getInt(Global.NUM_UNUM3_BITS);
        if (mail_type == 0)
        {
            mail.isSystem = true;
        }
        else if (mail_type == 2)
        {
            mail.isLeagueInvide = true;
        }

        DateTime time = DateTime.Parse(evt.getString());
        mail.ResDate = String.Empty;
        if (time.Month < 10)
            mail.ResDate += "0" + time.Month.ToString();
        else
            mail.ResDate += time.Month.ToString();
        mail.ResDate += "/";
        if (time.Day < 10)
            mail.ResDate += "0" + time.Day.ToString();
        else
            mail.ResDate += time.Day.ToString();
        mail.ResTime = String.Empty;
        if (time.Hour < 10)
            mail.ResTime += "0" + time.Hour.ToString();
        else
            mail.ResTime += time.Hour.ToString();
        mail.ResTime += ":";
        if (time.Minute < 10)
            mail.ResTime += "0" + time.Minute.ToString();
        else
            mail.ResTime += time.Minute.ToString();

        mail.PlayerID = evt.getInt(Global.NUM_UNUM32_BITS);
        mail.SendPlayer = evt.getString();
        mail.MailIcon = evt.getInt(Global.NUM_UNUM4_BITS);
        mail.Playerlevel = evt.getInt(Global.NUM_UNUM7_BITS);

        int num3 = evt.getInt(Global.NUM_UNUM32_BITS);
        string stri = evt.getString();

        mail.Title = evt.getString();
        mail.info = evt.getString();
        int num2 = evt.getInt(Global.NUM_NORMAL8_BITS);
        for (int j = 0; j < num2; ++j)
        {
            byte[] data;

            data = new byte[5];
            data[0] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
            data[1] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
            data[2] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
            data[3] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);
            data[4] = (byte)evt.getInt(Global.NUM_NORMAL8_BITS);

            mail.AddItem(data);
        }

        int reads = evt.getInt(Global.NUM_UNUM1_BITS);
        if (reads > 0)
        {
            mail.isRead = true;
        }
        else
        {
            mail.isRead = false;
            GameData.NewEvent.OpenNewEvent(GDNewEvent.eventNorMail);
            _UnReadCount[2]++;
        }
        mail.isPick = evt.getBoolean();
        NormalMail.Insert(0, mail);
        EventSystem.PushEvent("GUI_MAIL_REFURBISH");
    }

    /// <summary>
    /// 反馈攻击邮件列表
    /// </summary>
    public void ResAtkReport(NetEvent evt)
    {
        int num = evt.getInt(Global.NUM_NORMAL8_BITS);
        for (int i = 0; i < num; ++i)
        {
            MailContent mail = new MailContent();
            mail.id = evt.getInt(Global.NUM_UNUM32_BITS);
            DateTime time = DateTime.Parse(evt.getString());
            mail.ResDate = String.Empty;
            if (time.Month < 10)
                mail.ResDate += "0" + time.Month.ToString();
            else
                mail.ResDate += time.Month.ToString();
            mail.ResDate += "/";
            if (time.Day < 10)
                mail.ResDate += "0" + time.Day.ToString();
            else
                mail.ResDate += time.Day.ToString();
            mail.ResTime = String.Empty;
            if (time.Hour < 10)
                mail.ResTime += "0" + time.Hour.ToString();
            else
                mail.ResTime += time.Hour.ToString();
            mail.ResTime += ":";
            if (time.Minute < 10)
                mail.ResTime += "0" + time.Minute.ToString();
            else
                mail.ResTime += time.Minute.ToString();
            mail.state = evt.getInt(Global.NUM_UNUM4_BITS);
            mail.mode = evt.getInt(Global.NUM_UNUM4_BITS);
            mail.isWin = evt.getBoolean();
            mail.fightTime = evt.getInt(Global.NUM_UNUM32_BITS);
            // The float is scaled to a whole percent and rounded down, so 0.456 gives 45.
            mail.destroyRate = Mathf.FloorToInt(evt.getFloat() * 100);
            mail.CityID = evt.getInt(Global.NUM_UNUM32_BITS);
            ///////////////////////守方
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM4_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getString();
            evt.getInt(Global.NUM_UNUM4_BITS);
            evt.getInt(Global.NUM_UNUM4_BITS);
            int num2 = evt.getInt(Global.NUM_UNUM32_BITS);
            string defenceName = evt.getString();

            evt.getInt(Global.NUM_UNUM4_BITS); //icon

            evt.getInt(Global.NUM_NORMAL8_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            //死亡武将
            int num3 = evt.getInt(Global.NUM_NORMAL8_BITS);
            mail.deadHeroNum = num3;
            for (int j = 0; j < num3; ++j)
            {
                // The leading id is read but not stored, so the 3-argument AddHero leaves serverID
                // at -1.
                int id = evt.getInt(Global.NUM_UNUM32_BITS);
                mail.AddHero(evt.getInt(Global.NUM_UNUM32_BITS), evt.getInt(Global.NUM_UNUM4_BITS),
                    evt.getInt(Global.NUM_NORMAL8_BITS));
            }
            //死亡兵力
            int num4 = evt.getInt(Global.NUM_NORMAL8_BITS);
            mail.deadArmyNum = num4;
            for (int j = 0; j < num4; ++j)
            {
                mail.AddArmy(evt.getInt(Global.NUM_ARMIES_UID_BITS),
                    evt.getInt(Global.NUM_ARMIES_LEVEL_BITS),
                    evt.getInt(Global.NUM_ARMIES_AMOUNT_BITS));
            }

            // A second army list is appended to the first, so deadArmyNum counts both: 3 + 2 gives
            // 5 entries in deadArmy.
            int num5 = evt.getInt(Global.NUM_NORMAL8_BITS);
            mail.deadArmyNum += num5;
            for (int j = 0; j < num5; ++j)
            {
                mail.AddArmy(evt.getInt(Global.NUM_ARMIES_UID_BITS),
                    evt.getInt(Global.NUM_ARMIES_LEVEL_BITS),
                    evt.getInt(Global.NUM_ARMIES_AMOUNT_BITS));
            }
            //////////////////////
            mail.GetHonour = evt.getInt(Global.NUM_UNUM32_BITS);
            // money ends as gained + looted + city repair cost, and jade is built the same way.
            // For example, 100 + 50 + 20 gives 170.
            mail.money = evt.getInt(Global.NUM_UNUM32_BITS); //获得金钱
            mail.money += evt.getInt(Global.NUM_UNUM32_BITS); //抢入库金钱
            mail.jade = evt.getInt(Global.NUM_UNUM32_BITS); //获得玉璧
            mail.jade += evt.getInt(Global.NUM_UNUM32_BITS); //抢入库玉璧
            mail.exploit = evt.getInt(Global.NUM_UNUM32_BITS); //获得军功
            mail.money += evt.getInt(Global.NUM_UNUM32_BITS); //修复城市花费的金钱
            mail.jade += evt.getInt(Global.NUM_UNUM32_BITS); //修复城市花费的玉璧

            mail.Exp = evt.getInt(Global.NUM_UNUM32_BITS); //获得经验
            mail.isRead = evt.getBoolean();
            
            evt.getBoolean();//标记是否厌恨该武将
            int num6 = evt.getInt(Global.NUM_UNUM32_BITS);
            mail.ReportPlayer = evt.getString(); //对方或自己的名字
            
            mail.MailIcon = evt.getInt(Global.NUM_UNUM4_BITS);
            // Level is read as 32 bits in attack reports and as 8 bits in defence reports. Each
            // width must match its own report layout.
            mail.Playerlevel = evt.getInt(Global.NUM_UNUM32_BITS); //对方或自己的玩家等级
            mail.FightPower = evt.getInt(Global.NUM_UNUM32_BITS);

            mail.Honour = evt.getInt(Global.NUM_UNUM32_BITS);
            int i1 = evt.getInt(Global.NUM_UNUM32_BITS);
            int i2 = evt.getInt(Global.NUM_UNUM32_BITS);
            int i3 = evt.getInt(Global.NUM_UNUM32_BITS);
            int i4 = evt.getInt(Global.NUM_UNUM32_BITS);
            int i5 = evt.getInt(Global.NUM_UNUM32_BITS);
            int i6 = evt.getInt(Global.NUM_UNUM32_BITS);

            num3 = evt.getInt(Global.NUM_NORMAL8_BITS);
            for (int j = 0; j < num3; ++j)
            {
                evt.getInt(Global.NUM_UNUM32_BITS);
                evt.getInt(Global.NUM_UNUM32_BITS);
                evt.getInt(Global.NUM_UNUM4_BITS);
                evt.getInt(Global.NUM_UNUM8_BITS);
            }

            num4 = evt.getInt(Global.NUM_NORMAL8_BITS);
            for (int j = 0; j < num4; ++j)
            {
                evt.getInt(Global.NUM_ARMIES_UID_BITS);
                evt.getInt(Global.NUM_ARMIES_LEVEL_BITS);
                evt.getInt(Global.NUM_ARMIES_AMOUNT_BITS);
            }
            num5 = evt.getInt(Global.NUM_NORMAL8_BITS);
            for (int j = 0; j < num5; ++j)
            {
                evt.getInt(Global.NUM_ARMIES_UID_BITS);
                evt.getInt(Global.NUM_ARMIES_LEVEL_BITS);
                evt.getInt(Global.NUM_ARMIES_AMOUNT_BITS);
            }

            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);

            bool iss = evt.getBoolean();
            bool attack = evt.getBoolean();
            evt.getBoolean();

            // The wire flags are negated: false on the wire makes CanAward true.
            mail.CanAward = !evt.getBoolean(); //可以领取奖励
            mail.CanGetReward = !evt.getBoolean(); //可以领取悬赏，只有城池战才有

            // Raises slot 0 of the unread counts and the attack-report marker.
            if (!mail.isRead)
            {
                GameData.NewEvent.OpenNewEvent(GDNewEvent.eventAtkMail);
                _UnReadCount[0]++;
            }
            // Reports are merged by id. A known id replaces the stored entry in place, and every
            // match is replaced because the loop does not stop. An unknown id goes to the front.
            // The list is not cleared here; RequestAllMail clears it before asking again.
            bool isHave = false;
            for (int k = 0; k < AtkReport.Count; k++)
            {
                MailContent callbak = (MailContent)AtkReport[k];
                if (callbak.id == mail.id)
                {
                    AtkReport[k] = mail;
                    isHave = true;
                }
            }
            if (!isHave)
            {
                AtkReport.Insert(0, mail);
            }
        }
    }
	/// <summary>
	/// Lists the defence fight report.
	/// </summary>
	/// <param name="evt">Evt.</param>
    public void ResDefReport(NetEvent evt)
    {
        int num = evt.getInt(Global.NUM_NORMAL8_BITS);
        for (int i = 0; i < num; ++i)
        {
            MailContent mail = new MailContent();
            mail.id = evt.getInt(Global.NUM_UNUM32_BITS);
            DateTime time = DateTime.Parse(evt.getString());
            mail.ResDate = String.Empty;
            if (time.Month < 10)
                mail.ResDate += "0" + time.Month.ToString();
            else
                mail.ResDate += time.Month.ToString();
            mail.ResDate += "/";
            if (time.Day < 10)
                mail.ResDate += "0" + time.Day.ToString();
            else
                mail.ResDate += time.Day.ToString();
            mail.ResTime = String.Empty;
            if (time.Hour < 10)
                mail.ResTime += "0" + time.Hour.ToString();
            else
                mail.ResTime += time.Hour.ToString();
            mail.ResTime += ":";
            if (time.Minute < 10)
                mail.ResTime += "0" + time.Minute.ToString();
            else
                mail.ResTime += time.Minute.ToString();
            mail.state = evt.getInt(Global.NUM_UNUM4_BITS);
            mail.mode = evt.getInt(Global.NUM_UNUM4_BITS);
            
            // The wire win flag is negated for defence reports.
            mail.isWin = !evt.getBoolean();
            mail.fightTime = evt.getInt(Global.NUM_UNUM32_BITS);
            mail.destroyRate = Mathf.FloorToInt(evt.getFloat() * 100);
            mail.CityID = evt.getInt(Global.NUM_UNUM32_BITS);
            ///////////////////////守方
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM4_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getString();
            evt.getInt(Global.NUM_UNUM4_BITS);
            evt.getInt(Global.NUM_UNUM4_BITS);
            mail.PlayerID = evt.getInt(Global.NUM_UNUM32_BITS);
            mail.ReportPlayer = evt.getString();
            
            mail.MailIcon = evt.getInt(Global.NUM_UNUM4_BITS);
            mail.Playerlevel = evt.getInt(Global.NUM_NORMAL8_BITS);
            
            mail.FightPower = evt.getInt(Global.NUM_UNUM32_BITS);
            mail.Honour = evt.getInt(Global.NUM_UNUM32_BITS);

            //死亡武将
            int num3 = evt.getInt(Global.NUM_NORMAL8_BITS);
            mail.deadHeroNum = num3;
            for (int j = 0; j < num3; ++j)
            {
                // Here the leading id is kept as serverID.
                int id = evt.getInt(Global.NUM_UNUM32_BITS);
                mail.AddHero(evt.getInt(Global.NUM_UNUM32_BITS), evt.getInt(Global.NUM_UNUM4_BITS),
                    evt.getInt(Global.NUM_NORMAL8_BITS), id);
            }
            //死亡兵力
            int num4 = evt.getInt(Global.NUM_NORMAL8_BITS);
            mail.deadArmyNum = num4;
            for (int j = 0; j < num4; ++j)
            {
                mail.AddArmy(evt.getInt(Global.NUM_ARMIES_UID_BITS),
                    evt.getInt(Global.NUM_ARMIES_LEVEL_BITS),
                    evt.getInt(Global.NUM_ARMIES_AMOUNT_BITS));
            }

            int num5 = evt.getInt(Global.NUM_NORMAL8_BITS);
            mail.deadArmyNum += num5;
            for (int j = 0; j < num5; ++j)
            {
                mail.AddArmy(evt.getInt(Global.NUM_ARMIES_UID_BITS),
                    evt.getInt(Global.NUM_ARMIES_LEVEL_BITS),
                    evt.getInt(Global.NUM_ARMIES_AMOUNT_BITS));
            }
            //////////////////////
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);

            // isRead appears twice in this layout, and the later read decides the stored value.
            mail.isRead = evt.getBoolean();
            // Read and dropped, but needed to keep the stream aligned.
            evt.getBoolean(); //标记是否厌恨该武将

            int offens = evt.getInt(Global.NUM_UNUM32_BITS);
            string attackName = evt.getString();
            evt.getInt(Global.NUM_UNUM4_BITS);//icon

            evt.getInt(Global.NUM_UNUM32_BITS);

            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            evt.getInt(Global.NUM_UNUM32_BITS);
            //死亡武将
            num3 = evt.getInt(Global.NUM_NORMAL8_BITS);
            for (int j = 0; j < num3; ++j)
            {
                evt.getInt(Global.NUM_UNUM32_BITS);
                evt.getInt(Global.NUM_UNUM32_BITS);
                evt.getInt(Global.NUM_UNUM4_BITS);
                evt.getInt(Global.NUM_UNUM8_BITS);
            }
            //死亡兵力
            num4 = evt.getInt(Global.NUM_NORMAL8_BITS);
            for (int j = 0; j < num4; ++j)
            {
                evt.getInt(Global.NUM_ARMIES_UID_BITS);
                evt.getInt(Global.NUM_ARMIES_LEVEL_BITS);
                evt.getInt(Global.NUM_ARMIES_AMOUNT_BITS);
            }

            num5 = evt.getInt(Global.NUM_NORMAL8_BITS);
            for (int j = 0; j < num5; ++j)
            {
                evt.getInt(Global.NUM_ARMIES_UID_BITS);
                evt.getInt(Global.NUM_ARMIES_LEVEL_BITS);
                evt.getInt(Global.NUM_ARMIES_AMOUNT_BITS);
            }
            //////////////////////
            mail.GetHonour = evt.getInt(Global.NUM_UNUM32_BITS);
            // money and jade each sum three received amounts. The two spend values after them are
            // read and dropped.
            mail.money = evt.getInt(Global.NUM_UNUM32_BITS); //获得金钱
            mail.jade = evt.getInt(Global.NUM_UNUM32_BITS); //获得玉璧
            mail.money += evt.getInt(Global.NUM_UNUM32_BITS); //出库金钱
            mail.money += evt.getInt(Global.NUM_UNUM32_BITS); //城市奖励金钱
            mail.jade += evt.getInt(Global.NUM_UNUM32_BITS); //出库玉璧
            mail.jade += evt.getInt(Global.NUM_UNUM32_BITS); //城市奖励玉璧

            evt.getInt(Global.NUM_UNUM32_BITS); //消耗的金钱
            evt.getInt(Global.NUM_UNUM32_BITS); //消耗的玉璧
            // This second isRead is the one that stays and drives slot 1 of the unread counts.
            mail.isRead = evt.getBoolean();

            if (!mail.isRead)
            {
                GameData.NewEvent.OpenNewEvent(GDNewEvent.eventDefMail);
                _UnReadCount[1]++;
            }
            evt.getBoolean(); //标记是否厌恨该武将
            mail.CanAvenge = !evt.getBoolean(); //可以复仇
            mail.CanAward = !evt.getBoolean(); //可以领取奖励
            mail.CanGetReward = !evt.getBoolean(); //可以领取城市悬赏

            // Same merge by id as in ResAtkReport.
            bool isHave = false;
            for (int k = 0; k < DefReport.Count; k++)
            {
                MailContent callbak = (MailContent)DefReport[k];
                if (callbak.id == mail.id)
                {
                    DefReport[k] = mail;
                    isHave = true;
                }
            }
            if (!isHave)
            {
                DefReport.Insert(0, mail);
            }
        }
    }

    /// <summary>
    /// 删除信件反馈
    /// </summary>
    public void RemoveMail(NetEvent evt)
    {
        // A success flag comes first. On success an id follows; on failure a message id to show
        // follows.
        if (evt.getBoolean())
        {
            int id = evt.getInt(Global.NUM_UNUM32_BITS);
            MailContent temp = null;
            foreach (MailContent mail in NormalMail)
            {
                if (id == mail.id)
                {
                    // The unread count drops only if the removed mail was still unread. The marker
                    // closes when the count reaches 0.
                    if (!mail.isRead)
                    {
                        _UnReadCount[2]--;
                        if (_UnReadCount[2] == 0)
                        {
                            GameData.NewEvent.CloseNewEvent(GDNewEvent.eventNorMail);
                        }
                    }
                    temp = mail;
                    break;
                }
            }
            if (temp != null)
            {
                NormalMail.Remove(temp);
            }
            EventSystem.PushEvent("GUI_MAIL_REFURBISH");
        }
        else
        {
            int msgid = evt.getInt(Global.NUM_UNUM32_BITS);
            GameData.Message.OpenMessage(msgid);
        }
    }

    /// <summary>
    /// 删除战报反馈
    /// </summary>
    /// <param name="evt"></param>
    public void RemoveReportMail(NetEvent evt)
    {
        int id = evt.getInt(Global.NUM_UNUM32_BITS);
        // One bit picks the list: 0 for attack, 1 for defence.
        int op = evt.getInt(Global.NUM_UNUM1_BITS);
        MailContent temp = null;
        switch (op)
        {
            case 0: //删除攻击战报
                foreach (MailContent mail in AtkReport)
                {
                    if (mail.id == id)
                    {
                        if (!mail.isRead)
                        {
                            _UnReadCount[0]--;
                            if (_UnReadCount[0] == 0)
                            {
                                GameData.NewEvent.CloseNewEvent(GDNewEvent.eventAtkMail);
                            }
                        }
                        temp = mail;
                        break;
                    }
                }
                if (temp != null)
                {
                    AtkReport.Remove(temp);
                }
                break;
            case 1: //删除防守战报
                foreach (MailContent mail in DefReport)
                {
                    if (mail.id == id)
                    {
                        if (!mail.isRead)
                        {
                            _UnReadCount[1]--;
                            if (_UnReadCount[1] == 0)
                            {
                                GameData.NewEvent.CloseNewEvent(GDNewEvent.eventDefMail);
                            }
                        }
                        temp = mail;
                        break;
                    }
                }
                if (temp != null)
                {
                    DefReport.Remove(temp);
                }
                break;
        }
        // Pushed even when no report had that id.
        EventSystem.PushEvent("GUI_MAIL_REFURBISH");
    }

    /// <summary>
    /// 领取邮件中的物品
    /// </summary>
    public void ResPickMail(NetEvent evt)
    {
        bool res = evt.getBoolean();
        if (res)
        {
            int id = evt.getInt(Global.NUM_UNUM32_BITS);
            for (int i = 0; i < NormalMail.Count; i++)
            {
                MailContent mail = (MailContent)NormalMail[i];
                if (mail.id == id)
                {
                    mail.isPick = true;
                    // Pushed once per matching mail.
                    EventSystem.PushEvent("GUI_MAIL_PICKITEM");
                }
            }
        }
        else
        {
            int msgid = evt.getInt(Global.NUM_UNUM32_BITS);
            GameData.Message.OpenMessage(msgid);
        }
    }

    /// <summary>
    /// 根据服务器报告更新本地邮件
    /// </summary>
    /// <param name="evt"></param>
    public void UpdateReport(NetEvent evt)
    {
        // Only defence reports are searched. The three flags are read only when a match exists;
        // with no match they are left unconsumed in evt.
        int id = evt.getInt(Global.NUM_UNUM32_BITS);
        foreach (MailContent mail in DefReport)
        {
            if (mail.id == id)
            {
                mail.CanAvenge = !evt.getBoolean();
                mail.CanAward = !evt.getBoolean();
                mail.CanGetReward = !evt.getBoolean();

                EventSystem.PushEvent("GUI_MAIL_REFURBISH");
                break;
            }
        }
    }

    /// <summary>
    /// 打开幸运卡刷新界面
    /// </summary>
    /// <param name="id"></param>
    public void OpenMailLuck(int id)
    {
        // The refresh event is pushed once per defence report, not once per match, and never when
        // the list is empty.
        foreach (MailContent mail in DefReport)
        {
            if (mail.id == id)
            {
                mail.CanGetReward = false;
            }
            EventSystem.PushEvent("GUI_MAIL_REFURBISH");
        }
    }

    public void Clear()
    {
        // Unread counts are left as they are.
        AtkReport.Clear();
        DefReport.Clear();
        NormalMail.Clear();
    }

    /// <summary>
    /// 请求同意邀请加入联盟
    /// </summary>
    /// <param name="id">邮件ID</param>
    public void RequestAgreeLeagueInvide(int id)
    {
        NetEvent evt = new NetEvent(Protocol.CW_MAIL);
        evt.putInt(GDMail.OP_PROCESS_LEAGUE_INVITE, Global.NUM_NORMAL8_BITS);
        evt.putInt(id, Global.NUM_UNUM32_BITS); //邮件ID
        // One bit, where 1 means agree.
        evt.putInt(1, Global.NUM_UNUM1_BITS); //同意
        evt.flip();
        NetWork.sendWorldEvent(evt);
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made through it affect this object.
    /// </summary>
    public ArrayList getNormalMail()
    {
        return NormalMail;
    }

    public ArrayList getAtkReport()
    {
        return AtkReport;
    }

    public ArrayList getDefReport()
    {
        return DefReport;
    }

    #region 战报相关反馈

    /// <summary>
    /// 发送战报邮件反馈
    /// </summary>
    /// <param name="evt"></param>
    public void SendMailResult(NetEvent evt)
    {
        // The server's boolean picks which of two message ids is shown.
        if (evt.getBoolean())
        {
            GameData.Message.OpenMessage(3003);
        }
        else
        {
            GameData.Message.OpenMessage(3004);
        }
    }

    /// <summary>
    /// 将服务器时间转换为DataTime数据
    /// </summary>
	/// <param name="javaMS"></param>
    public DateTime ConvertJavaMiliSecondToDateTime(long javaMS)
    {
        DateTime minDate = new DateTime(1970 , 1 , 1 , 0 , 0 , 0 , DateTimeKind.Utc);
        // Milliseconds since the Unix epoch in UTC, converted to local time. One millisecond is
        // 10,000 ticks, so 1500 gives the epoch plus 1.5 seconds.
        DateTime dt = minDate.Add(new System.TimeSpan(javaMS * TimeSpan.TicksPerMillisecond)).ToLocalTime();
        return dt;
    }

    /// <summary>
    /// 请求已读邮件
    /// </summary>
    public void SendReadMail(int type, int id)
    {
        if (type == 0)
        {
            NetEvent evt = new NetEvent(Protocol.CW_REPORT);
            // Op 2 on CW_REPORT marks a report read; no constant names it.
            evt.putInt(2, Global.NUM_NORMAL8_BITS); //命令头
            evt.putInt(id, Global.NUM_UNUM32_BITS);
            // One bit, so only types 0 and 1 fit here.
            evt.putInt(type, Global.NUM_UNUM1_BITS);
            evt.flip();
            NetWork.sendWorldEvent(evt);
            // The local count drops right after sending, without waiting for a reply.
            _UnReadCount[0]--;
            if (_UnReadCount[0] == 0)
            {
                GameData.NewEvent.CloseNewEvent(GDNewEvent.eventAtkMail);
            }
        }
        if (type == 1)
        {
            NetEvent evt = new NetEvent(Protocol.CW_REPORT);
            evt.putInt(2, Global.NUM_NORMAL8_BITS); //命令头
            evt.putInt(id, Global.NUM_UNUM32_BITS);
            evt.putInt(type, Global.NUM_UNUM1_BITS);
            evt.flip();
            NetWork.sendWorldEvent(evt);
            _UnReadCount[1]--;
            if (_UnReadCount[1] == 0)
            {
                GameData.NewEvent.CloseNewEvent(GDNewEvent.eventDefMail);
            }
        }
        if (type == 2)
        {
            // Normal mail is marked read through OP_VIEW on CW_MAIL.
            NetEvent evt = new NetEvent(Protocol.CW_MAIL);
            evt.putInt(GDMail.OP_VIEW, Global.NUM_NORMAL8_BITS); //命令头
            evt.putInt(id, Global.NUM_UNUM32_BITS);
            evt.flip();
            NetWork.sendWorldEvent(evt);
            _UnReadCount[2]--;
            if (_UnReadCount[2] == 0)
            {
                GameData.NewEvent.CloseNewEvent(GDNewEvent.eventNorMail);
            }
        }
    }
    #endregion

    /// <summary>
    /// 点击回复打开写信界面
    /// </summary>
    /// <param name="name">回复邮件的名字</param>
    public static void OpenWriteMail(string name)
    {
        GameObject temp = null;
        // The window object arrives in the callback, so the name is set there, after the window
        // opens.
        GUISystem.Open("GUIMailWrite", delegation => {
            temp = (GameObject)delegation;
            GUIWriteMail write = temp.transform.GetComponent<GUIWriteMail>();
            write.SetPlayerName(name);
        });
    }
}

/// <summary>
/// 邮件内容
/// </summary>
public class MailContent
{
    /// <summary>
    /// One mail or report as parsed. Report fields keep their defaults for normal mail, and the
    /// other way round. PlayerID, state, mode, FightPower and CityID use -1 for not set.
    /// </summary>
    public int MailIcon;
    public int id;
    public bool isRead;

    /// <summary>
    /// 时间
    /// </summary>
    public string ResTime;
    /// <summary>
    /// 日期
    /// </summary>
    public string ResDate;
    /// <summary>
    /// 玩家等级
    /// </summary>
    public int Playerlevel;
    /// <summary>
    /// 邮件内容
    /// </summary>
    public string info;
    /// <summary>
    /// 发件人名称
    /// </summary>
    public string SendPlayer;
    /// <summary>
    /// 邮件标题
    /// </summary>
    public string Title;
    /// <summary>
    /// 附件的个数
    /// </summary>
    public int itemNum;
    /// <summary>
    /// 代表Item的物品种类
    /// </summary>
    public ArrayList ItemList = new ArrayList();
    /// <summary>
    /// 是否为系统邮件
    /// </summary>
    public bool isSystem;
    /// <summary>
    /// 是否为邀请加入联盟的系统邮件
    /// </summary>
    public bool isLeagueInvide;
    /// <summary>
    /// 是否领取了邮件中的道具
    /// </summary>
    public bool isPick;

    #region 战报相关数据
    /// <summary>
    /// 死亡武将数量
    /// </summary>
    public int deadHeroNum;
    /// <summary>
    /// 死亡兵力数量
    /// </summary>
    public int deadArmyNum;
    /// <summary>
    /// 武将死亡列表
    /// </summary>
    public ArrayList deadHero = new ArrayList();
    /// <summary>
    /// 兵力死亡列表
    /// </summary>
    public ArrayList deadArmy = new ArrayList();
    /// <summary>
    /// 战斗力
    /// </summary>
    public int Honour;
    /// <summary>
    /// 战斗结果
    /// </summary>
    public bool isWin;
    /// <summary>
    /// 战利品玉璧
    /// </summary>
    public int jade;
    /// <summary>
    /// 战利品钱
    /// </summary>
    public int money;
    /// <summary>
    /// 获得经验
    /// </summary>
    public int Exp;
    /// <summary>
    /// 战功
    /// </summary>
    public int exploit;
    /// <summary>
    /// 获得声望
    /// </summary>
    public int GetHonour;
    /// <summary>
    /// 破坏率
    /// </summary>
    public float destroyRate;
    /// <summary>
    /// 战斗用时
    /// </summary>
    public int fightTime;
    /// <summary>
    /// 玩家ID
    /// </summary>
    public int PlayerID = -1;
    /// <summary>
    /// 进攻状态
    /// </summary>
    public int state = -1;
    /// <summary>
    /// 进攻方式
    /// </summary>
    public int mode = -1;
    /// <summary>
    /// 对方或自己的战力
    /// </summary>
    public int FightPower = -1;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string ReportPlayer;
    /// <summary>
    /// 战城ID
    /// </summary>
    public int CityID = -1;

    /// <summary>
    /// 可以复仇
    /// </summary>
    public bool CanAvenge;
    /// <summary>
    /// 可以领取奖励
    /// </summary>
    public bool CanAward;
    /// <summary>
    /// 可以领取悬赏
    /// </summary>
    public bool CanGetReward;
    #endregion
    /// <summary>
    /// 中间参数，用于传递物体种类和数目
    /// </summary>
    public class MailItem
    {
        /// <summary>
        /// -1 or an empty string marks a value not set.
        /// </summary>
        public string ItemIcon = String.Empty;
        public string backIcon = String.Empty;
        public int itemNum = -1;
        public int level = -1;
    };
    /// <summary>
    /// 战报中死亡的武将数据
    /// </summary>
    public class Mail_HeroInfo
    {
        /// <summary>
        /// hero表中的ID
        /// </summary>
        public int heroid;
        /// <summary>
        /// 武将品阶
        /// </summary>
        public int heroQuality;
        /// <summary>
        /// 武将等级
        /// </summary>
        public int heroLevel;
        /// <summary>
        /// 服务器中的ID
        /// </summary>
        public int serverID = -1;
    }
    /// <summary>
    /// 战报中死亡兵力数据
    /// </summary>
    public class Mail_ArmyInfo
    {
        /// <summary>
        /// Army表中的ID
        /// </summary>
        public int armId;
        /// <summary>
        /// 死亡个数
        /// </summary>
        public int armNum;
        /// <summary>
        /// 兵种等级
        /// </summary>
        public int armLevel;
    }

    /// <summary>
    /// 加入附件物品道具
    /// </summary>
    /// <param name="b"></param>
    public void AddItem(byte[] b)
    {
        MailItem item = new MailItem();
        // The first field picks the layout. The other fields sit at fixed bit offsets inside the 5
        // bytes (40 bits) read per attachment.
        int op = getInt(b, 0, Global.NUM_ITEM_TYPE_BITS);
        // items[0] repeats the kind. Slots a kind does not fill stay 0.
        int[] items = new int[5];
        // Kinds other than 0 to 3 are dropped without touching ItemList or itemNum.
        switch (op)
        {
            case -1:
                return;
            case 0:
                items[0] = 0;
                items[1] = getInt(b, Global.NUM_ITEM_TYPE_BITS, 5);
                items[2] = getInt(b, 8, Global.NUM_ITEM_ID_BITS);
                ItemList.Add(items);
                itemNum++;
                break;
            case 1:
                items[0] = 1;
                items[1] = getInt(b, Global.NUM_ITEM_TYPE_BITS, 20);
                items[2] = getInt(b, 23, 10);
                ItemList.Add(items);
                itemNum++;
                break;
            case 2:
                items[0] = 2;
                // Stored scaled, so a raw value of 3 becomes 30000.
                items[1] = getInt(b, Global.NUM_ITEM_TYPE_BITS, 11) * 10000;
                items[2] = getInt(b, 14, Global.NUM_EQUIP_STARS_BITS);
                items[3] = getInt(b, 17, Global.NUM_ITEM_RACE_BITS);
                items[4] = getInt(b, 24, Global.NUM_EQUIP_LEVEL_BITS);
                ItemList.Add(items);
                itemNum++;
                break;
            case 3: //钱、玉璧、将魂
                items[0] = 3;
                items[1] = getInt(b, 3, 14);
                items[2] = getInt(b, 17, Global.NUM_EQUIP_LEVEL_BITS);
                ItemList.Add(items);
                itemNum++;
                break;
        }
    }
    /// <summary>
    /// 加入死亡武将
    /// </summary>
    public void AddHero(int id, int quality, int Herolevel)
    {
        Mail_HeroInfo heroInfo = new Mail_HeroInfo();
        heroInfo.heroid = id;
        heroInfo.heroQuality = quality;
        heroInfo.heroLevel = Herolevel;
        deadHero.Add(heroInfo);
    }
    /// <summary>
    /// 加入死亡武将
    /// </summary>
    public void AddHero(int id, int quality, int Herolevel, int serverid)
    {
        Mail_HeroInfo heroInfo = new Mail_HeroInfo();
        heroInfo.heroid = id;
        heroInfo.heroQuality = quality;
        heroInfo.heroLevel = Herolevel;
        heroInfo.serverID = serverid;
        deadHero.Add(heroInfo);
    }
    /// <summary>
    /// 加入死亡兵力
    /// </summary>
    public void AddArmy(int id, int Armlevel, int num)
    {
        Mail_ArmyInfo armInfo = new Mail_ArmyInfo();
        armInfo.armId = id;
        armInfo.armLevel = Armlevel;
        armInfo.armNum = num;
        deadArmy.Add(armInfo);
    }

    /// <summary>
    /// 获得整形
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="valbits"></param>
    /// <returns></returns>
    public long get(byte[] data, int offset, int valbits)
    {
        // A field that runs past the buffer is cut to the bits that remain. With 40 bits, offset
        // 36 and 10 bits reads only 4. An offset at or past the end gives a count of zero or less,
        // so 0 is returned.
        if (offset + valbits >= data.Length * 8)
        {
            valbits = data.Length * 8 - offset;
        }
        long val = 0;
        for (int i = 0; i < valbits; i++)
        {
            int c = offset + i;
            // Bit c comes from byte c>>3, bit c&7, so fields are packed least-significant bit
            // first. For example, data[0]=0x06 read at offset 1 for 2 bits gives 3.
            int masked = data[c >> 3] & (1 << (c & 7));
            if (masked != 0)
            {
                // 1 << 31 is a negative int that sign-extends into the long, so a 32-bit field
                // with its top bit set comes back negative. Bits past 31 fold back onto the low
                // bits through i & 31.
                val |= (1 << (i & 31));
            }
        }
        return val;
    }

    /// <summary>
    /// The cast keeps the low 32 bits of the long.
    /// </summary>
    public int getInt(byte[] data, int offset, int valbits)
    {
        return (int)get(data, offset, valbits);
    }
    /// <summary>
    /// 获得资源贴图的物体名称
    /// </summary>
    /// <returns></returns>
    private string getResource(int index)
    {
        // Maps a resource index to an icon sprite name. An unknown index gives an empty string.
        switch (index)
        {
            case 0: //元宝
                return "UI_juwai_yuanbao";
            case 1: //金钱
                return "UI_ICON_shangcheng_jinqian01";
            case 2: //玉璧
                return "UI_ICON_shangcheng_hunyu01";
            case 3: //主角经验
                return "UI_ICON_Exp";
            default:
                return String.Empty;
        }
    }
}
