using System.Collections;

public class GDWarriorSkill : GDBase
{
	public const int OP_MAKE = 0;
	public const int OP_DECOMPOSE = 1;
	public const int OP_LEVEL_UP = 2;

	public GDWarriorSkill()
	{
	}

	public override void Initialize()
	{
	}

	public void RequestDecompose(int pos)
	{
		NetEvent evt = new NetEvent(Protocol.CW_BATTLE_SKILL);
		// Opcode 1 matches OP_DECOMPOSE, written as an 8-bit field followed by the 8-bit position.
		evt.putInt(1, 8);
		evt.putInt(pos, 8);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestLevelUp(int heroID, int slot)
	{
		NetEvent evt = new NetEvent(Protocol.CW_BATTLE_SKILL);
		evt.putInt(2, 8);
		evt.putInt(heroID, 32);
		// The slot is sent with HeroInfo.EquipOffset added, and ResLevelUp subtracts it again
		// before notifying the GUI.
		evt.putInt(slot + HeroInfo.EquipOffset, 4);
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void ResLevelUp(NetEvent evt)
	{
		// A 1-bit success flag, then fields read in the order and widths RequestLevelUp wrote
		// them.
		if (evt.getInt(1) == 1)
		{
			int heroID = evt.getInt(32);
			int slot = evt.getInt(4);
			int itemID = evt.getInt(32);
			// The old item's id is read before the slot is overwritten.
			int srcItemID = GameData.Unit.GetSelfHeroInfoByID(heroID).items[slot].id;
			GameData.Unit.GetSelfHeroInfoByID(heroID).items[slot] = Item.Gen(srcItemID, itemID, 1);
			ArrayList list = new ArrayList();
			list.Add(heroID);
			list.Add(slot - HeroInfo.EquipOffset);
			EventSystem.PushEvent("GUI_WARRIORSKILL_REFRESHSLOT", list);
		}
		else
		{
			Logger.LogInfo("Res Levelup fail!");
		}
	}
}
