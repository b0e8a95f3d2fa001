/*
 * Returns true or false with about equal odds from Unity's Random.value.
 */
using UnityEngine;

namespace PRIVIVEX.Utils
{
	public static class BoolUtils 
	{
		    public static bool GetRandom()
		    {
		        return Random.value < 0.5f;
		    }
	}
}
