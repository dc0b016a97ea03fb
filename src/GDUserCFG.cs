/// <summary>
/// Stores guide settings as integers: Initialize sets "Guide_Enable" to 1, and the setters later
/// store a flag and an index.
/// </summary>
public class GDUserCFG : ConfigFile 
{
	public override void Initialize()
	{
		set("Guide_Enable", 1 );
	}
	
	public override void reset()
	{
		
	}
	
	public void setGuideEnable( bool enable )
	{
		// The bool is stored as 1 or 0 on GameData.UserCFG, not necessarily on this instance.
		if( enable )
			GameData.UserCFG.set("Guide_Enable" , 1 );
		else
	    	GameData.UserCFG.set("Guide_Enable" , 0 );
	}
	
	public void setGuideIndex( int index )
	{
		set("Guide_Index" , index );
	}
}
