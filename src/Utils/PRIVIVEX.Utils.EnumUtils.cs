/*
 * Reflection helpers over an enum type's members: a name-to-value map, a map with every member set
 * to one flag, and the largest and smallest numeric values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIVIVEX.Utils
{
    public static class EnumUtils
    {   
      public static IDictionary<string, int> ToNamesDictionary<K>()
      {
        // Cast<int> needs an int-based enum, and two names that share a value make ToDictionary
        // throw on the repeated key.
        return Enum.GetValues(typeof(K)).Cast<int>()
          .ToDictionary(value => Enum.GetName(typeof(K), value));
      }

        public static Dictionary<K,bool> ToBoolDictionary<K>(bool flag)
        {
            var dict = new Dictionary<K, bool>();
      
            foreach (K item in Enum.GetValues(typeof(K)))
            {
                dict[item] = flag;
            }
            return dict;
        }

        public static int MaxAsInt<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<int>().Max();
        }

        public static int MinAsInt<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<int>().Min();
        }
    }
}
