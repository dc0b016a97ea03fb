/// <summary>
/// Item for type code 12. initiliaze turns the record's Att_0 to Att_7 strings into attributes
/// through Att_Append.Gen and reads Skill_0 and Skill_1 into skills. Its getters return 0 when the
/// record is null.
/// </summary>
public class Item_Equip : Item
{
	public Att_Append[] attributes = new Att_Append[8];
	public int[] skills = new int[2];
	public override void initiliaze()
	{
		for(int i = 0; i < 8; i++)
		{
			string att = info.get("Att_" + i).strVal();
			attributes[i] = Att_Append.Gen(att);
		}
		for(int i = 0; i < 2; i++)
		{
			skills[i] = info.get("Skill_" + i).intVal();
		}
	}
	public int getLevel()
	{
		if(info == null)
		{
			return 0;
		}
		return info.get("skillLevel").intVal();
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
		return info.get("piece").intVal();
	}
}
