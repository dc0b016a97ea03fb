/*
 * Keeps the client's copy of the player's heroes and troop types, and the copy of another
 * player's, in sync with the game server. Request methods build a NetEvent from an opcode plus
 * fixed-width fields, flip it and send it. The Res methods read a server reply field by field, so
 * their read order and widths must match the writer exactly. Heroes are stored by server id and
 * found by slot: slots 0 to 8 are active heroes and higher slots are bag cards. After a state
 * change the UI is told through named EventSystem events.
 */
using System;
using System.Collections;

public class GDUnit :GDBase
{
	/// <summary>
	/// Field widths in bits, passed to putInt and getInt. A reader that uses a different width from
	/// the writer shifts every later field. The hero header read in several places is 32+11+27+16 =
	/// 86 bits.
	/// </summary>
	public const int Bit_ServerID	= 32;
	public const int Bit_HeroID		= 11;
	public const int Bit_AiID		= 27;
	public const int Bit_ArmID		= 14;
	public const int Bit_ArmSKILL	= 6;
	public const int Bit_ItemID		= 4;
	public const int Bit_WeaponID	= 16;
	
	public const int Bit_HeroLevel	= 8;
	public const int Bit_ArmLevel	= 6;
	public const int Bit_ItemLevel	= 4;
	
	public const int Bit_HeroFlag	= 8;
	public const int Bit_HeroQuality = 4;
	public const int Bit_HeroFoster = 3;
	public const int Bit_HeroTacticLevel = 4;
	public const int Bit_HeroNum	= 16;
	
	public const int Bit_ArmNum		= 16;
	public const int Bit_ItemNum	= 10;
	public const int Bit_TacticLevel = 4;
	
	public const int MaxArmType		= 57;
	/// <summary>
	/// Slots 0 to 8 hold active heroes. Bag cards use slots 9 to 158, since MaxHeroCount is 159.
	/// </summary>
	public const int MaxActiveHero	= 9;
	public const int MaxHeroCount	= 9+150;
	public const int MaxHeroQuality = 6;	//hero quality
	
	/// <summary>
	/// Set true only when a bag (non-active) hero list arrives. It is reset to false at the start
	/// of every list reply and in Initialize.
	/// </summary>
	public bool isHeroBagGeted = false;

	public bool isJumpFromCombine=false;
	
	/// <summary>
	/// Each CW_HERO packet starts with an 8-bit opcode. OP_UNIT and OP_HERO share the value 1.
	/// OP_VIEW_HERO also reuses 1, but it goes out on CW_VIEW.
	/// </summary>
	public const int OP_UNIT		= 1;
	public const int OP_LIST		= 0;
	
	public const int OP_HERO		= 1;
	public const int OP_FOSTER		= 2;
	public const int OP_FOSTER_OK	= 3;
	public const int OP_RESET		= 4;
	public const int OP_LEVEL_UP	= 5;
	public const int OP_GRADE_UP	= 6;
	public const int OP_TACTIC_LEVEL_UP = 7;
	public const int OP_SALE = 8;
	public const int OP_SKILL_LEVEL_UP = 9;
	public const int OP_SKILL_RESET = 10;
	public const int OP_COMBINE = 11;
	public const int OP_RESPAWN = 12;
	public const int OP_INHERIT = 13;
	
	public const int OP_FORMATION_OPEN = 14;
	/// <summary>
	/// These opcodes use the high nibble (0x10 to 0x80), so they sit apart from the low-numbered
	/// opcodes above.
	/// </summary>
	public const int OP_ADD		= 0x10;
	public const int OP_REMOVE	= 0x20;
	public const int OP_ACTIVE	= 0x30;
	
	public const int OP_TO_CARD	= 0x40;
	
	public const int OP_BATTLE	= 0x50;
	public const int OP_TACTIC	= 0x60;
	public const int OP_SWAP	= 0x70;
	public const int OP_SORT	= 0x80;
	public const int OP_VIEW_HERO = 1;
	public const int OP_VIEW_HEROLIST = 2;
	
	/// <summary>
	/// Heroes are pushed under their serverID. Arms are pushed under their aiID, so the Get...ByID
	/// and arm get(id) lookups use different kinds of key.
	/// </summary>
	public InfoContainer _SelfHeros = new InfoContainer();
	public InfoContainer _SelfArms = new InfoContainer();
	public InfoContainer _OtherHeros = new InfoContainer();
	public InfoContainer _OtherArms = new InfoContainer();
	
	public int heroSelected=0;		// Index of hero selected in heroes panel
	/// <summary>
	/// Filled by ResViewHeroList with one entry per active slot, and null where that slot is empty.
	/// </summary>
	public HeroInfo[] viewHeroList = new HeroInfo[GDUnit.MaxActiveHero];

	/// <summary>
	/// Rebuilt from zero on every ResSelfArmInfo; it is never adjusted in place.
	/// </summary>
	private int _Population = 0;
	/// <summary>
	/// Carries the slot from RequestHeroToCard to the confirmation callback. A second call before
	/// the user confirms overwrites the slot the callback will send.
	/// </summary>
	private int SelectSlot  =0;
	
	public string RequestViewUserName;
	
	/// <summary>
	/// The containers are replaced, not cleared, so any caller still holding an old container keeps
	/// the old data. viewHeroList, heroSelected and RequestViewUserName are not reset.
	/// </summary>
	public override void Initialize()
	{
		isHeroBagGeted = false;
		isJumpFromCombine = false;
		
		_SelfHeros = null;
		_SelfHeros = new InfoContainer();
		
		_SelfArms = null;
		_SelfArms = new InfoContainer();
		
		_OtherHeros = null;
		_OtherHeros = new InfoContainer();
		
		_OtherArms = null;
		_OtherArms = new InfoContainer();
		
		_Population = 0;
		
		SelectSlot = 0;
	}
	
	/// <summary>
	/// Returns null for a null info; otherwise wraps the info with a count.
	/// </summary>
	public Unit Gen(BaseInfo info,int num)
	{
		if (info==null)
			return null;
		Unit u = new Unit();
		u.info = info;
		u.num = num;
		return u;
	}
	
	public void RequestSelfArmInfo()
	{
		NetEvent evt = new NetEvent(Protocol.CW_TACTIC);
		evt.putInt( 1, 8 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// The 1-bit flag asks for active heroes (1) or the bag (0). ResSelfHeroInfoList branches on a
	/// leading bit of the same kind.
	/// </summary>
	public void RequestSelfHeroInfo( bool isActived )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_LIST, 8 );
		evt.putInt( isActived ? 1 : 0, 1 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// scene is written in 3 bits (0 to 7) and type in 2 bits (0 to 3), so larger values do not fit
	/// their fields.
	/// </summary>
	public void RequestTacticAddHero( int scene, int type , HeroInfo info )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_TACTIC, 8 );
		evt.putInt( info.serverID, GDUnit.Bit_ServerID );
		evt.putInt( scene, 3 );
		evt.putInt( type , 2 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// Same layout as the add request, but -1 goes in the 32-bit server id field in place of a
	/// hero.
	/// </summary>
	public void RequestTacticRemoveHero( int scene, int type)
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_TACTIC, 8 );
		evt.putInt( -1, GDUnit.Bit_ServerID );
		evt.putInt( scene,3 );
		evt.putInt( type , 2 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// Nothing is sent when no hero occupies the slot.
	/// </summary>
	public void RequestHeroDataBySlot( int slot )
	{
		HeroInfo info = GetSelfHeroInfoBySlot( slot );
		if( info != null )
		{
			NetEvent evt = new NetEvent(Protocol.CW_HERO);
			evt.putInt( GDUnit.OP_UNIT, 8 );
			evt.putInt( info.serverID, GDUnit.Bit_ServerID );
			evt.flip();
			NetWork.sendWorldEvent(evt);
		}
	}
	
	public void RequestHeroAdd( int id,string nickName )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_ADD, 8 );
		evt.putInt( id, 32 );
		evt.putString( nickName );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// The slot is written in 8 bits (0 to 255), which covers all 159 hero slots.
	/// </summary>
	public void RequestHeroRemove( int slot )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_REMOVE, 8 );
		evt.putInt( slot , 8 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestHeroActive( int slot )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_ACTIVE, 8 );
		evt.putInt( slot , 8 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// When needConfirm is set, message 18 opens and the packet is sent only from its callback.
	/// Otherwise it is sent at once.
	/// </summary>
	public void RequestHeroToCard( int slot , bool needConfirm )
	{
		SelectSlot = slot;
		if( needConfirm )
		{
			GameData.Message.OpenMessage(18,(ArrayList)null,delegate{ConfirmHeroToCard();} );
		}
		else
			ConfirmHeroToCard();
	}
	void ConfirmHeroToCard()
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_TO_CARD, 8 );
		evt.putInt( SelectSlot , 8 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestHeroLevelUp( int sid  )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_LEVEL_UP, 8 );
		evt.putInt( sid, GDUnit.Bit_ServerID );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestHeroGradeUp( int sid )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_GRADE_UP, 8 );
		evt.putInt( sid, GDUnit.Bit_ServerID );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// The tactic index tid is written in 4 bits, so values 0 to 15.
	/// </summary>
	public void RequestTacticsLevelUp( int sid  , int tid)
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_TACTIC_LEVEL_UP, 8 );
		evt.putInt( sid, GDUnit.Bit_ServerID );
		evt.putInt( tid, 4 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// Same layout as RequestTacticsLevelUp; only the opcode differs.
	/// </summary>
	public void RequestTacticsLearn( int sid , int tid)
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_FORMATION_OPEN, 8 );
		evt.putInt( sid, GDUnit.Bit_ServerID );
		evt.putInt( tid, 4 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}

	public void RequestHeroSale( int sid )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_SALE, 8 );
		evt.putInt( sid, GDUnit.Bit_ServerID );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
		
	public void RequestHeroSkillReset( int heroID )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_SKILL_RESET, 8 );
		evt.putInt( heroID, GDUnit.Bit_ServerID );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestHeroSkillUp( int heroID, int skillIndex )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_SKILL_LEVEL_UP, 8 );
		evt.putInt( heroID, GDUnit.Bit_ServerID );
		evt.putInt( skillIndex, 4 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestHeroBagSort()
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_SORT, 8 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// No count is written before the slots, so the packet holds only the opcode and one 8-bit
	/// field per entry. Each element must be a boxed int, or the cast throws InvalidCastException.
	/// </summary>
	public void RequestHeroCombine( ArrayList slots )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_COMBINE , 8);
		for( int i = 0; i < slots.Count; ++i )
			evt.putInt( (int)slots[i] , 8 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestHeroRebuild( ArrayList slots )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_RESPAWN , 8);
		for( int i = 0; i < slots.Count; ++i )
			evt.putInt( (int)slots[i] , 8 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// The level is a single bit after the slots, so only 0 or 1 is carried.
	/// </summary>
	public void RequestHeroInherit(  ArrayList slots ,int level  )
	{
		NetEvent evt = new NetEvent(Protocol.CW_HERO);
		evt.putInt( GDUnit.OP_INHERIT , 8);
		for( int i = 0; i < slots.Count; ++i )
			evt.putInt( (int)slots[i] , 8 );
		evt.putInt( level, 1 );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// Reads an 8-bit count, then 36 bits per troop type: id 14, level 6, count 16. The tactic and
	/// invade arm lists are cleared and refilled together. Population is the pop cost times the
	/// count, because num2 to num4 stay 0; for example, a cost of 2 and a count of 30 adds 60. A
	/// type already in _SelfArms is reused, and its packet level is ignored.
	/// </summary>
	public void ResSelfArmInfo( NetEvent evt )
	{
		int num = evt.getInt( 8 );
		_Population = 0;
		GameData.Tactic.TacticArm.Clear();
		GameData.Invade.InvadeArm.Clear();
		for( int i = 0; i < num; ++i )
		{
			int aiID = evt.getInt( GDUnit.Bit_ArmID );
			int level = evt.getInt( GDUnit.Bit_ArmSKILL );
			int num1 = evt.getInt( GDUnit.Bit_ArmNum );
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			
			BaseInfo b = GetSelfArmInfo( aiID );
			if( b == null )
			{
				b = BaseInfo.Gen( 1 , aiID ,level  );
				_SelfArms.push( aiID , b );
			}
			GameData.Tactic.TacticArm.resetUnit( b , num1 );
			GameData.Invade.InvadeArm.resetUnit( b , num1 );
			_Population += GameData.Unit.GetSelfArmInfo(aiID).getPopCost() * (num1 + num2 + num3 + num4);
		}
		// Sorting happens after all pushes, so the index order seen by GetSelfArmInfoByIndex
		// covers the whole reply.
		_SelfArms.Sort();
		EventSystem.PushEvent("GUI_BATTLE_REFRESHARM" );
		EventSystem.PushEvent("GUI_WARRIORARRANGE_REFRESHUNIT");
	}
	
	public ArmInfo GetSelfArmInfo( int id )
	{
		return _SelfArms.get( id ) as ArmInfo;
	}
	
	public int GetSelfArmTypeSize()
	{
		return _SelfArms.getCount();
	}
	
	public ArmInfo GetSelfArmInfoByIndex( int index )
	{
		return _SelfArms.getByIndex( index) as ArmInfo;
	}
	
	/// <summary>
	/// Every field is read before BaseInfo.Gen runs, so an entry that fails to generate still
	/// consumes its bits and the stream stays aligned. tacticNums is zeroed for all three tactics.
	/// </summary>
	public void ResOtherArmInfo( NetEvent evt )
	{
		_OtherArms.clear();
		int num = evt.getInt( 8 );
		for( int i = 0; i < num; ++i )
		{
			int aiID = evt.getInt( GDUnit.Bit_ArmID );
			int level = evt.getInt( GDUnit.Bit_ArmSKILL );
			BaseInfo b = BaseInfo.Gen( 1 , aiID , level );
			if( b!=null )
			{
				_OtherArms.push( aiID , b );
				((ArmInfo)b).tacticNums[0] = 0;
				((ArmInfo)b).tacticNums[1] = 0;
				((ArmInfo)b).tacticNums[2] = 0;
			}
		}
	}
	
	public ArmInfo GetOtherArmInfo( int id )
	{
		return _OtherArms.get( id ) as ArmInfo;
	}
	
	public int GetOtherArmSize( int tactic , int id )
	{
		// Only tactics 0 to 2 are valid. Out-of-range tactics and unknown ids both return 0.
		if( tactic < 0 || tactic >= 3 )
			return 0;
		ArmInfo a = GetOtherArmInfo( id );
		if( a == null )
			return 0;
		return a.tacticNums[ tactic ];
	}
	
	public int GetOtherArmTypeSize()
	{
		return _OtherArms.getCount();
	}
	public ArmInfo GetOtherArmInfoByIndex( int index )
	{
		return _OtherArms.getByIndex( index) as ArmInfo;
	}
	
	/// <summary>
	/// Reads the 86-bit hero header, then reuses whatever hero holds the slot or creates one and
	/// pushes it under sid. The caller reads the hero body only when this returns non-null.
	/// </summary>
	HeroInfo GainSelfHeroInfo( int slot , NetEvent evt )
	{
		HeroInfo info = null;
		
		int sid = evt.getInt( GDUnit.Bit_ServerID );
		int tid = evt.getInt( GDUnit.Bit_HeroID );
		int id = evt.getInt( GDUnit.Bit_AiID );
		int weaponID = evt.getInt( GDUnit.Bit_WeaponID );
			
		info = GetSelfHeroInfoBySlot( slot );
		if( info == null )
		{
			info = (HeroInfo)BaseInfo.Gen( 0 , id , 1 );
			if( info == null )
			{
				Logger.LogError("Gain Self Hero Fail![" + id + "]");
				return null;
			}
			_SelfHeros.push( sid,  info );
		}
		
		info.serverID	= sid;
		info.tID		= tid;
		info.slot		= slot;
		info.id			= id;
		// Looks up the static record in the "AI" table by the ai id just read.
		info.info		= DBCManager.getDBC("AI").getRecord("id", id.ToString());
		info.weaponID	= weaponID;
		return info;
	}
	
	/// <summary>
	/// Same header read as GainSelfHeroInfo, into _OtherHeros. It leaves id and info as
	/// BaseInfo.Gen set them.
	/// </summary>
	HeroInfo GainOtherHeroInfo( int slot , NetEvent evt )
	{
		HeroInfo info = null;
		
		int sid			= evt.getInt( GDUnit.Bit_ServerID );
		int tid			= evt.getInt( GDUnit.Bit_HeroID );
		int id			= evt.getInt( GDUnit.Bit_AiID );
		int weaponID	= evt.getInt( GDUnit.Bit_WeaponID );
		
		info = GetOtherHeroInfoBySlot( slot );
		if( info == null )
		{
			info = (HeroInfo)BaseInfo.Gen( 0 , id , 1 );
			if( info == null )
			{
				Logger.LogError("Gain Other Hero Fail![" + id + "]");
				return null;
			}
			_OtherHeros.push( sid , info );
		}
		
		info.serverID	= sid;
		info.tID		= tid;
		info.slot		= slot;
		info.weaponID	= weaponID;
		
		return info;
	}
	
	/// <summary>
	/// The first bit picks the branch. The active branch reads nine presence bits, each followed,
	/// if 1, by a header and a full unpack. The bag branch does the same for slots 9 to 158 but
	/// uses unpackCard. After the bag, when the card count equals the user's hero card value, the
	/// hero bag new-event opens.
	/// </summary>
	public void ResSelfHeroInfoList( NetEvent evt )
	{
		isHeroBagGeted = false;
		if( evt.getInt( 1 ) == 1 )	// is active
		{
			for( int i = 0;i < GDUnit.MaxActiveHero; ++i)
			{
				if( evt.getInt( 1 ) == 1 )
				{
					Logger.LogInfo("ResSelfHeroInfoList Res: [" + i + "]");
					HeroInfo info = GainSelfHeroInfo( i , evt );
					if( info != null )
					{
						Logger.LogInfo("ResSelfHeroInfoList Unpack: [" + info.id + "]");
						info.unpack( evt );
					}
				}
			}
		}
		else
		{
			isHeroBagGeted = true;
			for( int i = GDUnit.MaxActiveHero;i < GDUnit.MaxHeroCount; ++i)
			{
				if( evt.getInt( 1 ) == 1 )
				{
					int sid = evt.getInt( GDUnit.Bit_ServerID );
					int tid = evt.getInt( GDUnit.Bit_HeroID );
					int id = evt.getInt( GDUnit.Bit_AiID );
					int weaponID = evt.getInt( GDUnit.Bit_WeaponID );
					
					HeroInfo info = null;
					info = GetSelfHeroInfoBySlot( i );
					if( info == null )
					{
						info = (HeroInfo)BaseInfo.Gen( 0 , id , 1 );
						if( info == null )
						{
							Logger.LogError("Gain Self Hero Fail![" + id + "]");
							// Returning here stops the remaining entries and skips
							// GUI_BAG_HEROINITIALIZE. isHeroBagGeted stays true.
							return;
						}
						_SelfHeros.push( sid,  info );
					}
					if( info != null )
					{
						info.unpackCard( i , evt );
					}
					info.id = id;
					info.serverID = sid;
					info.tID = tid;
					info.weaponID = weaponID;
				}
			}
			
			EventSystem.PushEvent("GUI_BAG_HEROINITIALIZE");
			if (GetSelfCardHeroCount() == GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard))
				GameData.NewEvent.OpenNewEvent(GDNewEvent.eventHeroBag);
			  
		}
	}
	
	/// <summary>
	/// Reads an 8-bit slot and a success bit. On success, an active slot gets a full unpack and a
	/// bag slot gets a card unpack. On failure, the hero at that slot is dropped. The UI events
	/// fire in every case.
	/// </summary>
	public void ResSelfHeroData( NetEvent evt )
	{
		int slot = evt.getInt( 8 );
		if( evt.getInt( 1 ) == 1 )	// is succeeded
		{
			if( slot < GDUnit.MaxActiveHero )
			{
				HeroInfo info = GainSelfHeroInfo( slot , evt );
				if( info != null )
				{
					info.unpack( evt );
				}
			}
			else
			{
				int sid			= evt.getInt( GDUnit.Bit_ServerID );
				int tid			= evt.getInt( GDUnit.Bit_HeroID );
				int id			= evt.getInt( GDUnit.Bit_AiID );
				int weaponID	= evt.getInt( GDUnit.Bit_WeaponID );
				
				HeroInfo info = null;
				info = GetSelfHeroInfoBySlot( slot );
				if( info == null )
				{
					info = (HeroInfo)BaseInfo.Gen( 0 , id , 1 );
					if( info == null )
					{
						Logger.LogError("Gain Self Hero Fail![" + id + "]");
						return;
					}
					_SelfHeros.push( sid,  info );
				}
				if( info != null )
				{
					info.unpackCard( slot , evt );
				}
				info.id = id;
				info.serverID = sid;
				info.tID = tid;
				info.weaponID = weaponID;
			}
		}
		else
		{
			HeroInfo info =  GetSelfHeroInfoBySlot( slot );
			RemoveSelfHeroInfo( info );
		}
		
		System.Collections.ArrayList alist = new System.Collections.ArrayList();
		alist.Add(slot);
		EventSystem.PushEvent("GUI_BAG_UPDATENUM");
		EventSystem.PushEvent("GUI_BAG_REFRESHHERO", alist);
		EventSystem.PushEvent("GUI_HERO_UPDATEINFO",alist);
		if( slot >= GDUnit.MaxActiveHero && GetSelfCardHeroCount() == GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard) )
			GameData.NewEvent.OpenNewEvent(GDNewEvent.eventHeroBag);
		
	}
	
	public void ResSelfHeroSale( NetEvent evt )
	{
		int result = evt.getInt( 8 );
		int sid = evt.getInt( GDUnit.Bit_ServerID );
		ArrayList list = new ArrayList();
		// The 8-bit result is sent on minus 9, the active-slot count; for example, 12 becomes 3.
		list.Add(result-9);
		list.Add(sid);
		EventSystem.PushEvent("GUI_BAG_SALEHERO",list );
	}
	
	public void ResSelfHeroSwap( NetEvent evt )
	{
		int slotS = evt.getInt( 8 );
		int slotD = evt.getInt( 8 );
		
		// Both heroes are looked up before either slot changes. Otherwise, after infoS moved to
		// slotD, the second lookup would find infoS again.
		HeroInfo infoS = GetSelfHeroInfoBySlot( slotS );
		HeroInfo infoD = GetSelfHeroInfoBySlot( slotD );
		if( infoS != null )
			infoS.slot = slotD ;
		if( infoD != null )
			infoD.slot = slotS;
		
		ArrayList list = new ArrayList();
		list.Add( slotS );
		EventSystem.PushEvent("GUI_BAG_REFRESHHERO" ,list );
		list.Clear();
		list.Add( slotD );
		EventSystem.PushEvent("GUI_BAG_REFRESHHERO" ,list );
	}
	
	public void ResSelfHeroSort( NetEvent evt )
	{
		// num counts slot values, so num/2 pairs are read; for example, 6 gives 3 swaps. Swaps
		// apply in order, so a later pair sees heroes already moved by earlier ones.
		int num = evt.getInt( 16 );
		for( int i = 0; i < num/2; ++i )
		{
			int slotS = evt.getInt( 8 );
			int slotD = evt.getInt( 8 );
			
			HeroInfo infoS = GetSelfHeroInfoBySlot( slotS );
			HeroInfo infoD = GetSelfHeroInfoBySlot( slotD );
			if( infoS != null )
				infoS.slot = slotD ;
			if( infoD != null  )
				infoD.slot = slotS;
		}
		EventSystem.PushEvent("GUI_BAG_REFRESH");
	}
	
	public void ResAddHeroInfo( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{
			int slot = evt.getInt( 8 );
			HeroInfo info = GainSelfHeroInfo( slot , evt );
			if( info != null )
			{
				info.unpack( evt );
			}
		}
		else
		{
			// On failure, a 10-bit message id follows the result bit.
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	public void ResRemoveHeroInfo( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{
			int slot = evt.getInt( 8 );
			HeroInfo info =  GetSelfHeroInfoBySlot( slot );
			RemoveSelfHeroInfo( info );
		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	/// <summary>
	/// Success needs no local change here; only a failure shows its message.
	/// </summary>
	public void ResHeroSkillLevelUp( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{	

		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	public void ResHeroSkillReset( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{	

		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	public void ResHeroCombine( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{	
			// A second bit of 0 shows message 396 before the success event.
			if( evt.getInt(1)==0 ) GameData.Message.OpenMessage(396);
			EventSystem.PushEvent("GUI_HEROCOMBINE_SUCCESS");
		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}

	public void ResHeroRebuild( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{	
			EventSystem.PushEvent("GUI_HEROREBUILD_SUCCESS");
		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	public void ResHeroInherit( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{	
			EventSystem.PushEvent("GUI_HEROINHERIT_SUCCESS");
		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	
	/// <summary>
	/// Swaps the two slots first, so when the destination is active, GainSelfHeroInfo finds the
	/// hero just moved there and reads a fresh header and body for it.
	/// </summary>
	public void ResMoveHeroInfo( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{
			int slotS = evt.getInt( 8 );
			int slotD = evt.getInt( 8 );
			HeroInfo infoS = GetSelfHeroInfoBySlot( slotS );
			HeroInfo infoD = GetSelfHeroInfoBySlot( slotD );
			if( infoS != null )
				infoS.slot = slotD;
			if( infoD != null )
				infoD.slot = slotS;
			
			ArrayList alist = new ArrayList();
			alist.Add(slotS);
			alist.Add(slotD);
			
			EventSystem.PushEvent("GUI_BAG_EQUIPCHANGE", alist);
			EventSystem.PushEvent("GUI_BAG_UPDATENUM");
			if (GetSelfCardHeroCount() == GameData.UserInfo.getInt(GDUserInfo.IDX_nHeroCard) )
				GameData.NewEvent.OpenNewEvent(6);
			
			if( slotD < GDUnit.MaxActiveHero )
			{
				int slot = slotD;
				HeroInfo info = GainSelfHeroInfo( slot , evt );
				if( info != null )
				{
					info.unpack( evt );
				}
			}
		}
		else
		{
			Logger.LogInfo("Active Self Hero Fail!" );
		}
	}
	
	public HeroInfo GetSelfHeroInfoBySlot( int slot )
	{
		// A linear scan that returns the first hero whose slot matches, or null.
		for( int i = _SelfHeros.getCount() , j = 0; j < i; ++j )
		{
			HeroInfo info = _SelfHeros.getByIndex( j ) as HeroInfo;
			if( info != null && info.slot == slot )
				return info;
		}
		return null;
	}
	
	public HeroInfo GetSelfHeroInfoByID( int id )
	{
		return _SelfHeros.get( id ) as HeroInfo;
	}
	
	public void RemoveSelfHeroInfo( HeroInfo info)
	{
		// Removes by serverID, the container key; a null info is ignored.
		if( info != null )
			_SelfHeros.pop( info.serverID );
	}
	
	public int GetSelfActivedHeroCount()
	{
		int num = 0;
		for( int i = 0; i < GDUnit.MaxActiveHero; ++i )
		{
			if( GetSelfHeroInfoBySlot( i ) != null )
				++num;
		}
		return 	num;
	}
	
	public int GetSelfCardHeroCount()
	{
		// Total heroes minus occupied active slots; for example, 12 heroes with 5 active gives 7
		// cards.
		return _SelfHeros.getCount() - GetSelfActivedHeroCount();
	}
	
	public void ResOtherHeroInfoList( NetEvent evt )
	{
		// Cleared first, then rebuilt from nine presence bits, one per active slot.
		_OtherHeros.clear();
		for( int i = 0;i < GDUnit.MaxActiveHero; ++i)
		{
			if( evt.getInt( 1 ) == 1 )
			{
				HeroInfo info = GainOtherHeroInfo( i , evt );
				if( info != null )
				{
					info.unpack( evt );
				}
			}
		}
	}
	
	public void ResTacticsLevelUp( NetEvent evt )
	{
		// The server id is 32 bits, the tactic index 4 and the new level 4. The index selects the
		// entry in tacticLevel. If the hero is unknown, a further 10 bits are read as a message
		// id.
		int sid= evt.getInt(32);
		int index= evt.getInt(4);
		int level= evt.getInt(4);
		
		HeroInfo info = GetSelfHeroInfoByID(sid);
		if (info != null)
		{
			info.tacticLevel[index] = level;
			EventSystem.PushEvent("GUI_HERO_REFRESHTACTICS", null);
		}
		else
		{
			GameData.Message.OpenMessage(evt.getInt( 10 ));
		}
	}
	
	public void ResTacticsLearn( NetEvent evt )
	{
		// The learn reply has the same layout as the level-up reply, so it is parsed the same way.
		ResTacticsLevelUp( evt );
	}
	
	public HeroInfo GetOtherHeroInfoByID( int id )
	{
		return _OtherHeros.get( id ) as HeroInfo;
	}
	
	public HeroInfo GetOtherHeroInfoBySlot( int slot )
	{
		for( int i = _OtherHeros.getCount() , j = 0; j < i; ++j )
		{
			HeroInfo info = _OtherHeros.getByIndex( j ) as HeroInfo;
			if( info != null && info.slot == slot )
				return info;
		}
		return null;
	}
	
	public void RequestHeroFoster( int slot , int type )
	{
		HeroInfo info = GetSelfHeroInfoBySlot( slot );
		if( info != null )
		{
			NetEvent evt = new NetEvent(Protocol.CW_HERO);
			evt.putInt( GDUnit.OP_FOSTER, 8 );
			evt.putInt( info.serverID, GDUnit.Bit_ServerID );
			// The foster type is written in Bit_HeroFoster bits, so values 0 to 7.
			evt.putInt( type , GDUnit.Bit_HeroFoster );
			evt.flip();
			NetWork.sendWorldEvent(evt);
		}
		else
		{
			Logger.LogError("Request Hero Foster Fail By None Hero!");
		}
	}
	
	public void RequestSaveHeroFoster( int slot)
	{
		HeroInfo info = GetSelfHeroInfoBySlot( slot );
		if( info != null )
		{
			NetEvent evt = new NetEvent(Protocol.CW_HERO);
			evt.putInt( GDUnit.OP_FOSTER_OK, 8 );
			evt.putInt( info.serverID, GDUnit.Bit_ServerID );
			evt.flip();
			NetWork.sendWorldEvent(evt);
		}
		else
		{
			Logger.LogError("Request Save Hero Foster Fail By None Hero!");
		}
	}
	
	/// <summary>
	/// Reads four 16-bit stats as a preview. They are not stored; they reach the UI in a list
	/// tagged 0. ResSaveHeroFoster stores the same fields into the Ex stats and tags its list 1.
	/// </summary>
	public void ResHeroFoster( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{
			int sid = evt.getInt( GDUnit.Bit_ServerID );
			int force = evt.getInt( 16 );
			int physique = evt.getInt( 16 );
			int knack = evt.getInt( 16 );
			int tactic = evt.getInt( 16 );
			 
			HeroInfo info = GetSelfHeroInfoByID( sid );
			if( info != null )
			{
				ArrayList list =new ArrayList();
				list.Add( 0 );
				list.Add( info );
				list.Add(force);
				list.Add(physique);
				list.Add(knack);
				list.Add(tactic);

				EventSystem.PushEvent( "GUI_HERO_REFRESHFOSTER" , list);
			}
			else
			{
				Logger.LogInfo("Res Hero Foster Fail!");
			}
		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	public void ResSaveHeroFoster( NetEvent evt )
	{
		if( evt.getInt( 1 ) == 1 )
		{
			int sid = evt.getInt( GDUnit.Bit_ServerID );
			int force = evt.getInt( 16 );
			int physique = evt.getInt( 16 );
			int knack = evt.getInt( 16 );
			int tactic = evt.getInt( 16 );
			
			HeroInfo info = GetSelfHeroInfoByID( sid );
			if( info != null )
			{
				info.forceEx = force;
				info.physiqueEx = physique;
				info.knackEx = knack;
				info.tacticEx = tactic;
				
				ArrayList list =new ArrayList();
				list.Add( 1 );
				list.Add( info );
				
				EventSystem.PushEvent( "GUI_HERO_REFRESHFOSTER" , list);
			}
			else
			{
				Logger.LogInfo("Res Hero Foster Fail!");
			}
		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}		
	}
	
	public int GetPopulation()
	{
		return _Population;
	}
	
	public void RequestViewHero( int uid , int serId )
	{
		NetEvent evt = new NetEvent(Protocol.CW_VIEW);
		evt.putInt( GDUnit.OP_VIEW_HERO, 8 );
		evt.putInt( uid, GDUnit.Bit_ServerID );
		// Both the user id and the hero's server id take 32 bits.
		evt.putInt( serId , GDUnit.Bit_ServerID );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	public void RequestViewHeroList( int uid , string userName)
	{
	    // Stored before sending, so the name outlives this call.
	    RequestViewUserName = userName;
		NetEvent evt = new NetEvent(Protocol.CW_VIEW);
		evt.putInt( GDUnit.OP_VIEW_HEROLIST, 8 );
		evt.putInt( uid, GDUnit.Bit_ServerID );
		evt.flip();
		NetWork.sendWorldEvent(evt);
	}
	
	/// <summary>
	/// Builds a temporary hero from the header and body and shows its tooltip. The hero is not
	/// added to any container.
	/// </summary>
	public void ResViewHero( NetEvent evt )
	{
		if( evt.getInt(1)==1 )
		{
			int sid			= evt.getInt( GDUnit.Bit_ServerID );
			int tid			= evt.getInt( GDUnit.Bit_HeroID );
			int id			= evt.getInt( GDUnit.Bit_AiID );
			int weaponID	= evt.getInt( GDUnit.Bit_WeaponID );
			HeroInfo info = (HeroInfo)BaseInfo.Gen( 0 , id , 1 );
			info.serverID	= sid;
			info.tID		= tid;
			info.info		= DBCManager.getDBC("AI").getRecord("id", id.ToString());
			info.weaponID	= weaponID;
			info.unpack( evt );
			info.tooltip(2);
		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	/// <summary>
	/// Every active slot is written: empty ones are set to null, so nothing from an earlier view
	/// survives. The hero list window opens only after all nine slots are filled.
	/// </summary>
	public void ResViewHeroList( NetEvent evt )
	{
		if( evt.getInt(1) == 1 )
		{
			for( int i = 0; i < GDUnit.MaxActiveHero; ++i )
			{
				if( evt.getInt(1) == 1 )
				{
					int sid			= evt.getInt( GDUnit.Bit_ServerID );
					int tid			= evt.getInt( GDUnit.Bit_HeroID );
					int id			= evt.getInt( GDUnit.Bit_AiID );
					int weaponID	= evt.getInt( GDUnit.Bit_WeaponID );
					HeroInfo info = (HeroInfo)BaseInfo.Gen( 0 , id , 1 );
					info.serverID	= sid;
					info.tID		= tid;
					info.slot		= i;
					info.info		= DBCManager.getDBC("AI").getRecord("id", id.ToString());
					info.weaponID	= weaponID;
					info.unpack( evt );
					viewHeroList[i] = info;
				}
				else
				{
					viewHeroList[i] = null;
				}
			}
			GUISystem.Open("GUIOtherHeroList");
		}
		else
		{
			GameData.Message.OpenMessage( evt.getInt( 10 ) );
		}
	}
	
	public void SelectHero(int hero)
	{
		// The index is set before the window opens, so the window can read it.
		heroSelected = hero;
		GUISystem.Open("GUIHero");
	}
}
