/// <summary>
/// Ranks target types 1 to 6 as 6, 2, 2, 4, 5 and 2, type -1 as 0, and any other type as -1. Its
/// own type is -1.
/// </summary>
public class AI_0133 : AtkHeroAi {

	public override int getTargetLevel (int type)
	{
		switch (type) {
				case -1 :
						return 0;
				case 1 :
						return 6;
				case 2 :
						return 2;
				case 3 :
						return 2;
				case 4 :
						return 4;
				case 5 :
						return 5;
				case 6 :
						return 2;
				default :
						return -1;
				}
	}

	public override int getType ()
	{
		return -1;
	}
}
