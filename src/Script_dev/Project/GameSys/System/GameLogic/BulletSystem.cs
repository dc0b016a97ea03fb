/*
 * Ticks all live bullets. Additions and removals are queued in separate lists and applied at the
 * start of each onTick, so a bullet can add or remove bullets during its own onTick without
 * changing mBulletArray while it is being enumerated.
 */
using System.Collections;
using UnityEngine;

public class BulletSystem : MonoBehaviour
{
	public CharacterContainer container;

	private ArrayList mBulletArray;

	private ArrayList mCreateList;

	private ArrayList mDestroyList;

	public BulletSystem()
	{
		this.mBulletArray = new ArrayList();
		this.mCreateList = new ArrayList();
		this.mDestroyList = new ArrayList();
	}

	public void AddBullet(Bullet bu)
	{
		this.mCreateList.Add(bu);
	}

	public void CreateAddList()
	{
		foreach (Bullet mCreateList in this.mCreateList)
		{
			this.mBulletArray.Add(mCreateList);
		}
		this.mCreateList.Clear();
	}

	public void CleanDestroyList()
	{
		foreach (Bullet mDestroyList in this.mDestroyList)
		{
			this.mBulletArray.Remove(mDestroyList);
			// Also removes the bullet's entry from the shared character container by its serial.
			this.container.removeObject(mDestroyList.getSerial());
		}
		this.mDestroyList.Clear();
	}

	private void Start()
	{
		this.mBulletArray.Clear();
		this.mCreateList.Clear();
		this.mDestroyList.Clear();
	}

	public void RemoveBullet(Bullet bu)
	{
		this.mDestroyList.Add(bu);
	}

	public void onTick()
	{
		// Removals are applied before additions, then every remaining bullet gets one onTick. A
		// bullet queued during this tick is first ticked on the next one.
		this.CleanDestroyList();
		this.CreateAddList();
		foreach (Bullet mBulletArray in this.mBulletArray)
		{
			mBulletArray.onTick();
		}
	}
}
