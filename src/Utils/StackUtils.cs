/*
 * Builds stacks of consecutive integers, either in order with maxVal on top, or shuffled and
 * optionally cut to a requested length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PRIVIVEX.Utils {
public static class StackUtils {
	public static Stack<int> GenerateIntStack(int minVal, int maxVal) {
		var stack = new Stack<int>();
		for(int i=minVal; i<= maxVal; i++) {
			stack.Push(i);
		}
		return stack;
	}

	static System.Random _random = new System.Random();

  public static Stack<int> GenerateRandomIntStack(int minVal, int maxVal) {
    return GenerateRandomIntStack(minVal, maxVal, -1);
  }

  // Fisher-Yates shuffle
  public static Stack<int> GenerateRandomIntStack(int minVal, int maxVal, int returnLength) {
      int avalCount = maxVal-minVal+1;
      // -1, or a length above the count available, means all values; minVal 1, maxVal 5 and length
      // 3 give three distinct values from 1 to 5.
      if(returnLength == -1 || returnLength > avalCount) {
        returnLength = avalCount;
      }
    	int[] toshuffle = new int[avalCount];
    	for(int i=0; i<avalCount; i++) {
    		toshuffle[i] = minVal + i;
    	}
	    for (int i = 0; i < avalCount; i++) {
	        // r is drawn from i to avalCount-1, so each position swaps with itself or a later one.
	        int r = i + (int)(_random.NextDouble() * (avalCount - i));
	        int tmp = toshuffle[r];
	        toshuffle[r] = toshuffle[i];
	        toshuffle[i] = tmp;
	    }


    	Stack<int> ret = new Stack<int>();
    	for(int j=0; j< returnLength; j++) {
    		ret.Push(toshuffle[j]);
    	}
      Debug.LogFormat("RETURN LENGTH: {0}",returnLength);
    	return ret;
  }

}
}
