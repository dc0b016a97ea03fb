/*
 * Dispatches bag replies using this class's own op constants. Listing, updating, removing,
 * swapping, mounting and unmounting, sorting and selling each go to one GameData.Bag handler.
 * Unknown ops hit the default and are ignored.
 */
using UnityEngine;

public class ActionItemData : Action
{
	/// <summary>
	/// Values run from 0 to 10 with 8 left out, so an op of 8 reaches the default case.
	/// </summary>
	public const int OP_LIST 		= 0;		//物品列表
	public const int OP_UPDATE 		= 1;		//物品更新
	public const int OP_REMOVE 		= 2;		//物品移除	
	public const int OP_SWAP 		= 3;		//物品挪位置	
	public const int OP_MOUNT_SOUL 	= 4;		//镶嵌武魂	
	public const int OP_MOUNT_SKILL = 5;		//镶嵌神器	
	public const int OP_UNMOUNT_SOUL= 6;		//摘下武魂	
	public const int OP_UNMOUNT_SKILL = 7;		//摘下神器	
	public const int OP_SALE 		= 9;		//物品出售
	public const int OP_SORT		= 10;		//物品排序
	public ActionItemData()
	{
	}
	public override bool execute(Session session, NetEvent evt)
	{
		int op = evt.getInt((int)ACTION_FIELD.OP);
		
		switch (op)
		{
		    case OP_LIST:
				GameData.Bag.ResBagList(evt);
				break;
			case OP_UPDATE:
				GameData.Bag.ResBagUpdate(evt);
				break;
			case OP_REMOVE:
				GameData.Bag.ResBagRemove(evt);
				break;	
			case OP_SWAP:
				GameData.Bag.ResBagSwap(evt);
				break;		
			case OP_MOUNT_SOUL:
				GameData.Bag.ResBagMountSoul(evt);
				break;
			
			// The skill mount and unmount ops are served by the Equip-named Bag handlers.
			case OP_MOUNT_SKILL:
				GameData.Bag.ResBagMountEquip(evt);
				break;
			
			case OP_UNMOUNT_SOUL:
				GameData.Bag.ResBagUnMountSoul(evt);
				break;
			
			case OP_UNMOUNT_SKILL:
				GameData.Bag.ResBagUnMountEquip(evt);
				break;
			
			case OP_SORT:
				GameData.Bag.ResBagSort(evt);
				break;			
			case OP_SALE:
				GameData.Bag.ResBagSale(evt);
				break;
		    default:
		        break;
		}
		return true;
	}
}
