/*
 * Input types, with NONE first so it is zero and the default.
 */
using UnityEngine;

namespace PRIVIVEX.InputProcessor
{
public enum InputType
{
  NONE,
  PLUS,
  MINUS,
  LEFT,
  RIGHT,
  UP,
  DOWN,
  NUM_1,
  NUM_2,
  NUM_3,
  W
}
}
