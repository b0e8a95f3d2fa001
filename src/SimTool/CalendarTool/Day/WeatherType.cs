/*
 * Weather kinds, with NONE first so it is zero and the default.
 */
using UnityEngine;

namespace PRIVIVEX.SimTool.CalendarTool.Day
{
public enum WeatherType
{
  NONE,
  CLOUDY,
  FOGGY,
  LIGHTENING,
  RAINY,
  SNOWY,
  SUN,
  SUNNY_CLOUD,
  THUNDER,
  TORNADO,
  VERY_CLOUDY
}
}
