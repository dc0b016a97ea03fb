//帮派信息
public class LeagueInfo{
    public int id;
    public int rank;
    public string name;
    public string mastername;
    public int level;
    public int applytype; //0不需要申请 1需要申请（战力足够） 2 需要申请（战力不足）
    public int summonCount;//召唤师数量
    public int num;	//	 帮派成员数量
    public int fund; //帮派资金
    public int exp;	//当前经验
    public string announce;
    //----------------------------------------
    public void Unpack(NetEvent evt){
        // Bit widths bound the ranges: rank is 0 to 16383, level and num are 0 to 127, and
        // applytype is 0 to 3.
        id = evt.getInt(32);
        rank = evt.getInt(14);
        name = evt.getString();
        mastername = evt.getString();
        level = evt.getInt(7);
        applytype = evt.getInt(2);
        summonCount = evt.getInt(32);
        num = evt.getInt(7);
        fund = evt.getInt(32);
        exp = evt.getInt(32);
        announce = evt.getString();
    }
}

// 帮派列表界面帮派信息
public class LeagueListInfo{
    public int id;
    public int rank;
    public string name;
    public string mastername;
    public int level;
    public int num;	//	 帮派成员数量
    //-------------------------
    public void Unpack(NetEvent evt){
        id = evt.getInt(32);
        rank = evt.getInt(14);
        name = evt.getString();
        mastername = evt.getString();
        level = evt.getInt(7);
        // Skips the 2-bit field that LeagueInfo reads as applytype; this list form stops after
        // num, so fund, exp and the announcement are not read.
        evt.getInt(2);
        num = evt.getInt(7);
    }
}

//帮派成员信息
public class LeagueMemberInfo{
    public int uid;
    public string name;
    public int level;
    public int vip;
    public int job;
    public int power;
    public int contributionToday;
    public int contributionTotal;
    public int townID;
    //-----------------------
    public void Unpack(NetEvent evt){
        uid = evt.getInt(32);
        name = evt.getString();
        // vip is read before level, unlike the field declaration order; swapping these reads would
        // misalign every later field.
        vip = evt.getInt(4);
        level = evt.getInt(7);
        job = evt.getInt(7);
        power = evt.getInt(32);
        contributionToday = evt.getInt(32);
        contributionTotal = evt.getInt(32);
        townID = evt.getInt(7);
        // A read of 127, the largest 7-bit value, becomes -1; any other value is kept.
        townID = townID == 127 ? -1 : townID;
    }
}

//申请信息
public class LeagueApplyInfo{
    public int uid;
    public string name;
    public int vip;
    public int power;
    //-----------------------
    public void Unpack(NetEvent evt){
        // Same opening as LeagueMemberInfo (uid, name, 4-bit vip), followed directly by power.
        uid = evt.getInt(32);
        name = evt.getString();
        vip = evt.getInt(4);
        power = evt.getInt(32);
    }
}
