/// <summary>
/// Item with no extra fields; its initiliaze reads nothing from the record.
/// </summary>
public class Item_Box : Item
{
	public override void initiliaze()
	{
	}
}
