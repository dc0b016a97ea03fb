/*
 * Holds one character's combat stats, loaded from a row of the config table named by s_AttConfig
 * and looked up by id. Gen must call setCharactor, then setCaster, then readDB, because the
 * AtkSpeed setter calls into the caster and the Speed and HP-family setters push values onto the
 * character. Most stats go through Encryptor.create when written and Encryptor.decodeing when
 * read, so callers should use the properties rather than the fields. A few values (CritRateDown,
 * CritValueDown, DefType, ParryDown) are stored as plain values.
 */
using System;
using System.Collections;
using UnityEngine;

public class Attribute
{
	private Charactor character;

	private AIObject caster;

	private DBCRecord rec;

	/// <summary>
	/// Table name that Gen reads from; it is static, so reset changes it for every later Gen call
	/// in the process.
	/// </summary>
	public static string s_AttConfig = "Att_Level";

	/// <summary>
	/// One Random shared by all instances and created once in the static constructor, used only by
	/// Atk to roll damage.
	/// </summary>
	private static System.Random r;

	private int hp;

	private int maxhp;

	private int shield;

	private int mp;

	private int maxmp;

	private float speed;

	private float atkspeed;

	private int phyDef;

	private int magDef;

	private float crit;

	private float critValue;

	private float parry;

	private int parryValue;

	private float parryRate;

	private float parryDown;

	private float thump;

	private int thumpValue;

	private float hit;

	private float dodge;

	private int maxatk;

	private int minatk;

	private float ignorephyrate;

	private int ignorephyvalue;

	private float ignoremagrate;

	private int ignoremagvalue;

	private float bloodsuck;

	private float damagerebound;

	private float mortalrate;

	private float critratedown;

	private float critvaluedown;

	private float damageuprate;

	private int damageupvalue;

	private float scatter;

	private float scatterrate;

	private float damagedownrate;

	private int damagedownvalue;

	private int magatk;

	private string deftype;

	/// <summary>
	/// Base action time from the "actionSpeed" column; getAtkSpeed divides it by AtkSpeed.
	/// </summary>
	private float atkbasespeed;

	public DBCRecord atkRelatin;

	public ArrayList normalAtkList = new ArrayList();

	static Attribute()
	{
		Attribute.r = new System.Random();
	}

	public Attribute()
	{
	}

	/// <summary>
	/// Switches which table later Gen calls read; Attribute objects that already exist keep the
	/// stats they loaded.
	/// </summary>
	public static void reset(string config)
	{
		Attribute.s_AttConfig = config;
	}

	/// <summary>
	/// Returns null when the table has no row for id; otherwise returns a fully loaded Attribute
	/// bound to c and to c's AIObject component.
	/// </summary>
	public static Attribute Gen(int id, Charactor c)
	{
		DBCRecord record = DBCManager.getDBC(Attribute.s_AttConfig).getRecord("id", id.ToString());
		if (record == null)
		{
			return null;
		}
		Attribute attribute = new Attribute();
		attribute.setCharactor(c);
		attribute.setCaster();
		attribute.readDB(record);
		return attribute;
	}

	public void setCharactor(Charactor ch)
	{
		this.character = ch;
	}

	public void setCaster()
	{
		// Requires setCharactor to have been called first; the AtkSpeed setter later relies on the
		// caster this finds.
		this.caster = this.character.gameObject.GetComponent<AIObject>();
	}

	public void readDB(DBCRecord rec)
	{
		this.rec = rec;
		// Must come before the AtkSpeed assignment below, because that setter calls getAtkSpeed,
		// which divides this value by the new speed.
		this.atkbasespeed = rec.get("actionSpeed").floatVal();
		// MaxHP is set before HP because the HP setter clamps against maxhp; HP then starts full.
		this.MaxHP = rec.get("maxhp").intVal();
		this.HP = this.MaxHP;
		// MaxMP is assigned first and its value is reused for MP, so both start equal and both
		// reach the character.
		this.MP = (this.MaxMP = rec.get("maxmp").intVal());
		this.Speed = rec.get("speed").floatVal();
		this.AtkSpeed = rec.get("atkspeed").floatVal();
		this.MinAtk = rec.get("minatk").intVal();
		this.MaxAtk = rec.get("maxatk").intVal();
		this.PhyDef = rec.get("phyDef").intVal();
		this.MagDef = rec.get("magDef").intVal();
		this.Crit = rec.get("crit").floatVal();
		this.CritValue = rec.get("critValue").floatVal();
		this.Dodge = rec.get("dodge").floatVal();
		this.Parry = rec.get("parry").floatVal();
		this.ParryValue = rec.get("parryValue").intVal();
		// ParryRate and Shield (below) are not read from the table; they always start at zero.
		this.ParryRate = 0f;
		this.Thump = rec.get("thump").floatVal();
		this.ThumpValue = rec.get("thumpValue").intVal();
		this.Hit = rec.get("hit").floatVal();
		this.BloodSuck = rec.get("bloodsuck").floatVal();
		this.MortalRate = rec.get("mortalrate").floatVal();
		this.DamageRebound = rec.get("damagerebound").floatVal();
		this.IgnorePhyRate = rec.get("ignorephyrate").floatVal();
		this.IgnorePhyValue = rec.get("ignorephyvalue").intVal();
		this.IgnoreMagRate = rec.get("ignoremagrate").floatVal();
		this.IgnoreMagValue = rec.get("ignoremagvalue").intVal();
		this.CritRateDown = rec.get("critratedown").floatVal();
		this.CritValueDown = rec.get("critvaluedown").floatVal();
		this.DamageUpRate = rec.get("damageuprate").floatVal();
		this.DamageUpValue = rec.get("damageupvalue").intVal();
		this.DamageDownRate = rec.get("damagedownrate").floatVal();
		this.DamageDownValue = rec.get("damagedownvalue").intVal();
		this.MagAtk = rec.get("magatk").intVal();
		this.Scatter = rec.get("scatter").floatVal();
		this.DefType = rec.get("deftype").strVal();
		int num = rec.get("atktype").intVal();
		this.Shield = 0;
		// Finds the matching row of the "Relation_Level" table by this record's atktype and keeps
		// it in atkRelatin.
		this.atkRelatin = DBCManager.getDBC("Relation_Level").getRecord("atktype", num.ToString());
	}

	public float getAtkSpeed()
	{
		// Time per attack, scaled by attack speed: a base of 1.0 with AtkSpeed 2.0 gives 0.5.
		// Because this is float division, AtkSpeed 0 gives infinity rather than an exception.
		return this.atkbasespeed / this.AtkSpeed;
	}

	public int Atk
	{
		get
		{
			// When min exceeds max, min is used as a fixed value instead of calling Random.Next,
			// which would throw for that order.
			if (Encryptor.decodeing(this.minatk) > Encryptor.decodeing(this.maxatk))
			{
				return Encryptor.decodeing(this.minatk);
			}
			// Random.Next excludes its upper bound, so min 10 and max 12 give 10 or 11, never 12.
			// When min equals max, the result is min.
			return Attribute.r.Next(Encryptor.decodeing(this.minatk), Encryptor.decodeing(this.maxatk));
		}
	}

	public float AtkSpeed
	{
		get
		{
			return Encryptor.decodeing(this.atkspeed);
		}
		set
		{
			// Every change is passed straight to skill slot 0 of the caster as the recomputed
			// attack interval, so a caster must already be set.
			this.atkspeed = Encryptor.create(value);
			this.caster.setSkillSpeed(0, this.getAtkSpeed());
		}
	}

	public float BloodSuck
	{
		get
		{
			return Encryptor.decodeing(this.bloodsuck);
		}
		set
		{
			this.bloodsuck = Encryptor.create(value);
		}
	}

	public float Crit
	{
		get
		{
			return Encryptor.decodeing(this.crit);
		}
		set
		{
			this.crit = Encryptor.create(value);
		}
	}

	public float CritRateDown
	{
		get
		{
			// Unlike most stats, this one is stored and returned without going through Encryptor.
			return this.critratedown;
		}
		set
		{
			this.critratedown = value;
		}
	}

	public float CritValue
	{
		get
		{
			return Encryptor.decodeing(this.critValue);
		}
		set
		{
			this.critValue = Encryptor.create(value);
		}
	}

	public float CritValueDown
	{
		get
		{
			return this.critvaluedown;
		}
		set
		{
			this.critvaluedown = value;
		}
	}

	public float Dodge
	{
		get
		{
			return Encryptor.decodeing(this.dodge);
		}
		set
		{
			this.dodge = Encryptor.create(value);
		}
	}

	public float DamageRebound
	{
		get
		{
			return Encryptor.decodeing(this.damagerebound);
		}
		set
		{
			this.damagerebound = Encryptor.create(value);
		}
	}

	public float DamageUpRate
	{
		get
		{
			return Encryptor.decodeing(this.damageuprate);
		}
		set
		{
			this.damageuprate = Encryptor.create(value);
		}
	}

	public int DamageUpValue
	{
		get
		{
			return Encryptor.decodeing(this.damageupvalue);
		}
		set
		{
			this.damageupvalue = Encryptor.create(value);
		}
	}

	public float DamageDownRate
	{
		get
		{
			return Encryptor.decodeing(this.damagedownrate);
		}
		set
		{
			this.damagedownrate = Encryptor.create(value);
		}
	}

	public int DamageDownValue
	{
		get
		{
			return Encryptor.decodeing(this.damagedownvalue);
		}
		set
		{
			this.damagedownvalue = Encryptor.create(value);
		}
	}

	public float Speed
	{
		get
		{
			return Encryptor.decodeing(this.speed);
		}
		set
		{
			this.speed = Encryptor.create(value);
			// Without a character the value is only stored. With one, the speed is mirrored to
			// D_Speed, and a unit that is moving gets the new speed at once through its Movement
			// component.
			if (this.character != null)
			{
				this.character.D_Speed = value;
				Movement component = this.character.GetComponent<Movement>();
				if (component.isMoving())
				{
					component.upDataSpeed(value);
				}
			}
		}
	}

	public float Hit
	{
		get
		{
			return Encryptor.decodeing(this.hit);
		}
		set
		{
			this.hit = Encryptor.create(value);
		}
	}

	public int HP
	{
		get
		{
			return Encryptor.decodeing(this.hp);
		}
		set
		{
			// Clamps to the range 0 to MaxHP before storing. With MaxHP 100, setting 120 stores
			// 100 and setting -5 stores 0. The clamped value is what reaches D_Hp.
			if (value > Encryptor.decodeing(this.maxhp))
			{
				value = Encryptor.decodeing(this.maxhp);
			}
			if (value < 0)
			{
				value = 0;
			}
			if (this.character != null)
			{
				this.character.D_Hp = value;
			}
			this.hp = Encryptor.create(value);
		}
	}

	public float IgnoreMagRate
	{
		get
		{
			return Encryptor.decodeing(this.ignoremagrate);
		}
		set
		{
			this.ignoremagrate = Encryptor.create(value);
		}
	}

	public int IgnoreMagValue
	{
		get
		{
			return Encryptor.decodeing(this.ignoremagvalue);
		}
		set
		{
			this.ignoremagvalue = Encryptor.create(value);
		}
	}

	public float IgnorePhyRate
	{
		get
		{
			return Encryptor.decodeing(this.ignorephyrate);
		}
		set
		{
			this.ignorephyrate = Encryptor.create(value);
		}
	}

	public int IgnorePhyValue
	{
		get
		{
			return Encryptor.decodeing(this.ignorephyvalue);
		}
		set
		{
			this.ignorephyvalue = Encryptor.create(value);
		}
	}

	public int MagAtk
	{
		get
		{
			return Encryptor.decodeing(this.magatk);
		}
		set
		{
			this.magatk = Encryptor.create(value);
		}
	}

	public int MagDef
	{
		get
		{
			return Encryptor.decodeing(this.magDef);
		}
		set
		{
			this.magDef = Encryptor.create(value);
		}
	}

	public int MaxAtk
	{
		get
		{
			return Encryptor.decodeing(this.maxatk);
		}
		set
		{
			this.maxatk = Encryptor.create(value);
		}
	}

	public int MaxMP
	{
		get
		{
			return Encryptor.decodeing(this.maxmp);
		}
		set
		{
			this.maxmp = Encryptor.create(value);
			if (this.character != null)
			{
				this.character.D_MaxMp = value;
			}
		}
	}

	public int MaxHP
	{
		get
		{
			return Encryptor.decodeing(this.maxhp);
		}
		set
		{
			this.maxhp = Encryptor.create(value);
			if (this.character != null)
			{
				this.character.D_MaxHp = value;
			}
		}
	}

	public float MortalRate
	{
		get
		{
			return Encryptor.decodeing(this.mortalrate);
		}
		set
		{
			this.mortalrate = Encryptor.create(value);
		}
	}

	public int MinAtk
	{
		get
		{
			return Encryptor.decodeing(this.minatk);
		}
		set
		{
			this.minatk = Encryptor.create(value);
		}
	}

	public int MP
	{
		get
		{
			return Encryptor.decodeing(this.mp);
		}
		set
		{
			this.mp = Encryptor.create(value);
			if (this.character != null)
			{
				this.character.D_Mp = value;
			}
		}
	}

	public float Parry
	{
		get
		{
			return Encryptor.decodeing(this.parry);
		}
		set
		{
			this.parry = Encryptor.create(value);
		}
	}

	public float ParryRate
	{
		get
		{
			return Encryptor.decodeing(this.parryRate);
		}
		set
		{
			this.parryRate = Encryptor.create(value);
		}
	}

	public int ParryValue
	{
		get
		{
			return Encryptor.decodeing(this.parryValue);
		}
		set
		{
			this.parryValue = Encryptor.create(value);
		}
	}

	public int PhyDef
	{
		get
		{
			return Encryptor.decodeing(this.phyDef);
		}
		set
		{
			this.phyDef = Encryptor.create(value);
		}
	}

	public float Scatter
	{
		get
		{
			return Encryptor.decodeing(this.scatter);
		}
		set
		{
			this.scatter = Encryptor.create(value);
		}
	}

	public float ScatterRate
	{
		get
		{
			return Encryptor.decodeing(this.scatterrate);
		}
		set
		{
			this.scatterrate = Encryptor.create(value);
		}
	}

	public int Shield
	{
		get
		{
			return Encryptor.decodeing(this.shield);
		}
		set
		{
			// Negative values become 0, so damage that goes past the shield leaves it at zero and
			// never makes it negative.
			if (value < 0)
			{
				value = 0;
			}
			this.shield = Encryptor.create(value);
		}
	}

	public float Thump
	{
		get
		{
			return Encryptor.decodeing(this.thump);
		}
		set
		{
			this.thump = Encryptor.create(value);
		}
	}

	public int ThumpValue
	{
		get
		{
			return Encryptor.decodeing(this.thumpValue);
		}
		set
		{
			this.thumpValue = Encryptor.create(value);
		}
	}

	public string DefType
	{
		get
		{
			return this.deftype;
		}
		set
		{
			this.deftype = value;
		}
	}

	public float ParryDown
	{
		get
		{
			return this.parryDown;
		}
		set
		{
			this.parryDown = value;
		}
	}

	/// <summary>
	/// Always reads the "Att_Level" table, whatever s_AttConfig is set to. Returns null if that
	/// table is not loaded.
	/// </summary>
	public static DBCRecord getAttributeRecord(int id)
	{
		DBCItem dBC = DBCManager.getDBC("Att_Level");
		if (dBC == null)
		{
			return null;
		}
		return dBC.getRecord("id", id.ToString());
	}
}
