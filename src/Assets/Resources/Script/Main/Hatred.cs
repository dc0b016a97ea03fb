/*
 * Keeps a monster's threat table: a list for ordering and a hashtable from unit to entry for
 * lookup, and the two must stay in step. Hits add threat, onTick decays it once per interval, and
 * getTopHatred returns the unit with the most.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//怪物仇恨列表
public class Hatred
{
	//仇恨列表
	List<HatredItem> mList = new List<HatredItem>();
	Hashtable mHash = new Hashtable();
	//仇恨值递减时间间隔
	public static float s_TickTime = 1.0f ;
	float mLastTickTime = Time.realtimeSinceStartup;
	
	//仇恨对象信息
	public class HatredItem
	{
		public AIObject target;
		public int value;
		
		public HatredItem(AIObject ai)
		{
			this.target = ai;
			// A new entry starts at 1 before its first increase, so a first hit of 5 leaves 6.
			this.value = 1;
		}
		
		public void increase( int delta )
		{
			value += delta;
		}
		
		public void decrease( int delta )
		{
			value -= delta;
		}
	}
	
	//按照仇恨值排序
	static int SortHatred( HatredItem iA , HatredItem iB )
	{
		// Sorts in descending order: values 3 and 7 come out as 7, 3.
		return iB.value - iA.value;
	}
	
	//新增仇恨对象
	HatredItem _AddHatred(AIObject obj)
	{
		HatredItem item = new HatredItem(obj);
		mList.Add(item);
		mHash.Add(obj, item);
		return  item;
	}
	
	//移除仇恨列表对象
	void _Remove(AIObject obj)
	{
		HatredItem item = _GetHatred(obj);
		if(item != null)
		{
			mHash.Remove(obj);
			mList.Remove(item);
		}
	}
	
	HatredItem _GetHatred( AIObject obj )
	{
		if( mHash.Contains(obj) ) return mHash[obj] as HatredItem ;
		return null ;
	}
	
	//近战者增加仇恨值
	public void increaseHatred( AIObject ai , int delta)
	{
		HatredItem hi = _GetHatred( ai );
		if(hi == null )
		{
			hi = _AddHatred( ai );
		}
		hi.increase ( delta ) ;
	}
	
	//改变仇恨值
	public void onTick()
	{
		if( (Time.realtimeSinceStartup - mLastTickTime) > s_TickTime )
		{
			mLastTickTime = Time.realtimeSinceStartup;
			// Walking backwards keeps indices valid when an entry is removed mid-loop; threat
			// never decays below 1.
			for(int i = mList.Count-1 ; i >= 0 ; --i )
			{
				HatredItem item = mList[i] ;
				if(item.target == null )
				{
					_Remove( item.target );
				}
				else if ( item.value > 1 )
				{
					item.decrease ( 1 );
				}
			}
		}
	}
	
	//获取仇恨最高者
	public AIObject getTopHatred()
	{
		if( mList.Count < 1 ) return null;
		
		mList.Sort (SortHatred) ;
		return mList[0].target;
	}
}
