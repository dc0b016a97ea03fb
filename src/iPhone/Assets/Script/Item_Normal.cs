/// <summary>
/// Item for type code 10; initiliaze adds nothing to the base fields.
/// </summary>
public class Item_Normal : Item
{
	public override void initiliaze()
	{
	}
}
