/// <summary>
/// Hero attribute rows of GUIHeroAttribute, as indices into HeroInfo.attributes (the 39 attributes read by
/// HeroInfo.genNetAttribute and listed by GUIAllAttributes); each row takes the src attribute closest to its name.
/// </summary>
public class Define
{
    public enum HeroAtt
    {
        HeroAtt_Str0 = 0,			// force
        HeroAtt_Health0 = 1,		// physique
        HeroAtt_Agi0 = 2,			// knack
        HeroAtt_Int0 = 3,			// tactic
        HeroAtt_Health = 4,			// hp
        HeroAtt_MinAtt = 5,
        HeroAtt_MaxAtt = 6,
        HeroAtt_StAttack = 7,		// strategy (magic) attack
        HeroAtt_Def = 8,			// physical defence
        HeroAtt_Int = 9,			// strategy (magic) defence
        HeroAtt_ExtHealth = 10,		// hp bonus
        HeroAtt_TaclSpeed = 16,		// attack speed
        HeroAtt_Agi = 18,			// dodge
        HeroAtt_PhAttack = 19,		// hit
        HeroAtt_StCtRate = 20,		// crit
        HeroAtt_StRpRate = 21,		// crit value
        HeroAtt_CToughness = 22,	// crit rate down
        HeroAtt_ToughDefence = 23,	// crit value down
        HeroAtt_PhContrl = 24,		// thump
        HeroAtt_PhRpRate = 25,		// thump value
        HeroAtt_PhCtRate = 26,		// mortal rate
        HeroAtt_ToughRecover = 27,	// ignore physical defence rate
        HeroAtt_TaclRecover = 28,	// ignore physical defence value
        HeroAtt_LifeRecover = 29,	// parry
        HeroAtt_MoveSpeed = 30,		// parry rate
        HeroAtt_MoveSpeedExt = 31,	// parry value
        HeroAtt_TaclSpeedExt = 32,	// parry down
        HeroAtt_LifeSucked = 37,	// blood suck
        HeroAtt_TaclSucked = 38,	// damage rebound
    }
}
