/*
 * Grid cell for A* pathfinding. It holds grid coordinates, a world position, a movement cost and
 * the character resting on it, if any. The cost starts at 99999 and changes through plus, sub and
 * set, and getState turns it into a 0/1 state. getArounds asks the owning Map for the four
 * orthogonal neighbours, and calculateStep measures the grid distance between two cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapCell : AStarUnit {

    //坐标
    private int x;
    private int y;

    //权重
    private int cost;

    //Map 引用 
    private Map map;
	
	private Vector2 pos;
	
    private Charactor staticCharactor; //是否静止在该地图上

    //构建方法
    public MapCell(Map map, int x, int y, Vector2 pos)
    {
        this.map = map;
        this.x = x;
        this.y = y;
		this.pos = pos;
        this.staticCharactor = null;
        set(99999);
    }
	
	public override int getState (){
		// A cost of 10 or more gives state 1. Because sub clamps at 10, a cell only reaches state
		// 0 through set or plus with a negative amount.
		return cost >= 10 ? 1 : 0;
	}

	public override int getCost(){
		return cost;
	}
	
	public Vector2 getPos(){
		return pos;
	}
    public void plus(int b) 
    {
        this.cost += b;
    }

    public void sub(int b) 
    {
        this.cost -= b;
        // The cost never falls below 10 here. For example, cost 15 minus 8 gives 7, which is
        // raised to 10.
        if (this.cost < 10) 
        {
            this.cost = 10;
        }
    }
    public void set(int cost) 
    {
        this.cost = cost;
    }

    public void setStaticCharactor(Charactor c)
    {
        this.staticCharactor = c;
    }

    public Charactor getStaticCharactor()
    {
        return this.staticCharactor;
    }
    /// <summary>
    /// 获取周边路线
    /// </summary>
    /// <returns></returns>
    public List<AStarUnit> getArounds()
    {
        List<AStarUnit> l = new List<AStarUnit>();
        MapCell c = null;
        int u, d, left, right;
        u = this.y - 1;
        d = this.y + 1;
        left = this.x - 1;
        right = this.x + 1;
        // The arrays pair up as (x,y-1), (x,y+1), (x-1,y), (x+1,y). Any position for which
        // map.getCell returns null is skipped, so edge cells get fewer neighbours.
        int[] start_x = new int[4] { x, x, left, right };
        int[] start_y = new int[4] { u, d, y, y };
        for (int i = 0; i < 4; i++)
        {
            c = this.map.getCell(start_x[i], start_y[i]);
            if (c != null)
                l.Add(c);
        }
        return l;
    }
    /// <summary>
    /// 计算两个单元格之间的步数
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public static int calculateStep(MapCell from, MapCell to)
    {
        int step;
        // This is the Manhattan distance, with no diagonal moves. For example, (2,3) to (5,1)
        // gives 3 + 2 = 5.
        step = System.Math.Abs(from.x - to.x) + System.Math.Abs(from.y - to.y);
        return step;
    }
}
