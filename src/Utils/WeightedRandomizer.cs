/*
 * Picks a key at random with a chance proportional to its integer weight.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace PRIVIVEX.Utils {
public static class WeightedRandomizer {
    public static WeightedRandomizer<R> From<R>(Dictionary<R, int> spawnRate) {
        return new WeightedRandomizer<R>(spawnRate);
    }
}

public class WeightedRandomizer<T> {
    Dictionary<T, int> _weights;
    static System.Random _random = new System.Random();

    public WeightedRandomizer(Dictionary<T,int> weights) {
        _weights = weights;
    }

    /// <summary>
    /// Sorts by ascending weight and subtracts weights from a draw below the total. Weights a:1 and
    /// b:3 give a total of 4; a draw of 0 picks a, and a draw of 2 becomes 1 after a and picks b.
    /// If no pair matches, the heaviest key is returned.
    /// </summary>
    public T TakeOne() {
        var sortedWeights = Sort(_weights);
        int totalWeight = 0;
        foreach(var kpa in _weights) {
          totalWeight += kpa.Value;
        }
        var rand = WeightedRandomizer<T>._random.Next(0, totalWeight);
        T ret = sortedWeights[sortedWeights.Count-1].Key;
        foreach(KeyValuePair<T, int> kpa in sortedWeights) {
            if(rand < kpa.Value) {
                ret = kpa.Key;
                break;
            }
            rand = rand - kpa.Value;
        }
        return ret;
    }

    private List<KeyValuePair<T, int>> Sort(Dictionary<T, int> weights) {
        var pairs = new List<KeyValuePair<T, int>>(weights);
        pairs.Sort(delegate(KeyValuePair<T, int> firstPair, KeyValuePair<T, int> nextPair) {
           return firstPair.Value.CompareTo(nextPair.Value);
        });
        return pairs;
    }
}
}
