/// <summary>
/// Item for type code 11. initiliaze turns the record's Att_0 to Att_7 strings into attributes
/// through Att_Append.Gen. The getters read soulLevel, frameRate, quality, soulValue and group, and
/// return 0 when the record is null.
/// </summary>
public class Item_Soul : Item
{
	public Att_Append[] attributes = new Att_Append[8];
	public override void initiliaze()
	{
		for(int i = 0; i < 8; i++)
		{
			string att = info.get("Att_" + i).strVal();
			attributes[i] = Att_Append.Gen(att);
		}
	}
	public int getLevel()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("soulLevel").intVal();
	}
	public int getFrameRate()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("frameRate").intVal();
	}
	public int getQuality()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("quality").intVal();
	}
	public int getLevelUpNeed()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("soulValue").intVal();
	}
	public int getGroup()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("group").intVal();
	}
}
