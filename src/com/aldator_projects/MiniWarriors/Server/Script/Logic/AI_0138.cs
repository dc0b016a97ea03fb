/// <summary>
/// Type 1 ranks 5, type 5 ranks 4, type 4 ranks 3, and types 2 and 3 rank 1. Type -1 ranks 0 and
/// others rank -1. Its own type is -1.
/// </summary>
public class AI_0138 : DefHeroAi {
	public override int getTargetLevel (int type)
	{
		switch (type) {
				case -1 :
						return 0;
				case 1 :
						return 5;
				case 2 :
						return 1;
				case 3 :
						return 1;
				case 4 :
						return 3;
				case 5 :
						return 4;
				 
				default :
						return -1;
				}
	}

	public override int getType ()
	{
		return -1;
	}
}
