/*
 * A* path search over units that the caller defines. A subclass supplies neighbours through
 * getArounds and a heuristic through calculateH, and each AStarUnit reports a passability state
 * and an entry cost. search keeps open and closed lists of Node wrappers, each with g (cost so
 * far), f (g plus the heuristic) and a parent link, and always expands the open node with the
 * lowest f. Units are matched by reference.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AStarUnit
{
    public abstract int getState();
    public abstract int getCost();
}

public abstract class AStarSearch
{
    public class Node
    {
        public int g;
        public int f;
        public AStarUnit unit;
        public Node parent;

        public Node(AStarUnit u)
        {
            g = 0;
            f = 0;
            unit = u;
            parent = null;
        }

        public bool Equal(Node node)
        {
            if(unit == node.unit)
            {
                return true;
            }

            return false;
        }

        public bool Equal(AStarUnit u)
        {
            if (unit == u)
            {
                return true;
            }

            return false;
        }
    }
    

    /// <summary>
    /// Unsorted list: findNode and popBest scan every element, so each takes time linear in the
    /// list size.
    /// </summary>
    public class Queue
    {
        private List<Node> queue = new List<Node>();

        public Queue()
        {
            queue.Clear();
        }

        public void add(Node n)
        {
            queue.Add(n);
        }

        public Node findNode(AStarUnit unit)
        {
            for(int i = 0; i < queue.Count; i++)
            {
                Node node = (Node)queue[i];
                if (node.Equal(unit))
                {
                    return node;
                }
            }

            return null;
        }

        public Node popBest()
        {
            if(isEmpty())
            {
                return null;
            }

            Node best = (Node)queue[0];
            
            for(int i = 1; i < queue.Count; i++)
            {
                Node node = (Node)queue[i];
                // The strict less-than keeps the earliest-added node when two nodes tie on f.
                if (node.f < best.f)
                {
                    best = node;
                }
            }

            queue.Remove(best);

            return best;
        }

        public bool isEmpty()
        {
            if(queue.Count == 0)
            {
                return true;
            }
            
            return false;
        }

        public int Count()
        {
            return queue.Count;
        }
    }

    public abstract List<AStarUnit> getArounds(AStarUnit unit);

    public abstract int calculateH(AStarUnit from, AStarUnit to);

    public List<AStarUnit> search(AStarUnit from, AStarUnit to)
    {
        List<AStarUnit> path = new List<AStarUnit>();
        path.Clear();

        Queue open = new Queue();
        Queue close = new Queue();

        Node fromNode = new Node(from);
        Node toNode = new Node(to);

        open.add(fromNode);

        while (!open.isEmpty())
        {
            Node curNode = (Node)open.popBest();

            // Walks the parent links back to the start, inserting at the front, so the path runs
            // from start to target inclusive. When from and to are the same unit, the path holds
            // just that unit.
            if (curNode.Equal(toNode))
            {
                for (Node node = curNode; node != null; node = node.parent)
                {
                    path.Insert(0, node.unit);
                }
                return path;
            }
            
            close.add(curNode);

            List<AStarUnit> arounds = getArounds(curNode.unit);
            foreach (AStarUnit u in arounds)
            {
                // Units with a nonzero state are impassable, except the target itself, which is
                // accepted whatever its state.
                if (!toNode.Equal(u) && u.getState() != 0)
                {
                    continue;
                }
                
                Node curAround = new Node(u);
                if (close.findNode(u) != null)
                {
                    continue;
                }

                Node open_u = open.findNode(u);
                if (open_u == null)
                {
                    open_u = new Node(u);
                    // g counts the cost of entering each unit after the start, and the start's own
                    // cost is never added. For example, entry costs of 1 and then 3 give the
                    // second node g = 4.
                    open_u.g = curNode.g + open_u.unit.getCost();
                    open_u.f = open_u.g + calculateH(open_u.unit, toNode.unit);
                    open_u.parent = curNode;

                    open.add(open_u);
                }
                else
                {
                    // Relaxation: a cheaper route to a node that is already open replaces its g, f
                    // and parent. Closed nodes are never reopened.
                    int g = curNode.g + open_u.unit.getCost();

                    if (g < open_u.g)
                    {
                        open_u.g = g;
                        open_u.f = g + calculateH(open_u.unit, toNode.unit);
                        open_u.parent = curNode;
                    }
                }
            }
        }

        // Reached only when the open list empties without hitting the target, so an unreachable
        // target gives an empty list.
        return path;
    }
}
