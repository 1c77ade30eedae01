/*
 * Holds one grid cell for BFSPath's search: its position, the cell it was reached from, and a cost
 * equal to the Manhattan distance to the finish, scaled by a weight and rounded. The start and
 * finish live in static fields shared by every node, so they must be set before nodes are built.
 * The parent affects cost only through the weight passed to changeParent.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BFSNode
{
    [NonSerialized]
    public static int finishX;

    [NonSerialized]
    public static int finishY;

    [NonSerialized]
    public static int startX;

    [NonSerialized]
    public static int startY;

    public int posX;

    public int posY;

    public int parentX;

    public int parentY;

    public int cost;

    public BFSNode(int x, int y, int px, int py, float val)
    {
        posX = x;
        posY = y;
        parentX = px;
        parentY = py;
        coalculateCost(val);
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Cost for ", posX), "."), posY), " -> "), cost));
    }

    public virtual void changeParent(int px, int py, float val)
    {
        parentX = px;
        parentY = py;
        coalculateCost(val);
    }

    private void coalculateCost(float val)
    {
        // Example: finish (3,1), node (0,0), weight 0.4 gives 0.4 × 4 = 1.6, which rounds to 2.
        cost = (int)Mathf.Round(val * (Mathf.Abs(posX - finishX) + Mathf.Abs(posY - finishY)));
    }

    public static float coalculateCost(int px, int py, float val)
    {
        return Mathf.Round(val * (Mathf.Abs(px - finishX) + Mathf.Abs(py - finishY)));
    }
}
