/*
 * Builds a fixed MaxHorizontal-by-MaxVertical grid of cells, fills it from a container through the
 * CellConfig and CityConfig index tables, and runs grid pathfinding over it as an AStarSearch
 * subclass. fitCell maps a world position to a cell, and the path queries start from it, so
 * setContainer must run first: until clearCells runs, Cells holds only nulls. getArounds and
 * calculateH give the inherited search its neighbours and estimates. findPath either returns the
 * raw cell list or passes it to smoothPath, which cuts corners and resamples the route into
 * points. CanAcrossCorner and FindMode are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionData : AStarSearch {
	
	public static bool CanAcrossCorner = false;
	/// <summary>
	/// Set to 0 or 1 by the matching findPath overload just before searching; being static, the
	/// last call wins across instances.
	/// </summary>
	public static int FindMode = 0;
	
	public static int MaxHorizontal = 9;
	public static int MaxVertical = 11;
	public static float CellWidth =5;
	
	public MatrixObject _MainBulid;
	public TacticInfo _TacticInfo;
	
	public Map map;
	
	// 城市坐标
	public int[] CityConfig = new int[]{4,0};
	// 格子布局
	public int[,] CellConfig = new int[76, 2];
	
	// 格子
	private MissionCell[,] Cells = new MissionCell[MaxHorizontal, MaxVertical];
	
	private List<Vector2> resultPath = new List<Vector2>();
	
	/// <summary>
	/// Replaces every cell with a new MissionCell holding its grid indices, so nothing set by an
	/// earlier container survives.
	/// </summary>
	private void clearCells()
	{
		for(int i=0; i<MaxHorizontal; i++)
		{
			for(int j=0; j<MaxVertical; j++)
			{
				Cells[i, j] = new MissionCell();
				Cells[i, j].xIndex = i;
				Cells[i, j].yIndex = j;
			}
		}
	}
	
	public void setMapCell(int[,] i)
	{
		CellConfig = i;
	}
	
	public void setCityCell(int[] i)
	{
		CityConfig = i;
	}
	
	private MatrixContainer Container = null;
	/// <summary>
	/// Cell row i of CellConfig receives matrix object i for each i below getMatrixSize, so
	/// CellConfig needs at least that many rows with in-range indices or the array access throws.
	/// The city is set last, on the CityConfig cell.
	/// </summary>
	public void  setContainer(MatrixContainer Container)
	{
		clearCells();
		
		this.Container 	= Container;
		_TacticInfo 	= Container.tacticInfo;
		
		for( int i=0; i<Container.getMatrixSize(); i++)
		{
			Cells[CellConfig[i, 0], CellConfig[i, 1]].set(Container.getMatrixObject(i));
		}
		Cells[CityConfig[0], CityConfig[1]].set(Container.getMatrixCity());
		this._MainBulid = Container.getMatrixCity();
	}
	
	
	/// <summary>
	/// Null when there is no city or it has no AI; otherwise its first AI.
	/// </summary>
	public AIObject getMainCity()
	{
		if(_MainBulid == null)
		{
			return null;
		}
		
		if(_MainBulid.getAICount() <= 0)
		{
			return null;
		}
		return _MainBulid.getAI (0);
	}
	
	/// <summary>
	/// Linear scan of all cells; a cell matches when pos lies in the half-open square from (left,
	/// top) to CellWidth beyond each, and the first match wins.
	/// </summary>
	public MissionCell fitCell(Vector2 pos)
	{
		for(int i=0; i<MaxHorizontal; i++)
		{
			for(int j=0; j<MaxVertical; j++)
			{
				MissionCell c = Cells[i, j];	
				
				float xDisatnce  	= pos.x - c.left;
				float yDisatnce 	= pos.y - c.top;
				
				if(xDisatnce >= 0 && xDisatnce < CellWidth&& yDisatnce >=0 && yDisatnce < CellWidth)
				{
					return c;
				}
			}
		}
		return null;
	}
	
	public bool isCopy()
	{
		if(Container == null)
		{
			return false;
		}
		return Container.matrixType == MT_TYPE.MT_COPY? true: false;
	}
	
	public override List<AStarUnit> getArounds (AStarUnit unit)
	{
		List<AStarUnit> around = new List<AStarUnit>();
		MissionCell c = (MissionCell)unit;
		// Visits the 3x3 block around the cell, dropping off-grid entries and the cell itself,
		// giving up to 8 neighbours.
		if(CanAcrossCorner)
		{
			int _xIndex = c.xIndex -1;
			int _yIndex = c.yIndex -1;
			int _x, _y;
			for( int i=0; i < 3; i++)
			{
				for(int j=0; j<3; j++)
				{
					_x = _xIndex + i;
					_y = _yIndex + j;
					if(_x < 0 || _x >= MaxHorizontal || _y < 0 || _y >= MaxVertical)
					{
						continue;
					}
					MissionCell neighbor = Cells[_x, _y];
					if(neighbor == c)
					{
						continue;
					}
					around.Add(neighbor);
				}
			}
		}
		else
		{
			// Only the four orthogonal neighbours, dropping any that fall off the grid.
			int[] x = new int[4];
			int[] y = new int[4];
			// 上
			x[0] = c.xIndex;
			y[0] = c.yIndex - 1;
			// 下
			x[1] = c.xIndex;
			y[1] = c.yIndex + 1;
			// 左
			x[2] = c.xIndex - 1;
			y[2] = c.yIndex;
			// 右
			x[3] = c.xIndex + 1;
			y[3] = c.yIndex;
			for(int i=0; i<4; i++)
			{
				if(x[i] < 0 || x[i] >= MaxHorizontal || y[i] < 0 || y[i] >= MaxVertical)
				{
					continue;
				}
				MissionCell neighbor = Cells[x[i], y[i]];
				if(neighbor == c)
				{
					continue;
				}
				around.Add(neighbor);
			}
		}
		return around;
	}
	
	/// <summary>
	/// Counts min(dx, dy) moves at cost 14 and the remaining |dx - dy| at cost 10; from (0,0) to
	/// (3,5) this gives 2*10 + 3*14 = 62.
	/// </summary>
	public override int calculateH (AStarUnit from, AStarUnit to)
	{
		MissionCell f = (MissionCell)from;
		MissionCell t = (MissionCell)to;
		int x = System.Math.Abs(t.xIndex - f.xIndex);
		int y = System.Math.Abs(t.yIndex - f.yIndex);
		int value = System.Math.Abs(x - y) *10;
		int distance = x>y?y*14:x*14;
		return value + distance;
	}
	
	
	/// <summary>
	/// If either end is off the grid, the result is false with a path holding only `to`. The same
	/// cell gives true with only `to`. An empty search gives false with an empty path.
	/// </summary>
	public bool findPath(out ResultPath path, Vector2 from, Vector2 to)
	{
		FindMode = 0;
		MissionCell _from 	= fitCell(from);
		MissionCell _to 	= fitCell(to);
	
		if(_from == null || _to == null)
		{
			path = new ResultPath();
			path.insert(to);
			return false;
		}
		
		if(_from == _to)
		{
			path = new ResultPath();
			path.insert(to);
			return true;
		}
		
		List<AStarUnit> ret = search(_from, _to);
		if(ret.Count == 0)
		{
			path = new ResultPath();
			return false;
		}
		
		path = smoothPath(ret, _from, _to, from, to);
		return true;
	}
	
	/// <summary>
	/// Returns the raw cell list. Unlike the other overload, start and end in the same cell count
	/// as failure.
	/// </summary>
	public bool findPath(out List<AStarUnit> path, Vector2 from, Vector2 to)
	{
		FindMode = 1;
		MissionCell _from 	= fitCell(from);
		MissionCell _to 	= fitCell(to);
	
		path = new List<AStarUnit>();
		if(_from == null || _to == null)
		{
			return false;
		}
		
		if(_from == _to)
		{
			return false;
		}
		
		List<AStarUnit> ret = search(_from, _to);
		if(ret.Count == 0)
		{
			return false;
		}
		
		path = ret;
		return true;
	}
	
	
	
	/// <summary>
	/// Off the grid this gives Vector2.zero, and state 1 or row 0 gives pos back. Otherwise it
	/// tries the object in row y-1, then one column over in row y: columns above MaxHorizontal/2
	/// (4) try x-1, others x+1. A found object's transform x and z are returned as a 2D point.
	/// </summary>
	public Vector2 findForward(Vector2 pos)
	{
		MissionCell cell = fitCell(pos);
		if(cell == null) return Vector2.zero; 
		if(cell.getState() == 1) return pos;
		int x = cell.xIndex;
		int y = cell.yIndex;
		if(y == 0) return pos;
		y--;
		MissionCell forward = Cells[x, y];
		if(forward.mat != null)
			return new Vector2(forward.mat.transform.position.x, forward.mat.transform.position.z);
		y++;
		if(x > MaxHorizontal/2)
		{
			x--;
			forward = Cells[x, y];
			if(forward.mat != null)
				return new Vector2(forward.mat.transform.position.x, forward.mat.transform.position.z);
		}
		else
		{
			x++;
			forward = Cells[x, y];
			if(forward.mat != null)
				return new Vector2(forward.mat.transform.position.x, forward.mat.transform.position.z);
		}
		return pos;
	}
	
	
	/// <summary>
	/// Keeps a funnel from the point `current`: leftMin and rightMin are the tightest edge points
	/// seen so far. When a new edge falls wholly to one side, a corner is recorded and becomes the
	/// new `current`.
	/// </summary>
	public ResultPath smoothPath(List<AStarUnit> res, MissionCell cFrom, MissionCell cTo, Vector2 from, Vector2 to)
	{
		ResultPath path = new ResultPath();
		
		MissionCell prev = cFrom;
		Vector2 current = from;
		
		Vector2 leftMin = Vector2.zero;
		Vector2 rightMin = Vector2.zero;
		bool isreset = true;
		MissionCell left_offset = null;
		MissionCell right_offset = null;
		
		List<Vector2> revisedPoints = new List<Vector2>();
		for(int i=0; i<res.Count; i++)
		{
			MissionCell cur = (MissionCell)res[i];
			MatrixObject obj = cur.mat;
			// The search result may include the start cell; prev already stands for it.
			if(cur == cFrom) continue;
			
			Vector2 left = Vector2.zero;
			Vector2 right = Vector2.zero;
			
			// left and right are the two corners of prev built from left/top and CellWidth, picked
			// and ordered by the direction of the step.
			if(cur.yIndex < prev.yIndex)
			{
				left = new Vector2(prev.left, prev.top);
				right = new Vector2(prev.left, prev.top + CellWidth);
			}
			else if(cur.yIndex > prev.yIndex)
			{
				left = new Vector2(prev.left + CellWidth, prev.top + CellWidth);
				right = new Vector2(prev.left + CellWidth, prev.top);
			}
			else if(cur.xIndex < prev.xIndex)
			{
				left = new Vector2(prev.left + CellWidth, prev.top);
				right = new Vector2(prev.left, prev.top);
			}
			else if(cur.xIndex > prev.xIndex)
			{
				left = new Vector2(prev.left, prev.top + CellWidth);
				right = new Vector2(prev.left + CellWidth, prev.top + CellWidth);
			}
			
			// The first step, and the first one after each corner, seeds the funnel with this
			// edge.
			if(isreset)
			{
				leftMin 	= left;
				rightMin 	= right;
				isreset 	= false;
			}

			if(cur == cTo)
			{
				Vector2 _tolp = to - current;
				Vector2 left_prev = leftMin - current;
				Vector2 right_prev = rightMin - current;
	
				int left_state = calVectorState(_tolp, left_prev);
				int right_state = calVectorState(_tolp, right_prev);
				
				// A last corner is added only if both signs agree: -1 uses rightMin and any other
				// value leftMin. With 0 on both, revise returns leftMin unchanged.
				if(left_state == right_state)
				{
					if(left_state == -1)
					{
						current = revise(left_state, rightMin, current);
					}
					else
					{
						current = revise(left_state, leftMin, current);
					}
					revisedPoints.Add(current);
				}
				revisedPoints.Add(to);
				break;
			}
			
			Vector2 at_l = left - current;
			Vector2 at_r = right - current;
			
			Vector2 al_l = leftMin - current;
			Vector2 ar_r = rightMin - current;
			
			int l_state = calVectorState(at_l, al_l);
			int r_state = calVectorState(at_r, ar_r);
			
			// A side moves inward when its sign is 0. The left -1, right 1 case narrows both sides
			// at once.
			if(l_state == 0 || (l_state == -1 && r_state == 1))
			{
				leftMin 	= left;
				left_offset = cur;
			}
			if(r_state == 0 || (l_state == -1 && r_state == 1))
			{
				rightMin 	= right;
				right_offset = cur;
			}
			
			// Both sides have flipped the same way: sign 1 bends around leftMin, sign -1 around
			// rightMin, and the funnel restarts from that point.
			if(l_state == r_state && l_state != 0)
			{
				if(l_state == 1)
				{
					current = revise(l_state, leftMin, current);
				}
				else
				{
					current = revise(l_state, rightMin, current);
				}
				revisedPoints.Add(current);
				
				isreset = true;
				leftMin = Vector2.zero;
				rightMin = Vector2.zero;
			}
			
			prev = cur;
		}
		
		current = from;
		for(int i=0; i<revisedPoints.Count; i++)
		{
			// MoveTowards returns the target exactly once it is within 5 units, so this loop ends
			// and inserts points at most 5 apart.
			while(current != revisedPoints[i])
			{
				current = Vector2.MoveTowards(current, revisedPoints[i], 5);
				path.insert(current);
			}
		}	
		
		return path;
	}
	
	
	
	
	/// <summary>
	/// Returns the sign of a.y*b.x - a.x*b.y; for a=(1,0), b=(0,1) that is -1.
	/// </summary>
	private int calVectorState(Vector2 a, Vector2 b)
	{
		float result = a.y * b.x - a.x* b.y;
		if(result > 0)
		{
			return 1;
		}
		else if(result < 0)
		{
			return -1;
		}
		return 0;
	}
	
	
	/// <summary>
	/// Lifts dir into the XZ plane and crosses it with down (state 1) or up (state -1) to get a
	/// sideways unit vector, then pushes target 0.5 along it. For dir (1,0) and state 1 the cross
	/// is (0,0,-1), giving target + (0,-0.5). State 0 returns target itself.
	/// </summary>
	private Vector2 revise(int state, Vector2 target, Vector2 current)
	{
		Vector2 dir = (target - current).normalized;
		
		Vector3 dir3 = new Vector3(dir.x, 0, dir.y);
		Vector3 norm;
		if(state == 1)
		{
			norm = Vector3.Cross(dir3, Vector3.down).normalized;
		}
		else if(state == -1)
		{
			norm = Vector3.Cross(dir3, Vector3.up).normalized;
		}
		else
		{
			norm = Vector3.zero;
		}
		
		return target + new Vector2(norm.x, norm.z) * 0.5f;
	}
	
	public void plus(float xOri, float yOri, float xWide, float yWide, int cost)
	{
		
	}
	
	public void sub(float xOri, float yOri, float xWide, float yWide, int cost)
	{
		
	}
}
