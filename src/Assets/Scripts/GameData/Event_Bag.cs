/*
 * Keeps the client-side copy of the player's inventory as one 300-slot array, split into four
 * fixed ranges: main 0–104, soul 105–194, equip 195–284 and temp 285–299. Request methods write an
 * operation code and its fields into a CW_ITEM NetEvent and send it to the world server. The Res
 * handlers read the server's replies field by field, update the array, and push GUI events. Each
 * GUI event carries the slot index relative to its own range. Initialize must run before any
 * section accessor or count, because the Section views are only created there.
 */
using System.Collections;
using System;
/// <summary>
/// 背包实现
/// </summary>
public class GDBag : GDBase
{
    /// <summary>
    /// Window onto part of a shared Item array: index 0 of the section maps to data[start], and
    /// indices outside 0..size-1 read as null or are ignored on write.
    /// </summary>
    public class Section
    {
        public Item[] data;
        public int start;
        public int size;

        public Section(Item[] data, int start, int size)
        {
            this.data = data;
            this.start = start;
            this.size = size;
        }

        public Item Get(int index)
        {
            if (index < 0 || index >= size)
            {
                return null;
            }
            return data[start + index];
        }

        public void Set(Item item, int index)
        {
            if (index < 0 || index >= size)
            {
                return;
            }
            data[start + index] = item;
        }

        /// <summary>
        /// Counts occupied slots by scanning the whole window, so the cost is proportional to size,
        /// not to the number of items.
        /// </summary>
        public int Count()
        {
            int count = 0;
            for(int i = 0; i < size; ++i) {
                if (data[start + i] != null)
                {
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// 主背包 最大数量
	/// </summary>
    public const int MaxMainNum		= 105;
	/// <summary>
	/// 武魂仓库 最大数量
	/// </summary>
    public const int MaxSoulBagNum = 90;
	/// <summary>
	/// 装备包 最大数量
	/// </summary>
    public const int MaxEquipBagNum = 90;
	/// <summary>
	/// 暂存包 最大数量
	/// </summary>
    public const int MaxTempNum		= 15;
    /// <summary>
    /// Equals the sum of the four ranges (105 + 90 + 90 + 15), so TempOffset + MaxTempNum ends
    /// exactly at the array bound.
    /// </summary>
    public const int MaxItemNum		= 300;

	/// <summary>
	/// 主背包偏移
	/// </summary>
    public const int MainOffset		= 0;
	/// <summary>
	/// 武魂偏移
	/// </summary>
    public const int SoulOffset		= 105;
	/// <summary>
	/// 装备偏移
	/// </summary>
    public const int EquipOffset = 195;
	/// <summary>
	/// 暂存偏移
	/// </summary>
    public const int TempOffset = 285;
	
	/// <summary>
	/// Operation codes written as the first field of every CW_ITEM request.
	/// </summary>
	public const int OP_LIST = 0;
	public const int OP_ADD = 1;
	public const int OP_REMOVE = 2;
	public const int OP_SWAP = 3;
	public const int OP_MOUNT_SOUL = 4;
	public const int OP_MOUNT_EQUIP = 5;
	public const int OP_UNMOUNT_SOUL = 6;
	public const int OP_UNMOUNT_EQUIP = 7;
	public const int OP_USE = 8;
	public const int OP_SALE = 9;
	public const int OP_SORT = 10;

	/// <summary>
	/// Bag type values; only RequestBagSort takes one, as its bag_type argument.
	/// </summary>
	public const int Bag_Main = 0;
	public const int Bag_Soul = 1;
	public const int Bag_Equip = 2;
    public const int Bag_Temp = 3;

    /// <summary>
    /// 可用格子数
    /// </summary>
    public int MainBagNum;
    public int HeroBagNum;
    public int EquipNum;
    public int SoulBagNum;

    /// <summary>
    /// All four sections share m_Items, so a write through one section or through set/remove is
    /// visible to the others.
    /// </summary>
    private Section m_MainBag;	//主背包
    private Section m_SoulBag;	//武魂家族
    private Section m_EquipBag;	//装备
    private Section m_TempBag;	//暂存

    /// <summary>
    /// Backing store indexed by global slot number; an Item's pos field is kept equal to its index
    /// here by set and ResBagSort.
    /// </summary>
    private Item[] m_Items = new Item[MaxItemNum];

    /// <summary>
    /// Builds the section views over the existing array; it does not clear m_Items or reset the
    /// counters.
    /// </summary>
    public override void Initialize()
    {
		m_MainBag	= new Section(m_Items, MainOffset, MaxMainNum);
		m_SoulBag	= new Section(m_Items, SoulOffset, MaxSoulBagNum);
        m_EquipBag	= new Section(m_Items, EquipOffset, MaxEquipBagNum);
		m_TempBag	= new Section(m_Items, TempOffset, MaxTempNum);
	}
	
	/// <summary>
	/// Linear scan over all 300 slots in index order, so with duplicates the match in the lowest
	/// slot (main before soul, equip, temp) is returned.
	/// </summary>
	public Item GetItemByCode(int code) {
		for(int i = 0; i < MaxItemNum; ++i)
		{
			if (m_Items[i] == null) { continue; }
            if (m_Items[i].code == code) { return m_Items[i]; }
		}
		
		return null;
	}
	
	/// <summary>
	/// Adds up the tile field of every item with this code across all four ranges, including temp;
	/// returns 0 when none match.
	/// </summary>
	public int GetItemNumByCode(int code) {
		int num = 0;
		for(int i = 0; i < MaxItemNum; ++i)
		{
			if (m_Items[i] == null) { continue; }
			if (m_Items[i].code == code) { num += m_Items[i].tile; }
		}
		return num;
	}
    
    /// <summary>
    /// set item
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="item"></param>
    private void set(int pos, Item item)
    {
        // Out-of-range positions are logged and dropped without touching the array or the
        // counters.
        if (pos < 0 || pos >= MaxItemNum)
        { 
			Logger.LogError("GDBag out off range! [" + pos + "]"); 
			return; 
		}
        
        // Passing null is treated as clearing the slot, so the counter decrement in remove still
        // happens.
        if (item != null)
        {
            m_Items[pos] = item;
            item.pos = pos;
        }
        else
        {
            remove(pos);
        }
    }

    /// <summary>
    /// this is not suggest to use
    /// consider to use m_MainBag.Get / m_SoulBag.Get / m_EquipBag.Get
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private Item get(int pos)
    {
        if (pos < 0 || pos >= MaxItemNum)
        {
            return null;
        }

        return m_Items[pos];
    }

    /// <summary>
    /// Decrements the range counter only when the slot was actually occupied, so clearing an empty
    /// slot twice does not drive the count down.
    /// </summary>
    private void remove(int pos)
    {
        Item item = get(pos);
        if(item != null)
        {
            RemoveItemNum(pos);

            m_Items[pos] = null;
        }
    }
	
	public Item getMain(int pos){
        return m_MainBag.Get(pos);
	}
	
	/// <summary>
	/// The explicit cast throws InvalidCastException if the soul range holds an item that is not an
	/// Item_Soul.
	/// </summary>
	public Item_Soul getSoul(int pos){
        return (Item_Soul)m_SoulBag.Get(pos);
	}
	
	public Item_Equip getEquip(int pos){
        return (Item_Equip)m_EquipBag.Get(pos);
	}
	
	public Item getTemp(int pos){
        return m_TempBag.Get(pos);
	}
	
	public void setTemp(Item item, int pos){
		m_TempBag.Set(item, pos);
	}
	
	/// <summary>
	/// These convert an item's global pos into an index within one range, e.g. pos 110 gives
	/// getSoulPos 110 − 105 = 5. They do not check which range the item is actually in.
	/// </summary>
	public int getMainPos(Item item){
		return item.pos;
	}

	public int getSoulPos(Item item){
		return item.pos - SoulOffset;
	}

	public int getEquipPos(Item item){
        return item.pos - EquipOffset;
	}

	public int getTempPos(Item item){
        return item.pos - TempOffset;
	}
	
	public int getMainCount(){
        return m_MainBag.Count();
	}
	
	public int getSoulCount(){
		return m_SoulBag.Count();
	}
	
	public int getEquipCount(){
		return m_EquipBag.Count();
	}
	
	public int getTempCount(){
		return m_TempBag.Count();
	}

    /// <summary>
    /// 检查包是否已满
    /// </summary>
    /// <returns></returns>
    public bool IsTempFull()
    {
        // Scans global slots 285–299 directly rather than through m_TempBag, and reports full only
        // when every one of the 15 slots is non-null.
        for (int i = TempOffset; i < MaxItemNum; i++)
        {
            if (m_Items[i] == null) { return false; }
        }
        return true;
    }

	/// <summary>
	/// 请求获取背包信息
	/// </summary>
	/// <param name="state"></param>
	public void RequestBagList(int state)
	{
		// Field order and widths must match what the server expects: op code, then the state
		// argument.
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_LIST, 8);
		evt.putInt(state, 4);

		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

    /// <summary>
    /// 请求增加物品
    /// </summary>
    /// <param name="state"></param>
    /// <param name="id">物品编码</param>
	public void RequestBagAdd(int state, int id)
	{
        
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_ADD, 8);
		evt.putInt(state, 4);
		// Adds a width-20 field carrying the item code, the same width ResBagList and ResBagUpdate
		// use when reading code.
		evt.putInt(id, 20);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

    /// <summary>
    /// 请求丢弃包裹里的物品
    /// </summary>
    /// <param name="state"></param>
    /// <param name="pos">物品位置编码</param>
	public void RequestBagRemove(int state, int pos)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_REMOVE, 8);
		evt.putInt(state, 4);
		// The position is written with width 10, the same width the Res handlers use to read slot
		// positions.
		evt.putInt(pos, 8 + 2);
		
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// 装备武魂
	/// </summary>
	/// <param name="soulPos">物品位置编码</param>
	/// <param name="heroID">英雄Id</param>
	/// <param name="slot">装备位置</param>
	public void RequestBagMountSoul(int soulPos, int heroID, int slot)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_MOUNT_SOUL, 8);
		// The soul position goes out with width 8, while the hero ID uses width 32.
		evt.putInt(soulPos, 8);
		evt.putInt(heroID, 32);
		evt.putInt(slot, 4);
		
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	
	/// <summary>
	/// 卸载武魂
	/// </summary>
	/// <param name="heroID">英雄Id</param>
	/// <param name="slot">装备位置</param>
	public void RequestBagUnMountSoul(int heroID, int slot)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_UNMOUNT_SOUL, 8);
		evt.putInt(heroID, 32);
		evt.putInt(slot, 4);
		
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// 装备装备
	/// </summary>
    /// <param name="equipPos">物品位置编码</param>
	/// <param name="heroID">英雄Id</param>
	/// <param name="slot">装备位置</param>
	public void RequestBagMountEquip(int equipPos, int heroID, int slot)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_MOUNT_EQUIP, 8);
        evt.putInt(equipPos, 8);
		evt.putInt(heroID, 32);
		evt.putInt(slot, 4);
		
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// 卸载装备
	/// </summary>
	/// <param name="heroID">英雄Id</param>
	/// <param name="slot">装备位置</param>
	public void RequestBagUnMountEquip(int heroID, int slot)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_UNMOUNT_EQUIP, 8);
		evt.putInt(heroID, 32);
		evt.putInt(slot, 4);
		
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// 使用道具
	/// </summary>
	/// <param name="pos">物品位置</param>
	/// <param name="num">数量</param>
	public void RequestBagUse(int pos, int num)
	{
		// Sends the slot position and a count. No local state changes here; the array is only
		// updated when the server's response arrives.
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_USE, 8);
		evt.putInt(pos, 8 + 2);
		evt.putInt(num, 8 + 2);
		
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	/// <summary>
	/// 出售道具
	/// </summary>
	/// <param name="pos">物品位置</param>
	/// <param name="num">数量</param>
	public void RequestBagSale(int pos, int num)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_SALE, 8);
		evt.putInt(pos, 8 + 2);
		evt.putInt(num, 8 + 2);
		
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// 整理背包
	/// </summary>
	public void RequestBagSort(int bag_type)
	{
		NetEvent evt = new NetEvent(Protocol.CW_ITEM);
		evt.putInt(OP_SORT, 8);
		// The bag type is sent with width 2, enough for the four Bag_ values 0–3.
		evt.putInt(bag_type, 2);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

    /// <summary>
    /// 返回列表
    /// </summary>
    /// <param name="evt"></param>
	public void ResBagList(NetEvent evt) 
    {
        // A leading 1-width status field must equal 1; otherwise the rest of the event is not
        // read.
        if (evt.getInt(1) != 1) { Logger.LogInfo("Load Bag List Fail!"); return; }

		int pos_num = evt.getInt(8 + 2);

		for (int i = 0; i < pos_num; ++i) 
        {
			// Each entry is read as position, presence flag and, when the flag is 1, id, code and
			// tile. Reads are sequential, so this order must match the server's layout exactly.
			int pos = evt.getInt(8 + 2);
			if (evt.getInt(1) == 1)	//是否有物品
			{
				int id		= evt.getInt(32);
				int code	= evt.getInt(20);
				int tile	= evt.getInt(8 + 2);

                Item item = get(pos);
                // An existing item with the same id and code is kept and only its tile is
                // refreshed. Otherwise a new Item is generated, and AddItemNum runs even when a
                // different item already occupied the slot.
                if (item != null && item.id == id && item.code == code)
                {
                    item.tile = tile;
                }
                else
                {
                    AddItemNum(pos);
                    item = Item.Gen(id, code, tile);
                }
                set(pos, item);
			} 
            else
            {
                // A position sent with flag 0 clears the slot, decrementing its range counter if
                // it was occupied.
                remove(pos);
			}
		}
	}

    /// <summary>
    /// 同步一个格子上的新物品
    /// </summary>
    /// <param name="evt"></param>
	public void ResBagUpdate(NetEvent evt)
	{
		// Set only when a new Item object is generated, meaning a different id or code, or an
		// empty slot. A tile-only change leaves it false.
		bool isInc = false;
		
        int pos = evt.getInt(8 + 2);
		if (evt.getInt(1) == 1) 
		{
			int id		= evt.getInt(32);
			int code	= evt.getInt(20);
			int tile	= evt.getInt(8 + 2);
            
            Item item = get(pos);
            if (item != null && item.id == id && item.code == code)
            {
                item.tile = tile;
            }
            else
            {
                isInc = true;
                item = Item.Gen(id, code, tile);
                AddItemNum(pos);
            }
            set(pos, item);
		} 
        else
        {
            remove(pos);
		}
        
        // Every update broadcasts GUI_BAG_UPDATENUM first, then a range-specific refresh with the
        // range-relative index. For example, global pos 200 is reported as 200 − 195 = 5 to the
        // equip view.
        EventSystem.PushEvent("GUI_BAG_UPDATENUM");

		if (pos >= MainOffset && pos < SoulOffset) 
        {
			ArrayList args = new ArrayList();
			args.Add(pos);
			EventSystem.PushEvent("GUI_BAG_REFRESHMAIN", args);

			// The new-item event opens when the range's occupied count equals the value stored in
			// user info, or when a new item arrived. The temp range never opens one.
			if (m_MainBag.Count() == GameData.UserInfo.getInt(GDUserInfo.IDX_nItemMain) || isInc)
			{
				GameData.NewEvent.OpenNewEvent(GDNewEvent.eventMainBag);
			}
		}
		else if (pos >= SoulOffset && pos < EquipOffset) 
        {
			ArrayList args = new ArrayList();
			args.Add(pos - SoulOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHSOUL", args);

			if (m_SoulBag.Count() == GameData.UserInfo.getInt(GDUserInfo.IDX_nItemSoul) || isInc)
			{
				GameData.NewEvent.OpenNewEvent(GDNewEvent.eventSoul);
			}
		}
		else if (pos >= EquipOffset && pos < TempOffset) 
        {
			ArrayList args = new ArrayList();
			args.Add(pos - EquipOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHEQUIP", args);

			if (m_EquipBag.Count() == GameData.UserInfo.getInt(GDUserInfo.IDX_nItemEquip) || isInc)
			{
				GameData.NewEvent.OpenNewEvent(GDNewEvent.eventEquip);
			}
		}
		else if (pos >= TempOffset) 
        {

			ArrayList args = new ArrayList();
			args.Add(pos - TempOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHTEMP", args);
		}
	}

	public void ResBagSwap(NetEvent evt)
	{
		int pos1 = evt.getInt(8 + 2);
		int pos2 = evt.getInt(8 + 2);

		Item src = get(pos1);
		Item des = get(pos2);

        // The destination item is copied rather than reused, so the object placed at pos1 is
        // distinct from the one just moved to pos2.
        Item temp = des == null ? null : Item.Gen(des.id, des.code, des.tile);
        // When pos2 was empty its range gains one. The later set(pos1, null) then calls remove on
        // pos1, taking one from pos1's range, so the item's count moves with it.
        if (des == null) { AddItemNum(pos2); }

        set(pos2, src);
        set(pos1, temp);

		// The range is chosen from pos1 alone, and pos2 is offset by pos1's range. For example,
		// pos1 = 110 and pos2 = 120 report 5 and 15 to the soul view.
		if (pos1 >= MainOffset && pos1 < SoulOffset) 
        {
			ArrayList args = new ArrayList();
			args.Add(pos1);
			EventSystem.PushEvent("GUI_BAG_REFRESHMAIN", args);

			args.Clear();
			args.Add(pos2);
			EventSystem.PushEvent("GUI_BAG_REFRESHMAIN", args);
		}
		else if (pos1 >= SoulOffset && pos1 < EquipOffset) 
        {
			ArrayList args = new ArrayList();
			args.Add(pos1 - SoulOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHSOUL", args);

			args.Clear();
			args.Add(pos2 - SoulOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHSOUL", args);
		}
		else if (pos1 >= EquipOffset && pos1 < TempOffset) 
        {
			ArrayList args = new ArrayList();
			args.Add(pos1 - EquipOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHEQUIP", args);
			
			args.Clear();
			args.Add(pos2 - EquipOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHEQUIP", args);
		}
		else if (pos1 >= TempOffset) 
        {
			ArrayList args = new ArrayList();
			args.Add(pos1 - TempOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHTEMP", args);

			args.Clear();
			args.Add(pos2 - TempOffset);
			EventSystem.PushEvent("GUI_BAG_REFRESHTEMP", args);
		}
	}

    /// <summary>
    /// 返回出售消息
    /// </summary>
    /// <param name="evt"></param>
	public void ResBagSale(NetEvent evt)
	{
        // Reads the slot and the earned amount and only forwards them to the GUI. The item array
        // is not changed by this handler.
        int pos = evt.getInt(8 + 2);
        int earn = evt.getInt(32);
        
        ArrayList args = new ArrayList();

		if (pos >= MainOffset && pos < SoulOffset) {
			args.Add(pos);
            args.Add(earn);
			EventSystem.PushEvent("GUI_BAG_SALEMAIN", args);
		}
		else if (pos >= SoulOffset && pos < EquipOffset) {
			args.Add(pos - SoulOffset);
            args.Add(earn);
			EventSystem.PushEvent("GUI_BAG_SALESOUL", args);
		}
		else if (pos >= EquipOffset && pos < TempOffset) {
			args.Add(pos - EquipOffset);
            args.Add(earn);
			EventSystem.PushEvent("GUI_BAG_SALEEQUIP", args);
		}
		else if (pos >= TempOffset) {
			args.Add(pos - TempOffset);
            args.Add(earn);
			EventSystem.PushEvent("GUI_BAG_SALETEMP", args);
		}
	}

    /// <summary>
    /// 增加背包数量
    /// </summary>
    /// <param name="pos"></param>
    public void AddItemNum(int pos)
    {
        // Temp-range positions (285 and above) and out-of-range values change no counter.
        if (pos >= MainOffset && pos < SoulOffset)
        {
            MainBagNum++;
        }
        else if (pos >= SoulOffset && pos < EquipOffset)
        {
            SoulBagNum++;
        }
        else if (pos >= EquipOffset && pos < TempOffset)
        {
            EquipNum++;
        }
    }
    /// <summary>
    /// 移除包裹数量
    /// </summary>
    /// <param name="pos"></param>
    public void RemoveItemNum(int pos)
    {
        if (pos >= MainOffset && pos < SoulOffset)
        {
            MainBagNum--;
        }
        else if (pos >= SoulOffset && pos < EquipOffset)
        {
            SoulBagNum--;
        }
        else if (pos >= EquipOffset && pos < TempOffset)
        {
            EquipNum--;
        }
    }

	public void ResBagRemove(NetEvent evt)
	{
		// The position is read only after the status bit is 1, so a failed reply consumes just
		// that bit.
		if(evt.getInt(1) == 1)
		{
			int pos = evt.getInt(8 + 2);
			remove(pos);
            EventSystem.PushEvent("GUI_BAG_UPDATENUM");

			if (pos >= MainOffset && pos < SoulOffset) {
				ArrayList args = new ArrayList();
				args.Add(pos);
				EventSystem.PushEvent("GUI_BAG_REFRESHMAIN", args);
			}
			else if (pos >= SoulOffset && pos < EquipOffset) {
				ArrayList args = new ArrayList();
				args.Add(pos - SoulOffset);
				EventSystem.PushEvent("GUI_BAG_REFRESHSOUL", args);
			}
			else if (pos >= EquipOffset && pos < TempOffset) {
				ArrayList args = new ArrayList();
				args.Add(pos - EquipOffset);
				EventSystem.PushEvent("GUI_BAG_REFRESHEQUIP", args);
			}
			else if (pos >= TempOffset) {
				ArrayList args = new ArrayList();
				args.Add(pos - TempOffset);
				EventSystem.PushEvent("GUI_BAG_REFRESHTEMP", args);
			}
		}else {
			Logger.LogInfo("Res Remove Bag item fail!");
		}
			
	}

	public void ResBagSort(NetEvent evt)
	{
		// The bag value is read to keep the stream aligned. n counts positions, so n/2 swap pairs
		// follow; for example, n = 6 gives three pairs.
		int bag = evt.getInt(2);
		int n	= evt.getInt(16);

		for(int i = 0; i < n/2; ++i) {
			int p_1 = evt.getInt(8 + 2);
			int p_2 = evt.getInt(8 + 2);

            // Swaps directly on m_Items instead of calling set, so the range counters are
            // unchanged and empty slots move without going through remove. Both items' pos fields
            // are rewritten to their new index.
            Item temp = m_Items[p_1];
            m_Items[p_1] = m_Items[p_2];
            if (m_Items[p_1] != null) { m_Items[p_1].pos = p_1; }
            m_Items[p_2] = temp;
            if (m_Items[p_2] != null) { m_Items[p_2].pos = p_2; }
		}

		// One generic refresh is pushed after all swaps rather than one event per slot.
		EventSystem.PushEvent("GUI_BAG_REFRESH");
	}
	
	/// <summary>
	/// 返回装备武魂数据
	/// </summary>
	/// <param name="evt"></param>
	public void ResBagMountSoul(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			int soulPos = evt.getInt(8 + 2);
			int heroID = evt.getInt(32);
			int soulSlot = evt.getInt(8 + 2);
			
			int localPos = 0;
			// Changes happen only when the hero is found among the player's own heroes; otherwise
			// the reply is just logged.
			HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(heroID);
			if (hero != null)
			{
                Item item = get(soulPos);
				// The local index is taken from the bag item before set overwrites that slot.
				localPos = getSoulPos(item);
                // The hero's previous item, possibly null, is captured first, then placed back
                // into the bag position the new soul came from. A null here clears the slot
                // through remove and decrements the soul count.
                Item temSoul = hero.getItem(soulSlot);
				hero.pushItem(soulSlot, item);

                set(soulPos, temSoul);

				ArrayList args = new ArrayList();
				args.Add(localPos);
				args.Add(soulSlot);
				EventSystem.PushEvent("GUI_BAG_EQUIPCHANGE", args);
				EventSystem.PushEvent("GUI_BAG_UPDATENUM");
			}
			else
			{
				Logger.LogError("Res Bag Mount Soul Fail By None Hero!");
			}
		}
		else
		{
			Logger.LogError("Res Bag Mount Soul Fail!");
		}
	}
	
	/// <summary>
	/// 返回卸载武魂数据
	/// </summary>
	/// <param name="evt"></param>
	public void ResBagUnMountSoul(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			// Fields are read in the order heroID, hero slot (srcPos), then global bag position
			// (desPos), which differs from the mount reply's order.
			int heroID = evt.getInt(32);
			
			int srcPos = evt.getInt(8 + 2);
			int desPos = evt.getInt(8 + 2);
			
			HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(heroID);
			if (hero != null)
			{
				Item soul = hero.getItem(srcPos);
				
				// Moves the hero's item into the bag slot and then clears the hero slot. set does
				// not call AddItemNum, so the soul counter is not incremented here.
				if (soul != null) {
					set(desPos, soul);
					hero.remove(srcPos);
				}
				
				EventSystem.PushEvent("GUI_BAG_UPDATENUM");
				ArrayList args = new ArrayList();
				// The GUI gets the soul's range-relative bag index and the hero slot it left.
				args.Add(getSoulPos(soul));
				args.Add(srcPos);
				EventSystem.PushEvent("GUI_BAG_EQUIPCHANGE", args);
				// Unlike ResBagUpdate, only the count check can open the soul new-item event here.
				if (m_SoulBag.Count() == GameData.UserInfo.getInt(GDUserInfo.IDX_nItemSoul))
				{
					GameData.NewEvent.OpenNewEvent(GDNewEvent.eventSoul);
				}
			}
			else
			{
				Logger.LogError("Res Bag Mount Soul Fail By None Hero!");
			}
		}
		else
		{
			Logger.LogError("Res Bag UnMount Soul Fail!");
		}
	}
	
	/// <summary>
	/// 返回装备装备数据
	/// </summary>
	/// <param name="evt"></param>
	public void ResBagMountEquip(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			int equipPos = evt.getInt(8 + 2);
			int heroID = evt.getInt(32);
			int equipSlot = evt.getInt(8 + 2);
			
			int localPos = 0;
			HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(heroID);
			if (hero != null)
			{
                Item item = get(equipPos);
				// The equip-relative index is computed before set replaces the bag slot with the
				// hero's previous equipment.
				localPos = getEquipPos(item);
                Item temequip = hero.getItem(equipSlot);
				hero.pushItem(equipSlot, item);

                set(equipPos, temequip);

				ArrayList args = new ArrayList();
				args.Add(localPos);
				// The hero slot is reported minus 8, so hero slot 10 reaches the GUI as 2.
				args.Add(equipSlot - 8);
				EventSystem.PushEvent("GUI_BAG_EQUIPCHANGE", args);
				EventSystem.PushEvent("GUI_BAG_UPDATENUM");
			}
			else
			{
				Logger.LogError("Res Bag Mount Soul Fail By None Hero!");
			}
		}
		else
		{
			Logger.LogError("Res Bag Mount Equip Fail!");
		}
	}
	
	/// <summary>
	/// 返回卸载装备数据
	/// </summary>
	/// <param name="evt"></param>
	public void ResBagUnMountEquip(NetEvent evt)
	{
		if (evt.getInt(1) == 1)
		{
			int heroID = evt.getInt(32);
			
			int srcPos = evt.getInt(8 + 2);
			int desPos = evt.getInt(8 + 2);
			
			HeroInfo hero = GameData.Unit.GetSelfHeroInfoByID(heroID);
			if (hero != null)
			{
				// Same flow as unmounting a soul: move the hero's item into desPos, clear the hero
				// slot, then notify.
				Item equip = hero.getItem(srcPos);

                if (equip != null) { 
					set(desPos, equip);
					hero.remove(srcPos);
				}
				ArrayList args = new ArrayList();
				args.Add(getEquipPos(equip));
				// As in the mount reply, the hero slot is shifted down by 8 before being sent to
				// the GUI.
				args.Add(srcPos - 8);
				EventSystem.PushEvent("GUI_BAG_EQUIPCHANGE", args);
				EventSystem.PushEvent("GUI_BAG_UPDATENUM");

				// Opens the equip new-item event only when the equip range's occupied count equals
				// the user-info value.
				if (m_EquipBag.Count() == GameData.UserInfo.getInt(GDUserInfo.IDX_nItemEquip))
				{
					GameData.NewEvent.OpenNewEvent(GDNewEvent.eventEquip);
				}
			}
			else
			{
				Logger.LogError("Res Bag Mount Soul Fail By None Hero!");
			}
		}
		else
		{
			Logger.LogError("Res Bag UnMount Equip Fail!");
		}
	}
}
