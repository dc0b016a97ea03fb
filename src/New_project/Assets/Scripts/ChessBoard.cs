/*
 * Buckets Movement objects into a grid of cells over the XZ plane so that collision checks only
 * compare against objects in one cell. The constructor creates every cell up front, and insert
 * files an object by its current position. upDate should be called repeatedly: it drops destroyed
 * objects and re-files any that have crossed into another cell. canMove rejects a target point
 * within 0.5 units of another object filed in the cell containing that point.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChessBoard 
{
    /// <summary>
    /// One grid cell, holding its own column and row and the objects currently filed in it.
    /// </summary>
    private class _Node
    {
        public int h;
        public int v;

        public ChessBoard board;

        public List<Movement> list = new List<Movement>();

        public _Node(ChessBoard b,int h, int v)
        {
            this.board = b;
            this.h = h;
            this.v = v;
        }

        public void upDate()
        {
            // Walks backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Movement m = list[i];
                if (m == null || m.gameObject == null)
                {
                    list.RemoveAt(i);
                    continue;
                }

                int h2 = board.calH(m.transform.position);
                int v2 = board.calV(m.transform.position);

                // An object that left this cell is removed here and re-filed by the board into the
                // cell matching its new position.
                if (h2 != h || v2 != v)
                {
                    list.RemoveAt(i);
                    board.insert(m);
                }
            }
        }

        public void insert(Movement m)
        {
            list.Add(m);
        }

        public bool canMove(Movement move,Vector3 next)
        {
            foreach (Movement m in list)
            {
                if (m == move)
                {
                    continue;
                }

                // The mover itself was skipped above, so only other occupants closer than 0.5
                // units block the move.
                if (Vector3.Distance(m.transform.position, next) < 0.5f)
                {
                    return false;
                }
            }

            return true;
        }
    }
    private _Node[,] _data;
    private Vector2 _start;
    private Vector2 _area;
    private int _horizontal;
    private int _vertical;

    public ChessBoard(Vector2 start, Vector2 area,int horizontal,int vertical)
    {
        _start = start;
        _area = area;
        _horizontal = horizontal;
        _vertical = vertical;

        _data = new _Node[_horizontal, _vertical];

        for (int i = 0; i < _horizontal; i++)
        {
            for (int j = 0; j < _vertical; j++)
            {
                _data[i, j] = new _Node(this, i, j);
            }
        }
    }

    public void upDate()
    {
        for (int i = 0; i < _horizontal; i++)
        {
            for (int j = 0; j < _vertical; j++)
            {
                _data[i, j].upDate();
            }
        }
    }

    /// <summary>
    /// The point must lie inside the board area, or the computed index falls outside the cell
    /// array.
    /// </summary>
    public bool canMove(Movement mo,Vector3 next)
    {
        int h = calH(next);
        int v = calV(next);
        return _data[h, v].canMove(mo, next);
    }

    public void insert(Movement move)
    {
        int h = calH(move.getTransformPos());
        int v = calV(move.getTransformPos());
        _data[h, v].insert(move);
    }

    /// <summary>
    /// 计算横坐标的标号
    /// </summary>
    private int calH(Vector3 pos)
    {
        // Cell width is area.x divided by the column count. With start.x 0, area.x 10 and 5
        // columns, x = 7.3 gives 7.3 / 2 = 3.65, truncated to column 3.
        return (int)((pos.x - _start.x) / (_area.x / _horizontal));
    }

    /// <summary>
    /// 计算纵坐标的标号
    /// </summary>
    private int calV(Vector3 pos)
    {
        // Uses world z against the second component of start and area, since the grid lies on the
        // XZ plane.
        return (int)((pos.z - _start.y) / (_area.y / _vertical));
    }
}
