/*
 * Picks one of six fixed RGBA rows at random and returns it as a new four-element list that Player
 * reads as red, green, blue and alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RandomColor : MonoBehaviour
{
    public List<float> getRandomColor()
    {
        float[,] colorList = new float[,]{
        {0.98f,0.72f,0.05f,1},
        {1,0,0,1},
        {0.22f,0.90f,0.19f,1},
        {0.90f,0.15f,0.82f,1},
        {0.29f,0.15f,0.90f,1 },
        {0.19f,0.90f,0.15f,1},
        };
        // The integer overload excludes its upper bound, so the index is 0 through 5, one per row.
        int randomInt = UnityEngine.Random.Range(0, 6);

        List<float> rgbaList = new List<float>();
        for (int i = 0; i < 4; i++)
        {
            rgbaList.Add(colorList[randomInt, i]);
        }

        return rgbaList;
    }
}
