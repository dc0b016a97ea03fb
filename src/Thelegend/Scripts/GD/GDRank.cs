/*
 * Holds one leaderboard row: the caller supplies the rank, and unpack reads the rest from a packet
 * in a fixed order. The fields are protected and written only by unpack, which subclasses can
 * override.
 */
using System.Net.Sockets;
using UnityEngine;
using KXSGCodec;

#region	gd

/// <summary>
/// 排行榜模块－－数据层基类。
/// </summary>
public class RankInfo
{
	#region 成员定义

	protected int 	_Rank;
	protected int	_Level;
	protected string _Name;
    protected int _Uid;
    protected int _Type;
	protected string _League;
	protected int	_VIP;

	#endregion //!成员定义

	#region Get方法

	public string GetName()
	{
		return _Name;
	}

	public int GetRank()
	{
		return _Rank;
	}
    
	public int GetLevel()
	{
		return _Level;
	}

    public int GetUserID()
    {
        return _Uid;
    }

    /// <summary>
    /// Hides object.GetType for callers typed as RankInfo; unpack never sets _Type, so it stays 0
    /// unless a subclass assigns it.
    /// </summary>
    public int GetType()
    {
        return _Type;
    }

	public int GetVIP()
	{
		return _VIP;
	}

	public string GetLeague()
	{
		return _League;
	}

	#endregion //!Get方法

	#region 方法

	/// <summary>
	/// 从服务器返回的数据解析，数据顺序为：id－名字－等级－VIP－联盟
	/// </summary>
	/// <param name="rank">排名</param>
	/// <param name="evt">从服务器来的包数据</param>
	public virtual void unpack(int rank, NetEvent evt)
	{
		// Reads must match the packet order exactly, because each read consumes the next field.
		_Rank		= rank;
		_Uid 		= evt.getInt(32);
		_Name		= evt.getString();
		_Level		= evt.getInt(7);
		_VIP		= evt.getInt(4);
		_League		= evt.getString();
	}

	#endregion //!方法

}
#endregion		//!gd
