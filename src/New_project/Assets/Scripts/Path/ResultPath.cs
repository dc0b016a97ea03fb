/*
 * A list of 2D points used as a path: insert appends points, they are read by index, and pop
 * consumes them from the front.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultPath
{
    private List<Vector2> path = new List<Vector2>();

    public ResultPath()
    {
        this.clear();
    }

    public void clear()
    {
        path.Clear();
    }

    public Vector2 this[int index]
    {
        get { return get(index); }
    }

    public int size()
    {
        return path.Count;
    }

    public void insert(Vector2 node)
    {
        path.Add(node);
    }

    public Vector2 get(int index)
    {
        // Out-of-range indices, including any index on an empty path, return Vector2.zero instead
        // of throwing.
        if(index < 0 || index >=path.Count)
        {
            return Vector2.zero;
        }

        return path[index];
    }

    public void pop()
    {
        if(path.Count > 0)
        {
            path.RemoveAt(0);
        }
    }
}
