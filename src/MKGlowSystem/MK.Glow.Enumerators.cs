/*
 * Glow modes with explicit values: Selective is zero, so it is the default.
 */
using UnityEngine;

namespace MKGlowSystem
{
public enum MKGlowType
{
  Selective = 0,
  Fullscreen = 1
}
}
