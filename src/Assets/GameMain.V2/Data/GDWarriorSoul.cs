/*
 * Client side of the soul refine, fuse and level-up system. Each Request method builds a
 * CW_BATTLE_SOUL event whose first 8 bits are an OP_ code, adds any arguments with fixed bit
 * widths, flips it and sends it. The responses read server replies in a fixed field order.
 * ResRefine and ResRefineAll store new items in bag temp slots, found by subtracting 285 from a
 * received value, then push GUI_ALCHEMY_SUCCESS. ResRefineAll also rebuilds refineResult for the
 * GUI. ResLevelUp swaps the item in a hero's slot and asks the GUI to refresh it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GDWarriorSoul : GDBase
{
	//request opcode
	public const int OP_REFINE = 0;
	public const int OP_REFINE_ALL = 1;
	public const int OP_FUSE = 2;
	public const int OP_FUSE_ALL = 3;
	public const int OP_FUSE_QUALITY = 4;
	public const int OP_LEVEL_UP = 5;
	public const int OP_PICK = 6;
	public const int OP_SALE = 7;

    /// <summary>
    /// One refined item, with its quality and its bag temp position.
    /// </summary>
    public class RefineResult
    {
        public Item item;
        public int quality;
        public int pos;
    }


    int _FurnaceQuality;
    public List<RefineResult> refineResult = new List<RefineResult>();

	public GDWarriorSoul()
	{
	}

	public override void Initialize()
	{
		_FurnaceQuality = 0;
        // Initialize empties the results along with the furnace quality.
        refineResult.Clear();
	}

    public void RequestRefine()
    {
        NetEvent ng = new NetEvent(Protocol.CW_BATTLE_SOUL);
        ng.putInt(OP_REFINE, 8);
        ng.flip();
        NetWork.sendWorldEvent(ng);
    }

    public void RequestRefineAll()
    {
        NetEvent ng = new NetEvent(Protocol.CW_BATTLE_SOUL);
        ng.putInt(OP_REFINE_ALL, 8);
        ng.flip();
        NetWork.sendWorldEvent(ng);
    }

    public void RequestFuse(int pos)
    {
        NetEvent ng = new NetEvent(Protocol.CW_BATTLE_SOUL);
        ng.putInt(OP_FUSE, 8);
        ng.putInt(pos, 8);
        ng.flip();
        NetWork.sendWorldEvent(ng);
    }

    public void RequestFuseAll(int quality)
    {
        NetEvent ng = new NetEvent(Protocol.CW_BATTLE_SOUL);
        ng.putInt(OP_FUSE_ALL, 8);
        // Quality is sent in 3 bits, so only 0 to 7 fit.
        ng.putInt(quality, 3);
        ng.flip();
        NetWork.sendWorldEvent(ng);
    }

    public void RequestLevelUp(int heroID, int slot)
    {
        NetEvent ng = new NetEvent(Protocol.CW_BATTLE_SOUL);
        ng.putInt(OP_LEVEL_UP, 8);
        ng.putInt(heroID, 32);
        // The slot is sent in 4 bits, 0 to 15. The same width is read back in ResLevelUp.
        ng.putInt(slot, 4);
        ng.flip();
        NetWork.sendWorldEvent(ng);
    }

    public void RequestPick()
    {
        NetEvent ng = new NetEvent(Protocol.CW_BATTLE_SOUL);
        ng.putInt(OP_PICK, 8);
        ng.flip();
        NetWork.sendWorldEvent(ng);
    }

    public void RequestSale()
    {
        NetEvent ng = new NetEvent(Protocol.CW_BATTLE_SOUL);
        ng.putInt(OP_SALE, 8);
        ng.flip();
        NetWork.sendWorldEvent(ng);
    }

    #region response
    public void ResRefine(NetEvent evt)
    {
        // The fields are read in this order: 10-bit value, 32-bit id, 20-bit subID, 10-bit uid.
        int op = evt.getInt(10);
        int itemId = evt.getInt(32);
        int itemSubID = evt.getInt(20);
        int uid = evt.getInt(10);
        Item newItem = Item.Gen(itemId, itemSubID, uid);

        // The temp slot is the first value minus 285. For example, 287 gives slot 2, which is also
        // passed to the GUI event.
        GameData.Bag.setTemp(newItem, op - 285);

        //success refine
        ArrayList args = new ArrayList();
        args.Add(op - 285);
        EventSystem.PushEvent("GUI_ALCHEMY_SUCCESS", args);
    }

    public void ResRefineAll(NetEvent evt)
    {
        refineResult.Clear();

        // A pick mark of 1 shows message 303 before the entries are read.
        int pickMark = evt.getInt(3);
        if(pickMark == 1)
            GameData.Message.OpenMessage(303);

        // An 8-bit count follows. Each entry is a 10-bit position, a 32-bit id, a 20-bit subID
        // and, after the item is built, a 4-bit quality.
        int num = evt.getInt(8);
        for (int i = 0; i < num; i++)
        {
            int uid = evt.getInt(10);
            int itemId = evt.getInt(32);
            int itemSubID = evt.getInt(20);
            Item newItem = Item.Gen(itemId, itemSubID, 1);
            if (newItem == null)
                Logger.LogFatalError("Can't Find Soul " + itemSubID.ToString());

            GameData.Bag.setTemp(newItem, uid - 285);
            int quality = evt.getInt(4);

            RefineResult refine = new RefineResult();
            refine.item = newItem;
            refine.quality = quality;
            // Uses the same 285 offset as ResRefine, so the position matches the bag temp slot.
            refine.pos = uid - 285;
            refineResult.Add(refine);
        }

        //success refine
        EventSystem.PushEvent("GUI_ALCHEMY_SUCCESS");
    }

    public void ResLevelUp(NetEvent evt)
    {
        int opRes = evt.getInt(1);
        // The four-bit slot and the other fields are only present when the 1-bit result is 1.
        if (opRes == 1)
        {
            int heroID = evt.getInt(32);
            int slot = evt.getInt(4);
            int nextOneID = evt.getInt(32);

            // Keeps the item id already in the slot and replaces only the sub id with nextOneID.
            int id = GameData.Unit.GetSelfHeroInfoByID(heroID).items[slot].id;
            GameData.Unit.GetSelfHeroInfoByID(heroID).items[slot] = Item.Gen(id, nextOneID, 1);

            ArrayList args = new ArrayList();
            args.Add(heroID);
            args.Add(slot);

            EventSystem.PushEvent("GUI_WARRIORSOUL_REFRESHSLOT", args);
        }
        else
            Logger.LogInfo("Res Levelup fail!");
    }

    #endregion

    //炉子升级，需要耗费的碎片数量
    public int GetJadeCost(int quality)
    {
        // Reads column v6 of the Stove table row whose id equals the quality.
        return DBCManager.getDBC("Stove").findValue("v6", "id", quality.ToString()).intVal();
    }
}
