/*
 * Character action states, with NONE first so it is zero and the default.
 */
using UnityEngine;

namespace PRIVIVEX.Runner.Character
{
public enum ActionState
{
  NONE,
  WAVE,
  RUN,
  JUMP,
  DODGE_LEFT,
  DODGE_RIGHT,
  DUCK,
  PAUSE,
  OUTRO,
  SPUNOUT
}
}
