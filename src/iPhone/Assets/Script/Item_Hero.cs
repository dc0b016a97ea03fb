/// <summary>
/// Item for type code 13; initiliaze adds nothing to the base fields.
/// </summary>
public class Item_Hero : Item
{
	public override void initiliaze()
	{
	}
}
