/// <summary>
/// Item for type code 15 that reads res_type and res_val from its record.
/// </summary>
public class Item_Res : Item
{
	public override void initiliaze()
	{
	}
	public int getResourceType()
	{
		return info.get("res_type").intVal();
	}
	public int getResourceValue()
	{
		return info.get("res_val").intVal();
	}
}
