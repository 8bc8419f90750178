// Stands in for the ad service: no ad is fetched; it says that an interstitial ad shows and counts them.
using System;
using UnityEngine;

public class GBNHZshow : MonoBehaviour
{
    public int shown;

    public void ShowNow()
    {
        shown++;
        Console.WriteLine("(an ad shows)");
    }
}
