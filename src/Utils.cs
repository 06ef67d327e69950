/*
 * Small static helpers: an in-place shuffle that uses one shared System.Random, and a debug
 * outline of a polygon.
 */
using UnityEngine;
using System;

public class Utils {
    private static System.Random _random = new System.Random();
    
    public static void Shuffle<T>(T[] array)
    {
        int n = array.Length;
        while (n > 1) 
        {
            // k is drawn from 0 to n-1 before n shrinks, so an element may stay put; for length 3,
            // index 2 is swapped with one of 0 to 2, then index 1 with 0 or 1.
            int k = _random.Next(n);
            n--;
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }



    public static void drawPoly(Polygon p)
    {
        Vector3 vec;
        Vector3 vec2 = Vector3.zero;
        for (int i = 0; i < p.Points.Count - 1; i++)
        {
            vec = new Vector3(((Vector)p.Points[i]).X, ((Vector)p.Points[i]).Y, 0);
            vec2 = new Vector3(((Vector)p.Points[i + 1]).X, ((Vector)p.Points[i + 1]).Y, 0);
            Debug.DrawLine(vec, vec2, Color.red);
        }
        vec = new Vector3(((Vector)p.Points[0]).X, ((Vector)p.Points[0]).Y, 0);
        Debug.DrawLine(vec, vec2, Color.red);
    }
}
