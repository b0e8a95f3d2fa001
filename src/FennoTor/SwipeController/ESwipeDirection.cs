/*
 * Swipe directions: none, tap, four straight and four diagonal directions.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FennoTor.SwipeController
{
public enum ESwipeDirection
{
  None,
  Tap,
  Up,
  Down,
  Left,
  Right,
  UpLeft,
  UpRight,
  DownLeft,
  DownRight
}
}
