using UnityEngine;

namespace PRIVIVEX.Utils {
public static class NumberUtils
{
   // this functions finds float value x
   // modulo y
   public static float Normalise(float value, float start, float end)
   {

     // Maps value into [start, end). Example: 370 in 0..360 gives 10, and -30 gives 330. The
     // result is undefined when start equals end.
     var width       = end - start;
     var offsetValue = value - start;   // value relative to 0

     return (offsetValue - (Mathf.Floor(offsetValue / width) * width)) + start;
     // + start to reset back to start of original range
  }
}
}
