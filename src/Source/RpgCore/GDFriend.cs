/*
 * Decodes two server records from a NetEvent bit stream: a friend entry with up to three heroes,
 * and a support hero offered by another user. Each Unpack reads its fields in a fixed order and
 * bit width that must match the sender. Both build heroes through BaseInfo.Gen with an id from
 * GDFriend.calcClientId, and return the object itself so decoding can be chained.
 */
using UnityEngine;
using System;

public class FriendInfo
{
    public int id;
    public int uid;
    public String name;
    public int icon;
    public int vip;
    public int level;
    public int power;
    public DateTime logOutTime;
    public bool isOnline;
    public HeroInfo[] heros = new HeroInfo[3];
		
    public FriendInfo Unpack(NetEvent evt)
    {
        uid = evt.getInt(32);
        name = evt.getString();
        icon = evt.getInt(4);
        vip = evt.getInt(4);
        level = evt.getInt(7);
        power = evt.getInt(32);
        // Seconds are multiplied by a long, so the millisecond value for ConvertTime does not
        // overflow int.
        logOutTime = MainProcedure.ConvertTime(evt.getInt(32)*1000L);
        isOnline = (evt.getInt(1) == 1);

        // Each of the three hero slots starts with a presence bit; a slot whose bit is 0 reads
        // nothing more and keeps whatever it held before.
        for (int i = 0; i < 3; ++i)
        {
            if (evt.getInt(1) == 1)
            {
                int server_id = evt.getInt(32);
                int id = evt.getInt(11);
                int quality = evt.getInt(3);
                int level = evt.getInt(8);
                int clientId = GDFriend.calcClientId(id, level);

                heros[i] = (HeroInfo)BaseInfo.Gen(0, clientId, level);
                heros[i].serverID = server_id;
                heros[i].quality = quality;
			}
		}
		return this;
	}
}

public class SupportHeroInfo
{
    public int userid;
    public string username;
    public int vip;
    public int usericon;
    public bool ismyfriend;
    public bool notaddpoint;
    public HeroInfo info;

    public SupportHeroInfo Unpack(NetEvent evt)
    {
        userid = evt.getInt(32);
        username = evt.getString();
        usericon = evt.getInt(4);
        vip = evt.getInt(4);
        // A 0 bit sets the flag, for both ismyfriend and notaddpoint.
        ismyfriend = evt.getInt(1) == 0;
        notaddpoint = evt.getInt(1) == 0;
        int server_id = evt.getInt(32);
        int id = evt.getInt(11);
        int quality = evt.getInt(3);
        int level = evt.getInt(8);
        int combat = evt.getInt(32);
        int clientId = GDFriend.calcClientId(id, level);

        info = (HeroInfo)BaseInfo.Gen(0, clientId, level);
        info.serverID = server_id;
        info.quality = quality;
        info.combatEffectiveness = combat;
        return this;
    }
}
