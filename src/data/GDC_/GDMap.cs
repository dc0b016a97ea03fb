/*
 * Holds six team positions and fifteen building access flags, and the properties hand out the
 * arrays themselves, so callers can change their elements.
 */
using UnityEngine;

public class GDMap : MonoBehaviour
{
    private Vector2[] _HeroPosition = new Vector2[6];     // 玩家队伍位置
    private bool[] _BuilingAlive = new bool[15];          // 战役建筑是否可以访问
    
    public GDMap()
    {
    }

    public Vector2[] heroPosition
    {
        get { return _HeroPosition; }
    }

    public bool[] buildingAlive
    {
        get { return _BuilingAlive; }
    }
}
