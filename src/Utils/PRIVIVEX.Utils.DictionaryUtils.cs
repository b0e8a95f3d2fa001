/*
 * Creates an empty Dictionary for the given key and value types.
 */
using System.Collections.Generic;

using UnityEngine;

namespace PRIVIVEX.Utils
{
  public static class DictionaryUtils
  {

        public static Dictionary<T, U> CreateDict<T, U>()
        {
            return new Dictionary<T, U>();
        }
    }
}
