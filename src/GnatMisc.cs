/*
 * Static helpers for random draws that skip given values, shuffling, random enum values, a modulo
 * that never goes negative, and vector projections. The shuffle and enum pick share the single
 * static random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GnatMisc
{

	public static System.Random random = new System.Random ();
	
	public static int NextExcluding(this System.Random rand, int maxValue, int excluding)
	{
		int front = rand.Next (maxValue);
		while (front == excluding) {
			front = rand.Next (maxValue);		
		}
		return front;
	}
	
	public static int NextExcluding(this System.Random rand, int maxValue, IEnumerable<int> excluding)
	{
		// Draws from a range shrunk by the number of distinct exclusions, then walks them in
		// ascending order and bumps the draw past each one at or below it. Example: maxValue 5,
		// excluding {1,3}: a draw of 2 passes 1 to become 3, then passes 3 to become 4.
		int front = rand.Next (maxValue - excluding.Distinct ().Count ());
		foreach (int skipped in excluding.Distinct ().OrderBy (e => e)) {
			if (skipped <= front) {
				++front;
			} else {
				break;
			}
		}
		return front;
	}
	
	public static IEnumerable<T> RandomPermutation<T>(IEnumerable<T> sequence)
    {
        T[] retArray = sequence.ToArray();


       // Knuth shuffle algorithm
        for (int i = 0; i < retArray.Length - 1; i += 1)
        {
            // The range starts at i, so an element may stay where it is.
            int swapIndex = random.Next (i, retArray.Length);
            T temp = retArray[i];
            retArray[i] = retArray[swapIndex];
            retArray[swapIndex] = temp;
        }

        return retArray;
    }
	
	public static T RandomEnumValue<T>()
    {
        Array values = Enum.GetValues(typeof(T));
        return (T)values.GetValue(random.Next(values.Length));
    }
	
	
	public static int mod(int x, int m)
	{
		int r = x % m;
		// Example: mod(-1, 5) gives -1 % 5 = -1, then -1 + 5 = 4.
		return r<0 ? r+m : r;
	}

	public static float mod(float x, float m) {
		float r = x % m;
		return r < 0 ? r + m : r;
	}
	
	public static Vector3 ProjectOntoPlane(this Vector3 vec, Vector3 planeNormal)
	{
		// Gives the true in-plane part only when planeNormal has length 1.
		return vec - (Vector3.Dot(vec, planeNormal)*planeNormal);
	}

	public static Vector3 Project(this Vector3 vec, Vector3 targetVec) 
	{
		return Vector3.Project(vec, targetVec);
	}
}
