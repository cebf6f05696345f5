using System;
using UnityEngine;

public class CircleClock : MonoBehaviour
{
    public event Action TimeFinished;

    public void StartTime(int seconds)
    {
    }
}
