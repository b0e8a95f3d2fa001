/*
 * Horizontal and vertical lane enums, each starting with NONE as its zero default.
 */
using UnityEngine;
using DG.Tweening;

using PRIVIVEX.Runner;
using PRIVIVEX.Runner.Character;

namespace PRIVIVEX.Runner
{
public enum HLANE
{
  NONE,
  LEFT,
  MIDDLE,
  RIGHT,
}

public enum VLANE
{
  NONE,
  TOP,
  MIDDLE,
  BOTTOM
}
}
