/*
 * Decodes siege screen data from a NetEvent. Each Unpack reads its fields in a fixed order with
 * fixed bit widths, which must match the sender.
 */
using UnityEngine;

//雄主城诛王界面数据
public class SiegeViewInfo{
    public bool lost;
    public int hp;
    public int power;
    public int population;
    //-----------------------------------------
    public void Unpack(NetEvent evt)
    {
        lost = evt.getInt(1) == 1;
        hp = evt.getInt(32);
        power = evt.getInt(32);
        population = evt.getInt(32);
    }
}

//雄主城防守信息
public class SiegeDefInfo{
    public int scene; //当前场景
    public bool lost; //城门是否被摧毁
    public int hp;//生命值
    public int[] armNum = new int[8];
    public int[] armNumMax = new int[8];

    public void Unpack(NetEvent evt)
    {
        // 2 bits, so scene is 0 to 3.
        scene = evt.getInt(2);
        lost = evt.getBoolean();
        hp = evt.getInt(32);
        // Current and max counts arrive interleaved, one pair per slot, for all eight slots.
        for (int i = 0; i < armNum.Length; ++i)
        {
            armNum[i] = evt.getInt(32);
            armNumMax[i] = evt.getInt(32);
        }
    }
}

//帮派攻击排行
public class SiegeRankInfo{
    public int lid; //玩家储存Key
    public string name;
    public int armDmg;
    public int hpDmg;
    public int point;

    public void Unpack(NetEvent evt){
        lid = evt.getInt(32);
        name = evt.getString();
        // A 32-bit value is read and dropped here to keep the following fields aligned.
        evt.getInt(32);
        armDmg = evt.getInt(32);
        hpDmg = evt.getInt(32);
        point = evt.getInt(32);
    }
}
