/*
 * Small serializable holders. MultiClass keeps a multiplier's settings and counts, and its copy
 * constructor copies all six fields into a new instance. Vector3Class keeps a vector as three
 * floats and turns them back into a Vector3 through Value.
 */
using UnityEngine;

[System.Serializable]
public class MultiClass
{
    public bool UseMulti;
    public float Multi;
    public float MultiIncreaseAmount;
    public int MultiBaseCost;
    public int MultiAmount;
    public int MultiCurrCost;

    public MultiClass() { }
    public MultiClass(MultiClass fromVals)
    {
        UseMulti = fromVals.UseMulti;
        Multi = fromVals.Multi;
        MultiIncreaseAmount = fromVals.MultiIncreaseAmount;
        MultiBaseCost = fromVals.MultiBaseCost;
        MultiAmount = fromVals.MultiAmount;
        MultiCurrCost = fromVals.MultiCurrCost;
    }
}

[System.Serializable]
public class Vector3Class
{
    public float x;
    public float y;
    public float z;

    public Vector3Class() { }

    public Vector3 Value()
    {
        return new Vector3(x, y, z);
    }

    public void SetVector(Vector3 toVector)
    {
        x = toVector.x;
        y = toVector.y;
        z = toVector.z;
    }
}
