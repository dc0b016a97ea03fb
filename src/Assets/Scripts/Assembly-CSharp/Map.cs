/*
 * Builds a grid of MapCell objects over the container's area and acts as the graph for the
 * inherited A* search. The constructor lays out cell centers and stamps each matrix object's
 * footprint with Min_MapCost. The float overloads of set, plus, sub, setCharacter and
 * cleanCharacter change the cells that calMapCellList finds under a rectangle, using fitCell to
 * turn world coordinates into cells. findPath turns both endpoints into cells, runs search, and
 * returns the route as cell positions plus the first static charactor found along it.
 */
using UnityEngine;
using System.Collections.Generic;

public class  Map : AStarSearch
{
	public	const	bool	CanAcrossCorner							= false;
	/// <summary>
	/// Also the per-step cost that calculateH multiplies the step count by.
	/// </summary>
	public const	int		Min_MapCost									= 10;
	public const	int		Max_MapCost									= 99999;
	public const	float	BorderWide									= 0.1f;
	private				MatrixContainer container;
	/// <summary>
	/// Indexed [x, y] with x below Piece_X and y below Piece_Y; getCell checks these bounds before
	/// each read.
	/// </summary>
	private				MapCell[,] data;
	public				TacticInfo	_TacticInfo;

	public		Map( MatrixContainer container )
	{
		this.container = container;
		this._TacticInfo	  = container.tacticInfo;
		data = new MapCell[container.Piece_X,container.Piece_Y];
		float	wide_xs	  = container.Wide_X / container.Piece_X;
		float	wide_ys	  = container.Wide_Y / container.Piece_Y;
		Vector2	center   = new Vector2(0,0);
		for( int 	nIndex0 = 0;nIndex0<container.Piece_X;nIndex0++ )
		{	
			for( int 	nIndex1	= 0; nIndex1<container.Piece_Y; nIndex1++ )
			{
				// Centers sit half a cell in from the lower edge: with a cell width of 10, column
				// 2 gets x = 5 + 20 = 25.
				center.x	  = (wide_xs/2.0f) + wide_xs*nIndex0;
				center.y	  = (wide_ys/2.0f) + wide_ys*nIndex1;
				data[nIndex0,nIndex1]	= new MapCell( this, nIndex0, nIndex1, center );
			}
		}
		for( int 	nIndex0 = 0;nIndex0<container.getMatrixSize();nIndex0++ )
		{
			float xPos = container.getMatrixObject(nIndex0).transform.position.x;
			// The object's world z is used as the map's y coordinate, so the grid lies on the
			// horizontal plane.
			float yPos = container.getMatrixObject(nIndex0).transform.position.z;
			set( xPos, yPos, container.matWide_X, container.matWide_Y, Min_MapCost );
		}
	}
	//-----------------------------------------------------------------
	public		AIObject	getMainCity()
	{
		MatrixObject mObj = container.getMatrixCity();
		if( mObj == null )
			return null;
		// A city object with no AI returns null, the same as a missing city.
		if( mObj.getAICount() <= 0 )
			return null;
		return mObj.getAI(0);
	}
	public		bool		isCopy()
	{
		if( container == null )
			return false;
		return (container.matrixType == MT_TYPE.MT_COPY);
	}

	//-----------------------------------------------------------------
	public override List<AStarUnit> getArounds(AStarUnit unit)
	{
		MapCell cell = (MapCell)unit;
		return cell.getArounds();
	}
	//-----------------------------------------------------------------
	public override int calculateH(AStarUnit from, AStarUnit to)
	{
		MapCell sCell		= (MapCell)from;
		MapCell dCell		= (MapCell)to;
		// Heuristic is the step count from MapCell.calculateStep times the lowest cell cost, so 4
		// steps give 40.
		return MapCell.calculateStep(sCell,dCell)*Min_MapCost;
	}
	//-----------------------------------------------------------------
	private void plus( int h,int v,int b )
	{
		data[h,v].plus(b);
	}
	//-----------------------------------------------------------------
	private void sub( int h,int v,int b )
	{
		data[h,v].sub(b);
	}
	//-----------------------------------------------------------------
	public	MapCell	getCell( int x, int y )
	{
		if( container == null )
			return null;
		if( x<0 || x>=container.Piece_X )
			return null;
		if( y<0 || y>=container.Piece_Y )
			return null;
		return data[ x, y];
	}
	//-----------------------------------------------------------------
	public	MapCell	fitCell( float xPos, float yPos )
	{
		if( container == null )
			return null;
		float tx = xPos - container.minX;
		float ty = yPos - container.minY;
		// The offsets from the container's minimum corner are divided by the matrix cell width and
		// cast to int. For example, minX 0, matWide_X 2 and xPos 5.3 give column 2. An index past
		// the far edge is rejected by getCell, which returns null.
		int x = (int)( tx / container.matWide_X );
		int y = (int)( ty / container.matWide_Y );
		return getCell( x, y );
	}
	//-----------------------------------------------------------------
	public	MapCell	fitCell( Vector2 pos )
	{
		return fitCell( pos.x, pos.y );
	}
	//-----------------------------------------------------------------
	private List<MapCell> calMapCellList( float xOri, float yOri, float xWide, float yWide)
	{
		List<MapCell>	mcl = new List<MapCell>();
		if( container == null )
			return mcl;
		// The rectangle is inset by BorderWide on each side before sampling.
		float	xMin	= xOri - (xWide/2) + BorderWide;
		float	yMin	= yOri - (yWide/2) + BorderWide;
		float	xMax	= xOri + (xWide/2) - BorderWide;
		float	yMax	= yOri + (yWide/2) - BorderWide;
		MapCell mc		= null;
		// Samples step by the full width: with xOri 5 and xWide 2 the range is 4.1 to 5.9, and
		// only x = 4.1 is sampled. Samples that fall outside the grid are dropped.
		for( float x=xMin; x<xMax; x=x+xWide)
		{
			for( float y=yMin; y<yMax; y=y+yWide)
			{
				mc = fitCell(x,y);
				if( mc != null )
				{
					mcl.Add( mc );
				}
			}
		}
		return mcl;
	}

	//-----------------------------------------------------------------
	private void		set( float xOri, float yOri, float xWide, float yWide, int cost )
	{
		// Overwrites the cost of each covered cell; the constructor uses this to give every matrix
		// object footprint Min_MapCost.
		List<MapCell>	mcl = calMapCellList(xOri, yOri, xWide, yWide);
		foreach( MapCell mcell in mcl )
		{
			mcell.set( cost );
		}
	}
	//-----------------------------------------------------------------
	public	void		setCharacter( float xOri, float yOri, float xWide, float yWide, Charactor ch )
	{
		// Stores ch as the static charactor of each covered cell; cleanCharacter passes null for
		// the same rectangle.
		List<MapCell>	mcl = calMapCellList(xOri, yOri, xWide, yWide);
		foreach( MapCell mcell in mcl )
		{
			mcell.setStaticCharactor(ch);
		}
	}
	public	void		cleanCharacter( float xOri, float yOri, float xWide, float yWide )
	{
		List<MapCell>	mcl = calMapCellList(xOri, yOri, xWide, yWide);
		foreach( MapCell mcell in mcl )
		{
			mcell.setStaticCharactor(null);
		}
	}

	//-----------------------------------------------------------------
	public		void		plus( float xOri, float yOri, float xWide, float yWide, int cost )
	{
		// Applies MapCell.plus to the covered cells; sub with the same rectangle reaches the same
		// cells.
		List<MapCell>	mcl = calMapCellList(xOri, yOri, xWide, yWide);
		foreach( MapCell mcell in mcl )
		{
			mcell.plus( cost );
		}
	}
	//-----------------------------------------------------------------
	public		void		sub( float xOri, float yOri, float xWide, float yWide, int cost )
	{
		List<MapCell>	mcl = calMapCellList(xOri, yOri, xWide, yWide);
		foreach( MapCell mcell in mcl )
		{
			mcell.sub( cost );
		}
	}
	//-----------------------------------------------------------------
	public	Charactor	findPath( out ResultPath path, Vector2 from, Vector2 to )
	{
		Charactor	ret = null;
		// path is always assigned, so callers get an empty path whenever null is returned early.
		path	= new ResultPath();
		path.clear();
		MapCell sMap = fitCell(from);
		MapCell dMap = fitCell(to);
		if( sMap == null || dMap == null )
			return null;
		// When start and goal are in one cell, no search runs and path holds only the exact target
		// point.
		if( sMap == dMap )
		{
			path.insert( to );
			return null;
		}
		List<AStarUnit> ret_al = search( sMap, dMap );
		// An empty search result means no route, so path stays empty and null is returned.
		if( ret_al.Count == 0 )
			return null;
		for( int 	nIndex0 = 0;nIndex0<ret_al.Count;nIndex0++)
		{
			MapCell	mc = (MapCell)ret_al[nIndex0];

			path.insert( mc.getPos() );
			// Only the first static charactor met, in the order search returns the cells, is kept
			// and returned.
			if( ret == null )
			{
				ret = mc.getStaticCharactor();
			}
		}
		smoothPath(ref path );
		return ret;
	}
	//-----------------------------------------------------------------
	public void		smoothPath( ref ResultPath path )
	{
	}
}
