/*
 * Enums for city classes, editing tools and modes, frontier detail, coordinate units and viewport
 * quality.
 */
using UnityEngine;

namespace WPMF
{
  /// <summary>
  /// These values are distinct powers of two, so each occupies its own bit.
  /// </summary>
  public enum CITY_CLASS
  {
    CITY = 1,
    REGION_CAPITAL = 2,
    COUNTRY_CAPITAL = 4
  }

  public enum CREATE_TOOL
  {
    CITY,
    COUNTRY,
    COUNTRY_REGION,
    PROVINCE,
    PROVINCE_REGION,
    MOUNT_POINT
  }

  public enum EDITING_COUNTRY_FILE
  {
    COUNTRY_HIGHDEF,
    COUNTRY_LOWDEF
  }

  public enum EDITING_MODE
  {
    COUNTRIES,
    PROVINCES
  }

  public enum FRONTIERS_DETAIL
  {
    Low,
    High
  }

  public enum OPERATION_MODE
  {
    SELECTION,
    RESHAPE,
    CREATE,
    UNDO,
    CONFIRM
  }

  /// <summary>
  /// This enum and RESHAPE_MOUNT_POINT_TOOL share member names but are separate types.
  /// </summary>
  public enum RESHAPE_CITY_TOOL
  {
    MOVE,
    DELETE
  }

  public enum RESHAPE_MOUNT_POINT_TOOL
  {
    MOVE,
    DELETE
  }

  public enum UNIT_TYPE
  {
    Degrees,
    DecimalDegrees,
    PlaneCoordinates
  }

  public enum VIEWPORT_QUALITY
  {
    Low,
    Medium,
    High
  }
}
