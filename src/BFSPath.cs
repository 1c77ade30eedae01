/*
 * Searches a rectangular grid for a route between two cells by repeatedly expanding the open node
 * with the lowest cost, where cost is BFSNode's weighted distance to the finish. Callers set the
 * size with setMapSize, then the endpoints with setDestination, may call generateNoise, and then
 * call findPath. The endpoints live in static BFSNode fields, so every BFSPath instance shares
 * them. findPath returns a flat list of x,y pairs from finish back to start, or null when the pick
 * limit in safe runs out.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BFSPath : MonoBehaviour
{
    private List<BFSNode> open;

    private List<BFSNode> closed;

    private int mapWidth;

    private int mapHeight;

    private int mapSet;

    private bool withNoise;

    /// <summary>
    /// Limit on picks per findPath call; with 250, up to 251 nodes are picked before findPath
    /// returns null.
    /// </summary>
    public int safe;

    /// <summary>
    /// Indexed [x, y] and sized by generateNoise from the map size at that moment; each cell's
    /// value becomes that cell's weight while withNoise is set.
    /// </summary>
    public float[,] noiseArr;

    public BFSPath()
    {
        open = new List<BFSNode>();
        closed = new List<BFSNode>();
        mapSet = 2;
        safe = 250;
    }

    public virtual void Start()
    {
    }

    public virtual void setMapSize(int wdth, int hght)
    {
        if (mapSet >= 2)
        {
            mapSet--;
        }
        if (hght <= 0 || wdth <= 0)
        {
            Debug.Log("Wrong params for map size !");
            return;
        }
        mapWidth = wdth;
        mapHeight = hght;
        mapSet++;
    }

    /// <summary>
    /// Both endpoints are checked against the current mapWidth and mapHeight, so setMapSize must
    /// succeed first; with the default size of zero every start is rejected.
    /// </summary>
    public virtual void setDestination(int sx, int sy, int fx, int fy)
    {
        if (mapSet >= 2)
        {
            mapSet--;
        }
        if (sx < 0 || sx >= mapWidth || sy < 0 || sy >= mapHeight)
        {
            Debug.Log("Wrong params for start node !");
            return;
        }
        if (fx < 0 || fx >= mapWidth || fy < 0 || fy >= mapHeight)
        {
            Debug.Log("Wrong params for finish node !");
            return;
        }
        BFSNode.startX = sx;
        BFSNode.startY = sy;
        BFSNode.finishX = fx;
        BFSNode.finishY = fy;
        mapSet++;
    }

    public virtual void printOpen()
    {
        string text = "OPEN : ";
        for (int i = 0; i < open.Count; i++)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(open[i].posX, "."), open[i].posY), "("), open[i].cost), "), "));
        }
        Debug.Log(text);
    }

    /// <summary>
    /// Linear scan that returns the first matching index, or -1; index 0 is always the start node,
    /// since it is the first node closed in findPath.
    /// </summary>
    private int onClosed(int px, int py)
    {
        for (int i = 0; i < closed.Count; i++)
        {
            if (closed[i].posX == px && closed[i].posY == py)
            {
                return i;
            }
        }
        return -1;
    }

    public virtual void generateNoise()
    {
        noiseArr = new float[mapWidth, mapHeight];
        for (int i = 0; i < mapWidth; i++)
        {
            for (int j = 0; j < mapHeight; j++)
            {
                // Random.value lies in [0, 1], so a cell that draws 0 gets cost 0 however far it
                // is from the finish.
                noiseArr[i, j] = UnityEngine.Random.value;
            }
        }
        withNoise = true;
    }

    public virtual void clearNoise()
    {
        // Keeps noiseArr, but findPath then uses 1 as every cell's weight.
        withNoise = false;
    }

    private int onOpen(int px, int py)
    {
        for (int i = 0; i < open.Count; i++)
        {
            if (open[i].posX == px && open[i].posY == py)
            {
                return i;
            }
        }
        return -1;
    }

    public virtual List<int> findPath()
    {
        List<int> route = new List<int>();
        open.Clear();
        closed.Clear();
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Looking for a path between ", BFSNode.startX), "."), BFSNode.startY), " and "), BFSNode.finishX), "."), BFSNode.finishY));
        // Seeds the search with the start node, which is its own parent.
        open.Add(new BFSNode(BFSNode.startX, BFSNode.startY, BFSNode.startX, BFSNode.startY, (!withNoise) ? 1f : noiseArr[BFSNode.startX, BFSNode.startY]));
        int picksLeft = safe;
        while (open.Count > 0)
        {
            // Each pick uses one unit of safe. The count starts again from safe on each call.
            if (picksLeft-- < 0)
            {
                Debug.Log("safe");
                return null;
            }
            // Ordering uses cost alone, the weighted distance to the finish, so distance already
            // travelled plays no part; List.Sort is not stable, so ties can come out in any order.
            open.Sort(CompareBFSNodes);
            BFSNode node = open[0];
            printOpen();
            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("PICKED : ", node.posX), "."), node.posY));
            closed.Add(node);
            open.RemoveAt(0);
            if (node.posX == BFSNode.finishX && node.posY == BFSNode.finishY)
            {
                Debug.Log("reading path");
                // The route is built finish first. Example: start (0,0), finish (1,0) gives [1, 0,
                // 0, 0]: (1,0) is picked, its parent (0,0) sits at closed index 0, and the branch
                // below appends the start.
                route.Add(BFSNode.finishX);
                route.Add(BFSNode.finishY);
                string text = "PathFound : ";
                // The walk is capped at 50 parent steps; past that the partial route is returned
                // without the start pair.
                int stepsLeft = 50;
                while (node.posX != BFSNode.startX || node.posY != BFSNode.startY)
                {
                    if (stepsLeft-- <= 0)
                    {
                        Debug.Log("sfc");
                        return route;
                    }
                    text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(node.posX, "."), node.posY), ", "));
                    int parentIndex = onClosed(node.parentX, node.parentY);
                    // Index 0 is the start node, so reaching it, or a parent that is not found
                    // (-1), both end the route with the start pair.
                    if (parentIndex <= 0)
                    {
                        Debug.Log("ind < 0");
                        route.Add(BFSNode.startX);
                        route.Add(BFSNode.startY);
                        return route;
                    }
                    node = closed[parentIndex];
                    route.Add(node.posX);
                    route.Add(node.posY);
                    Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("reading : ", node.posX), "."), node.posY));
                }
                open.Clear();
                Debug.Log(text);
                // The start pair is appended last, so the route always ends with the start when it
                // is reached normally.
                route.Add(BFSNode.startX);
                route.Add(BFSNode.startY);
                return route;
            }
            // Visits the four orthogonal neighbours; skipping |i| == |j| drops the centre cell and
            // the diagonals.
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    if (Mathf.Abs(i) == Mathf.Abs(j))
                    {
                        continue;
                    }
                    if (node.posX + i < 0 || node.posY + j < 0 || node.posX + i >= mapWidth || node.posY + j >= mapHeight)
                    {
                        continue;
                    }
                    int closedIndex = onClosed(node.posX + i, node.posY + j);
                    if (closedIndex >= 0)
                    {
                        continue;
                    }
                    int openIndex = onOpen(node.posX + i, node.posY + j);
                    // A neighbour not seen before joins open with the current node as parent and
                    // its own cell's weight.
                    if (openIndex < 0)
                    {
                        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("adding new (", node.posX + i), "."), node.posY + j), ")"));
                        open.Add(new BFSNode(node.posX + i, node.posY + j, node.posX, node.posY, (!withNoise) ? 1f : noiseArr[node.posX + i, node.posY + j]));
                        continue;
                    }
                    Debug.Log(RuntimeServices.op_Addition("1 -> ", BFSNode.coalculateCost(open[openIndex].parentX, open[openIndex].parentY, (!withNoise) ? 1f : noiseArr[open[openIndex].parentX, open[openIndex].parentY])));
                    Debug.Log(RuntimeServices.op_Addition("2 -> ", BFSNode.coalculateCost(node.posX, node.posY, (!withNoise) ? 1f : noiseArr[node.posX, node.posY])));
                    // For a neighbour already in open, the current node becomes its parent when
                    // the current node's cell is cheaper than its present parent's cell; its cost
                    // is then recomputed with the current node's weight, not its own.
                    if (BFSNode.coalculateCost(open[openIndex].parentX, open[openIndex].parentY, (!withNoise) ? 1f : noiseArr[open[openIndex].parentX, open[openIndex].parentY]) > BFSNode.coalculateCost(node.posX, node.posY, (!withNoise) ? 1f : noiseArr[node.posX, node.posY]))
                    {
                        open[openIndex].changeParent(node.posX, node.posY, (!withNoise) ? 1f : noiseArr[node.posX, node.posY]);
                    }
                }
            }
        }
        // Reached when open empties without finding the finish, which gives an empty list rather
        // than null.
        return route;
    }

    /// <summary>
    /// Gives the same listing as printOpen under a different prefix.
    /// </summary>
    public virtual void print()
    {
        string text = "-> ";
        for (int i = 0; i < open.Count; i++)
        {
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(open[i].posX, "."), open[i].posY), "("), open[i].cost), "), "));
        }
        Debug.Log(text);
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Sorts ascending by cost, so open[0] is the cheapest node.
    /// </summary>
    private static int CompareBFSNodes(BFSNode a, BFSNode b)
    {
        return a.cost - b.cost;
    }

    public virtual void Main()
    {
    }
}
