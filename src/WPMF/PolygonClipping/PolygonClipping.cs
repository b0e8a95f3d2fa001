/*
 * Polygon roles, boolean operations and edge types used in polygon clipping.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;

namespace WPMF.PolygonClipping
{
  public enum PolygonType
  {
    SUBJECT,
    CLIPPING
  }

  public enum PolygonOp
  {
    UNION,
    INTERSECTION,
    DIFFERENCE,
    XOR
  }

  public enum EdgeType
  {
    NORMAL,
    NON_CONTRIBUTING,
    SAME_TRANSITION,
    DIFFERENT_TRANSITION
  }
}
