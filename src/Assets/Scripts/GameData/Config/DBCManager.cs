/*
 * Loads tab-separated configuration tables from text resources into memory and answers lookups by
 * column name and cell value. DBCManager reads the first two lines of each resource as column
 * types and column names, passes every later line to DBCItem.addRecord, and stores the filled
 * DBCItem under a table name. DBCItem keeps all cells in one flat list in record order, plus a map
 * from column name to column position, so a lookup is index arithmetic. DBCRecord is a row handle
 * that forwards reads back to its DBCItem. All tables are loaded on the first getSingleton or
 * getDBC call.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Lightweight view of one row that holds no cells itself, so reads always reflect the owning
/// DBCItem's mData.
/// </summary>
public class DBCRecord
{
	private DBCItem dbcItem;

	private int recordID;

	public DBCRecord(DBCItem item, int index)
	{
		this.dbcItem = item;
		this.recordID = index;
	}

	/// <summary>
	/// Returns null when key is not a column name or recordID is past the record count, through
	/// DBCItem.getValue.
	/// </summary>
	public DBCCell get(string key)
	{
		return this.dbcItem.getValue(key, this.recordID);
	}
}

public class DBCItem
{
	/// <summary>
	/// Column count, set once by initFieldType. While it is zero, addRecord adds no cells and only
	/// appends an empty record.
	/// </summary>
	private int mFieldCount;

	private int mRecordCount;

	/// <summary>
	/// Record used by getValue when a negative record is passed, and the record where findIndex
	/// starts scanning. It starts at 0 and is public, so moving it changes both behaviours.
	/// </summary>
	public int mCurrentIndex;

	/// <summary>
	/// Maps each column name to its column position.
	/// </summary>
	public Hashtable mIndex = new Hashtable();

	public ArrayList mName = new ArrayList();

	public ArrayList mType = new ArrayList();

	/// <summary>
	/// Every cell of every record, stored row by row: the cell for record r and column f sits at
	/// mFieldCount * r + f. With 3 columns, record 2 column 1 is element 7.
	/// </summary>
	public ArrayList mData = new ArrayList();

	/// <summary>
	/// One DBCRecord per accepted line, in the same order as that record's cells in mData.
	/// </summary>
	public ArrayList mRecord = new ArrayList();

	public DBCItem()
	{
	}

	/// <summary>
	/// type and name are the two tab-separated header lines. They are accepted only once, and only
	/// when both have the same number of tab fields. A repeated column name makes the Hashtable Add
	/// throw.
	/// </summary>
	public bool initFieldType(string type, string name)
	{
		if (this.mFieldCount != 0)
		{
			return false;
		}
		string[] array = type.Split(new char[]
		{
			'\t'
		});
		string[] array2 = name.Split(new char[]
		{
			'\t'
		});
		int num = array.Length;
		int num2 = array2.Length;
		if (num != num2)
		{
			return false;
		}
		this.mFieldCount = num;
		for (int i = 0; i < this.mFieldCount; i++)
		{
			this.mName.Add(array2[i]);
			this.mType.Add(DBCCell.type(array[i]));
			this.mIndex.Add(array2[i], i);
		}
		return true;
	}

	public bool addRecord(string line)
	{
		// A line containing '#' anywhere is skipped as a comment and still reports success, so no
		// record is created for it.
		if (line.Contains("#"))
		{
			return true;
		}
		string[] array = line.Split(new char[]
		{
			'\t'
		});
		// Reads exactly mFieldCount fields, and extra tab fields are ignored. A short line throws
		// on the missing index, and the catch leaves that cell as DBCCell.Null. Every record
		// therefore adds mFieldCount cells, which keeps the flat layout aligned.
		for (int i = 0; i < this.mFieldCount; i++)
		{
			byte b = (byte)this.mType[i];
			DBCCell v = DBCCell.Null;
			try
			{
				if (array[i] != null)
				{
					// Type 6, which findIndex compares as strings, keeps the raw field including
					// surrounding spaces. Other types are trimmed, and a blank field becomes "0".
					if (b == 6)
					{
						v = DBCCell.create(array[i], b);
					}
					else if (array[i].Trim() != string.Empty)
					{
						v = DBCCell.create(array[i].Trim(), b);
					}
					else
					{
						v = DBCCell.create("0", b);
					}
				}
			}
			catch (Exception)
			{
				// Logs the line and the failing column index, and the cell stays DBCCell.Null.
				Logger.LogInfo(line);
				Logger.LogInfo(i);
			}
			this.mData.Add(v);
		}
		// The record index is the count before the increment, which matches where its cells start
		// in mData.
		DBCRecord value = new DBCRecord(this, this.mRecordCount);
		this.mRecord.Add(value);
		this.mRecordCount++;
		// Always returns true, so DBCManager.load never stops on a bad line.
		return true;
	}

	/// <summary>
	/// row is a column index here. A negative record falls back to mCurrentIndex, and an
	/// out-of-range record or column yields null instead of throwing.
	/// </summary>
	public DBCCell getValue(int row, int record)
	{
		if (record < 0)
		{
			record = this.mCurrentIndex;
		}
		if (record >= this.mRecordCount)
		{
			return null;
		}
		if (row >= this.mFieldCount || row < 0)
		{
			return null;
		}
		return (DBCCell)this.mData[this.mFieldCount * record + row];
	}

	public DBCCell getValue(string key, int record)
	{
		if (!this.mIndex.ContainsKey(key))
		{
			return null;
		}
		int row = (int)this.mIndex[key];
		return this.getValue(row, record);
	}

	/// <summary>
	/// Scans linearly from mCurrentIndex to the end and returns the first record whose cell in
	/// column row equals c. Returns -1 when the column is invalid or nothing matches. Duplicate
	/// values therefore resolve to the earliest record at or after mCurrentIndex.
	/// </summary>
	public int findIndex(int row, DBCCell c)
	{
		if (row >= this.mFieldCount || row < 0)
		{
			return -1;
		}
		for (int i = this.mCurrentIndex; i < this.mRecordCount; i++)
		{
			DBCCell dBCCell = (DBCCell)this.mData[this.mFieldCount * i + row];
			bool flag = false;
			// The comparison uses the column's declared type, so c is read through the same
			// accessor as the stored cell. A type code outside 0 to 6 never matches.
			byte b = (byte)this.mType[row];
			switch (b)
			{
			case 0:
				flag = (dBCCell.byteVal() == c.byteVal());
				break;
			case 1:
				flag = (dBCCell.shortVal() == c.shortVal());
				break;
			case 2:
				flag = (dBCCell.intVal() == c.intVal());
				break;
			case 3:
				flag = (dBCCell.longVal() == c.longVal());
				break;
			case 4:
				flag = (dBCCell.floatVal() == c.floatVal());
				break;
			case 5:
				flag = (dBCCell.doubleVal() == c.doubleVal());
				break;
			case 6:
				flag = (dBCCell.strVal() == c.strVal());
				break;
			}
			if (flag)
			{
				return i;
			}
		}
		return -1;
	}

	public int findIndex(string key, DBCCell c)
	{
		if (!this.mIndex.ContainsKey(key))
		{
			return -1;
		}
		int row = (int)this.mIndex[key];
		return this.findIndex(row, c);
	}

	public int findIndex(string key, string val)
	{
		if (!this.mIndex.ContainsKey(key))
		{
			return -1;
		}
		int num = (int)this.mIndex[key];
		// Converts val using the column's own type, so the comparison is made on typed values
		// rather than on the text.
		DBCCell c = DBCCell.create(val, (byte)this.mType[num]);
		return this.findIndex(num, c);
	}

	/// <summary>
	/// Finds the first record whose target column equals c, then returns that record's cell in
	/// column obtain. Returns null if no record matches or obtain is out of range.
	/// </summary>
	public DBCCell findValue(int obtain, int target, DBCCell c)
	{
		int num = this.findIndex(target, c);
		if (num >= 0)
		{
			return this.getValue(obtain, num);
		}
		return null;
	}

	public DBCCell findValue(string obtain, string target, string val)
	{
		// Both names are checked first, so an unknown column returns null instead of being used as
		// an index.
		if (!this.mIndex.ContainsKey(obtain))
		{
			return null;
		}
		if (!this.mIndex.ContainsKey(target))
		{
			return null;
		}
		int row = (int)this.mIndex[obtain];
		int num = (int)this.mIndex[target];
		DBCCell c = DBCCell.create(val, (byte)this.mType[num]);
		return this.findValue(row, num, c);
	}

	public int getRecordCount()
	{
		return this.mRecordCount;
	}

	/// <summary>
	/// An out-of-range index, including the -1 from a failed findIndex, returns null.
	/// </summary>
	public DBCRecord getRecord(int index)
	{
		if (index < 0 || index >= this.mRecordCount)
		{
			return null;
		}
		return (DBCRecord)this.mRecord[index];
	}

	/// <summary>
	/// Returns null when key is unknown or no record has val in that column.
	/// </summary>
	public DBCRecord getRecord(string key, string val)
	{
		int index = this.findIndex(key, val);
		return this.getRecord(index);
	}
}

public class DBCManager
{
	/// <summary>
	/// Created and filled lazily by getSingleton.
	/// </summary>
	public static DBCManager singleton = null;

	public Hashtable mDBCHash = new Hashtable();

	public DBCManager()
	{
	}

	/// <summary>
	/// The first call loads every table through initialize before returning, so that call does all
	/// the file reading.
	/// </summary>
	public static DBCManager getSingleton()
	{
		if (DBCManager.singleton == null)
		{
			DBCManager.singleton = new DBCManager();
			DBCManager.singleton.initialize();
		}
		return DBCManager.singleton;
	}

	/// <summary>
	/// Registers each table under a lookup name. load results are ignored, so a table that fails to
	/// load is simply absent and getDBC returns null for it. Always returns true.
	/// </summary>
	public bool initialize()
	{
		this.load("Money", "Config/public/master/money");
		this.load("Models", "Config/Models");
		this.load("Locators", "Config/Locators");
		this.load("Action", "Config/Action");
		this.load("Scene", "Config/Scene");
		this.load("Effect", "Config/Effect");
		this.load("UI", "Config/UI");
		this.load("Environment", "Config/Environment");
		this.load("AttType", "Config/AttType");
		this.load("UI_Limit", "Config/UI_Limit");
		this.load("BanWord", "Config/BanWord");
		this.load("Atlas", "Config/Atlas");
		this.load("AI", "Config/Level/AI");
		this.load("Camp", "Config/Level/Camp");
		this.load("Formation", "Config/Level/Formation");
		this.load("Skill_Level", "Config/Level/skill");
		this.load("Bullet_Level", "Config/Level/Bullet");
		this.load("Impact_Level", "Config/Level/Impact");
		this.load("Att_Level", "Config/Level/Attribute");
		this.load("Relation_Level", "Config/Level/relation");
		this.load("Item_Normal", "Config/public/World/item");
		this.load("Item_Soul", "Config/public/World/item_soul");
		this.load("Item_Equip", "Config/public/World/item_equip");
		this.load("Item_Hero", "Config/public/World/item_hero");
		this.load("Item_Box", "Config/public/World/item_box");
		this.load("Item_Res", "Config/public/World/item_res");
		this.load("Tactic", "Config/public/World/Tactic");
		this.load("Train", "Config/public/World/train");
		this.load("Unit", "Config/public/World/unit");
		this.load("UserLevel", "Config/public/World/user_level");
		this.load("HeroLevel", "Config/public/World/hero_level");
		this.load("Message", "Config/public/World/Message");
		this.load("Dic", "Config/public/World/Dic");
		this.load("Stove", "Config/public/World/Stove");
		this.load("Grade", "Config/public/World/hero_grade");
		this.load("Quality", "Config/public/World/quality");
		this.load("Mall", "Config/public/World/mall");
		this.load("Limit_Hero_Actived", "Config/public/World/limit_hero_actived");
		this.load("Limit_Hero_Card", "Config/public/World/limit_hero_card");
		this.load("Limit_Item_Main", "Config/public/World/limit_item_main");
		this.load("Limit_Item_Skill", "Config/public/World/limit_item_skill");
		this.load("Limit_Item_Soul", "Config/public/World/limit_item_soul");
		this.load("Limit_Tacitc", "Config/public/World/limit_tactic");
		this.load("Hero_Show", "Config/public/World/hero_show");
		this.load("Copy", "Config/public/World/Copy");
		this.load("City", "Config/public/World/City");
		this.load("Bonus_Daily", "Config/public/World/bonus_daily");
		this.load("Hero", "Config/public/World/hero");
		this.load("Hero_Data", "Config/public/World/hero_data");
		this.load("Bonus_Level", "Config/public/World/bonus_level");
		this.load("Bonus", "Config/public/World/bonus");
		this.load("Mission", "Config/public/World/mission");
		this.load("Skill", "Config/public/World/hero_skill");
		this.load("PersonalBoss", "Config/public/World/personal_boss");
		this.load("WorldBoss", "Config/public/World/world_boss");
		this.load("WorldBossInfo", "Config/public/World/world_boss_info");
		this.load("Sign_Reward", "Config/public/World/sign_reward");
		this.load("Sign_Package", "Config/public/World/sign_package");
		this.load("Gen_Name", "Config/public/World/gen_name");
		this.load("Mall_Energy", "Config/public/World/mall_energy");
		this.load("Daily_Task", "Config/public/World/daily_task");
		this.load("VIP", "Config/public/World/vip");
		this.load("Conf", "Config/public/World/conf");
		this.load("TurnTable", "Config/public/World/turntable");
		this.load("TowerArm", "Config/public/World/TowerArms");
		this.load("TowerReward", "Config/public/World/TowerReward");
		this.load("TowerLevel", "Config/public/World/TowerLevel");
		this.load("Time_Cost", "Config/public/World/time_cost");
		this.load("Foster", "Config/public/World/foster");
		this.load("League_Level", "Config/public/World/league/level");
		this.load("League_Kingdom", "Config/public/World/league/kingdom");
		this.load("League_Town", "Config/public/World/league/town");
		this.load("League_Privilege", "Config/public/World/league/privilege");
		this.load("League_ArmyDonate", "Config/public/World/league/army_donate");
		this.load("League_mall", "Config/public/World/league/welfare_mall");
		this.load("League_reward", "Config/public/World/league/welfare_reward");
		this.load("League_BossReward", "Config/public/World/league/boss_reward");
		this.load("League_BossLevel", "Config/public/World/league/boss_levelup");
		this.load("League_BossCall", "Config/public/World/league/boss_call");
		this.load("League_BossSkill", "Config/public/World/league/boss_skill");
		this.load("League_Army", "Config/public/World/league/army");
		this.load("League_ArmySkill", "Config/public/World/league/army_skill");
		return true;
	}

	/// <summary>
	/// A name that is already present is left untouched and returns false. The first line gives
	/// column types and the second gives column names. A resource with fewer than two lines, or
	/// with mismatched headers, returns false and is not registered.
	/// </summary>
	public bool load(string name, string fileName)
	{
		if (this.mDBCHash.ContainsKey(name))
		{
			return false;
		}
		TextAsset textAsset = ResourceManager.loadConfig(fileName);
		StringReader stringReader = new StringReader(textAsset.text);
		DBCItem dBCItem = new DBCItem();
		string text = stringReader.ReadLine();
		string text2 = stringReader.ReadLine();
		if (text != null && text2 != null)
		{
			bool flag = dBCItem.initFieldType(text, text2);
			if (!flag)
			{
				return false;
			}
		}
		else
		{
			return false;
		}
		string line;
		while ((line = stringReader.ReadLine()) != null)
		{
			bool flag2 = dBCItem.addRecord(line);
			if (!flag2)
			{
				return false;
			}
		}
		// The table is added only after every line has been read, so it is never registered
		// half-filled.
		this.mDBCHash.Add(name, dBCItem);
		Logger.LogInfo("Add DBC [" + name + "]");
		return true;
	}

	/// <summary>
	/// Triggers full loading on first use and returns null for an unknown name.
	/// </summary>
	public static DBCItem getDBC(string name)
	{
		DBCManager.singleton = DBCManager.getSingleton();
		if (DBCManager.singleton.mDBCHash.ContainsKey(name))
		{
			return (DBCItem)DBCManager.singleton.mDBCHash[name];
		}
		return null;
	}
}
