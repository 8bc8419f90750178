// Stands in for the analytics service: nothing is sent; each event is printed and kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour
{
    public List<string> events = new List<string>();

    public void pSetEventStr(string name)
    {
        events.Add(name);
        Console.WriteLine("(analytics event: " + name + ")");
    }
}
