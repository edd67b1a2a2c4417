/*
 * Returns a random integer from 0 to 9998. The list is rebuilt on every call, so separate calls
 * can return the same number.
 */
using System.Collections.Generic;
using UnityEngine;

public class IdGenerator : MonoBehaviour
{
    List<int> numberList;
    public int getRandomId()
    {
        numberList = new List<int>();
        for (int i = 0; i < 10000; i++)
        {
            numberList.Add(i);
        }
        int randomIndex = Random.Range(0, numberList.Count - 1);
        int returnNumber = numberList[randomIndex];
        numberList.RemoveAt(randomIndex);

        return returnNumber;
    }

}
