/*
 * Quiz star states, with CORRECT first, so it is zero and the default.
 */
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Quiz
{
public enum StarValue
{
  CORRECT,
  WRONG,
  EMPTY
}
}
