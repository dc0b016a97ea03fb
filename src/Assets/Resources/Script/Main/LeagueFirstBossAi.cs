/*
 * Placeholder units that each turn into one of the player's league heroes, slot 0, 1 or 2 for the
 * three classes. When the slot holds a hero, a unit for it is generated at the placeholder's
 * position in the same container. The callback then gives that unit impact 180201 on itself,
 * registers it with the game level as an attacking hero, and destroys the placeholder. An empty
 * slot destroys the placeholder at once.
 */
using UnityEngine;

public class LeagueFirstBossAi : AIObject
{
    public override void onCreate()
    {
        HeroInfo heroInfo = GameData.League.Unit.getSelfHero(0);
        if (heroInfo != null)
        {
            GameObject huazhi = null;
            GeneratorAI(mContainer, heroInfo, getPosition(), delegate(GameObject obj)
            {
                huazhi = obj;
                ImpactObject.NewImpact(huazhi.GetComponent<AIObject>(), huazhi.GetComponent<AIObject>(), 180201, 1);
                MainProcedure.GetGameLevel().AtkHeroCreate(huazhi.GetComponent<AIObject>());
                // The placeholder is destroyed only inside the callback, so it lives until the new
                // unit exists.
                GameObject.Destroy(gameObject); 
            });
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

}

/// <summary>
/// Same as the first, but for hero slot 1.
/// </summary>
public class LeagueSecondBossAi : AIObject
{
    public override void onCreate()
    {
        HeroInfo heroInfo = GameData.League.Unit.getSelfHero(1);
        if (heroInfo != null)
        {
            GameObject huazhi = null;
            GeneratorAI(mContainer, heroInfo, getPosition(), delegate(GameObject obj)
            {
                huazhi = obj;
                ImpactObject.NewImpact(huazhi.GetComponent<AIObject>(), huazhi.GetComponent<AIObject>(), 180201, 1);
                MainProcedure.GetGameLevel().AtkHeroCreate(huazhi.GetComponent<AIObject>());
                GameObject.Destroy(gameObject);
            });
        }
        else
        {
            GameObject.Destroy(gameObject); 
        }
    }

}

/// <summary>
/// Same again for hero slot 2.
/// </summary>
public class LeagueThirdBossAi : AIObject
{
    public override void onCreate()
    {
        HeroInfo heroInfo = GameData.League.Unit.getSelfHero(2);
        if (heroInfo != null)
        {
            GameObject huazhi = null;
            GeneratorAI(mContainer, heroInfo, getPosition(), delegate(GameObject obj)
            {
                huazhi = obj;
                ImpactObject.NewImpact(huazhi.GetComponent<AIObject>(), huazhi.GetComponent<AIObject>(), 180201, 1);
                MainProcedure.GetGameLevel().AtkHeroCreate(huazhi.GetComponent<AIObject>());
                GameObject.Destroy(gameObject); 
            });
        }
        else
        {
            GameObject.Destroy(gameObject); 
        }
    }

}
