public class CopyReward
{
	/// <summary>
	/// The experience of copy reward
	/// </summary>
	public int exp ;
	/// <summary>
	/// The Honour Reword
	/// </summary>
	public int honour;
	/// <summary>
	/// The Gold reword
	/// </summary>
	public int gold ;
	/// <summary>
	/// The Jade reword
	/// </summary>
	public int jade ;
	/// <summary>
	/// The item reword
	/// </summary>
	public Item[] items;

	public CopyReward (){}
	
	
	public void unPack( NetEvent evt )
	{
		exp     = evt.getInt(32);
		honour  = evt.getInt(32);
		gold    = evt.getInt(32);
		jade    = evt.getInt(32);

		int length = evt.getInt( 3 );
		
		items = new Item[ length ];
		
		for (int i = 0 ; i < length; ++i)
		{
			int itemID  = evt.getInt( 32 );
			int itemNum = evt.getInt( 3 );
			
			items[i] = Item.Gen( 0, itemID, itemNum );
		}
	}
}
