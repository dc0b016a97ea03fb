/*
 * Base component for projectile and area effects. NewBullet looks up a row in the configured
 * bullet table and has the shared container create the model. It attaches Sprite, GameCommand,
 * Movement, SoundControl and the subclass named by the row's BulletType, then calls onCreate,
 * registers the bullet with the shared BulletSystem and hands it to the callback. reset must run
 * first, because NewBullet reads the static container, system and table name. Subclasses read
 * numbered params through FLOAT, INT and STRING, steer with startMove and remove themselves
 * through RemoveBullet, and callers start them with Active.
 */
using System;
using UnityEngine;

public abstract class Bullet : MonoBehaviour
{
	public static string s_BulletConfig;

	/// <summary>
	/// Next serial handed out by NewBullet; it is post-incremented, so the first bullet after reset
	/// gets 0.
	/// </summary>
	public static int s_Serial;

	public static BulletSystem s_BulletSystem;

	public static CharacterContainer s_BulletContainer;

	public Sprite mSprite;

	public GameCommand mCommand;

	public Movement mMove;

	public GameObject mObject;

	public AIObject caster;

	public AIObject target;

	public DBCRecord info;

	public Vector2 targetPos;

	public int SkillLevel;

	static Bullet()
	{
		Bullet.s_BulletConfig = "Bullet_Level";
		Bullet.s_Serial = 0;
	}

	protected Bullet()
	{
		this.targetPos = Vector2.zero;
		// Stays -1 until NewBullet copies in the caller's level.
		this.SkillLevel = -1;
	}

	public abstract void onActive();

	public abstract void onCreate();

	public abstract void onDestroy();

	public abstract void onTick();

	/// <summary>
	/// Gives the height of a parabola over the ground distance already travelled: 4H·d·(D−d)/D²,
	/// which is zero at both ends and H at the midpoint. With H=4, D=2 and d=1: −16·(1−2)/4 = 4. A
	/// zero distance returns 0 instead of dividing by zero.
	/// </summary>
	public static float ComputerHeight(float fParabolHeight, float fParabolaDist, float fCurrentDistance)
	{
		if ((double)fParabolaDist == 0.0)
		{
			return 0f;
		}
		return -(4f * fParabolHeight) * (fCurrentDistance * fCurrentDistance - fCurrentDistance * fParabolaDist) / (fParabolaDist * fParabolaDist);
	}

	public void Active()
	{
		this.onActive();
	}

	public int getSerial()
	{
		return this.mSprite.serial;
	}

	public float getSpeed()
	{
		return this.info.get("speed").floatVal();
	}

	public Vector2 getPosition()
	{
		// Maps world x and z onto the 2D ground plane.
		return new Vector2(base.transform.position.x, base.transform.position.z);
	}

	/// <summary>
	/// Reads field "param0" to "param9" of the row; other indexes give 0, and non-numeric text
	/// makes float.Parse throw.
	/// </summary>
	public float FLOAT(int index)
	{
		if (index < 0 || index > 9)
		{
			return 0f;
		}
		string str = string.Concat("param", index);
		return float.Parse(this.info.get(str).strVal(), System.Globalization.CultureInfo.InvariantCulture);
	}

	public int INT(int index)
	{
		if (index < 0 || index > 9)
		{
			return 0;
		}
		string str = string.Concat("param", index);
		return int.Parse(this.info.get(str).strVal());
	}

	public static void NewBullet(AIObject caster, int id, Vector2 pos, int level, Bullet.BulletFinish fun)
	{
		DBCRecord record = DBCManager.getDBC(Bullet.s_BulletConfig).getRecord("id", id.ToString());
		if (record == null)
		{
			fun(null);
			return;
		}
		int num = Bullet.s_Serial++;
		Bullet bullet = null;
		GameObject obj = null;
		try
		{
			// The 2D ground point becomes x and z, with y set to 100.
			Vector3 vector3 = new Vector3(pos.x, 100f, pos.y);
			Bullet.s_BulletContainer.createObject(num, record.get("modelID").intVal(), vector3, 0, (GameObject obj1) => {
				obj = obj1;
				Sprite sprite = obj.AddComponent<Sprite>();
				sprite.serial = num;
				obj.AddComponent("GameCommand");
				Movement component = obj.AddComponent<Movement>();
				component.setPosition(pos);
				string str = record.get("BulletType").strVal();
				// The bullet subclass is attached by the type name stored in the row.
				bullet = (Bullet)obj.AddComponent(str);
				bullet.info = record;
				bullet.caster = caster;
				bullet.SkillLevel = level;
				bullet.mSprite = obj.GetComponent<Sprite>();
				bullet.mCommand = obj.GetComponent<GameCommand>();
				bullet.mMove = obj.GetComponent<Movement>();
				bullet.mObject = obj.transform.parent.gameObject;
				bullet.mSprite.D_Speed = record.get("speed").floatVal();
				obj.AddComponent<SoundControl>();
				bullet.onCreate();
				Bullet.s_BulletSystem.AddBullet(bullet);
				fun(bullet);
			});
		}
		catch (Exception exception)
		{
			// Failures thrown during creation are logged, and the callback still runs with null.
			string str = string.Concat("Bullet Generator error : \n ", exception.Message, "\n", exception.StackTrace);
			Logger.LogError(str);
			fun(null);
		}
	}

	public virtual void onTriggerEnter(AIObject ai)
	{
	}

	public virtual void onTriggerExit(AIObject ai)
	{
	}

	public virtual void onTriggerStay(AIObject ai)
	{
	}

	public static void RemoveBullet(Bullet bu)
	{
		if (Bullet.s_BulletSystem != null && bu != null)
		{
			Bullet.s_BulletSystem.RemoveBullet(bu);
		}
	}

	public static void reset(BulletSystem sys, CharacterContainer con, string config)
	{
		Bullet.s_Serial = 0;
		Bullet.s_BulletConfig = config;
		Bullet.s_BulletSystem = sys;
		Bullet.s_BulletContainer = con;
	}

	public void setTarget(AIObject ai)
	{
		this.target = ai;
	}

	public void startMove(Vector2 target)
	{
		this.targetPos = target;
		new MoveCommand()
		{
			gameObj = base.gameObject,
			targetPos = target,
			currentPos = this.mMove.getTransformPos()
		}.PushCommand();
	}

	public string STRING(int index)
	{
		if (index < 0 || index > 9)
		{
			return string.Empty;
		}
		string str = string.Concat("param", index);
		return this.info.get(str).strVal();
	}

	private void Start()
	{
	}

	public delegate void BulletFinish(Bullet bu);
}
