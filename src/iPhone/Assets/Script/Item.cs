/*
 * Base class and factory for inventory items. Gen picks the subclass and its data table from the
 * type code, which is code / 10000. It copies id, code and tile, loads the record whose id column
 * equals the code, and sets usable from scriptid. Only then does it call initiliaze, so subclasses
 * can read their own columns. The accessors return an empty string or 0 when the record is null.
 * The tooltip overloads store a flag that tipSale and tipAction read.
 */
using UnityEngine;
public abstract class Item
{
	public static Item Gen(int id, int code, int tile)
	{
		Item obj = null;
		DBCItem dbc = null;
		// For example, code 130042 gives 13, which is TYPE_HERO; any type outside 10–15 makes Gen
		// return null.
		int type = getCodeType(code);
		switch(type)
		{
		case TYPE_NORMAL:
			obj = new Item_Normal();
			dbc = DBCManager.getDBC("Item_Normal");
			break;
		case TYPE_SOUL:
			obj = new Item_Soul();
			dbc = DBCManager.getDBC("Item_Soul");
			break;
		case TYPE_SKILL:
			obj = new Item_Equip();
			dbc = DBCManager.getDBC("Item_Equip");
			break;
		case TYPE_HERO:
			obj = new Item_Hero();
			dbc = DBCManager.getDBC("Item_Hero");
			break;
		case TYPE_BOX:
			obj = new Item_Box();
			dbc = DBCManager.getDBC("Item_Box");
			break;
		case TYPE_RES:
			obj = new Item_Res();
			dbc = DBCManager.getDBC("Item_Res");
			break;
		default:
			return null;
		}
		obj.id = id;
		obj.code = code;
		obj.tile = tile;
		obj.info = dbc.getRecord("id", code.ToString());
		// The item is usable only when scriptid is nonzero.
		obj.usable = obj.info.get("scriptid").intVal() == 0 ? false : true;
		obj.initiliaze();
		return obj;
	}
	public abstract void initiliaze();
	protected Item()
	{
	}
	public const int TYPE_NORMAL = 10;
	public const int TYPE_SOUL = 11;
	public const int TYPE_SKILL = 12;
	public const int TYPE_HERO = 13;
	public const int TYPE_BOX = 14;
	public const int TYPE_RES = 15;
	public int tile = 1;
	public int pos = -1;
	public int id;
	public int code;
	public bool usable;
	protected DBCRecord info;
	/// <summary>
	/// tipSale is true when bit 1 is clear, and tipAction when bit 2 is clear; for example, flag 2
	/// gives sale true and action false.
	/// </summary>
	private int tipFlag;
	private static int getCodeType(int code)
	{
		return code / 10000;
	}
	private static int getIndex(int code)
	{
		// The lower four digits; 130042 gives 42.
		return code % 10000;
	}
	public bool tipSale()
	{
		return ((tipFlag & 1) == 0);
	}
	public bool tipAction()
	{
		return ((tipFlag & 2) == 0);
	}
	public void tooltip()
	{
		// Zero makes both tipSale and tipAction report true.
		tipFlag = 0;
		GameData.Tooltip.Show(this);
	}
	public void tooltip(int flag)
	{
		tipFlag = flag;
		GameData.Tooltip.Show(this);
	}
	public string getIcon()
	{
		if(info == null)
		{
			return string.Empty;
		}
		return info.get("icon").strVal();
	}
	public string getDicName()
	{
		if(info == null)
		{
			return string.Empty;
		}
		return Dic.get(info.get("dic_name").strVal());
	}
	public string getDicDesc()
	{
		if(info == null)
		{
			return string.Empty;
		}
		return Dic.get(info.get("dic_desc").strVal());
	}
	public string getDicDetail()
	{
		if(info == null)
		{
			return string.Empty;
		}
		return Dic.get(info.get("dic_detail").strVal());
	}
	public int getBuy()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("buy").intVal();
	}
	public int getSale()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("sale").intVal();
	}
	public int getMaxTile()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("tile").intVal();
	}
	public int getQuality()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("quality").intVal();
	}
}
