using System.Collections.Generic;
using UnityEngine;

namespace WPMF
{
  /// <summary>
  /// Interface implemented by administrative entities.
  /// </summary>
  public interface IAdminEntity
  {
    string name { get; set; }		// Name of this administrative entity: country or province
    List<Region> regions { get; set; }	// List of regions in this administrative entity
    Vector2 center { get; set; }		// center of the administrative entity
    int mainRegionIndex { get; set; }	// index of the main region
  }

  public delegate void OnCountryEvent(int countryIndex, int regionIndex);

  /// <summary>
  /// allowHighlight is passed by ref, so a handler can set it to decide whether the highlight goes
  /// ahead.
  /// </summary>
  public delegate void OnCountryHighlightEvent(int countryIndex, int regionIndex, ref bool allowHighlight);

  public delegate void OnProvinceEvent(int provinceIndex, int regionIndex);

  /// <summary>
  /// As with countries, a handler can change allowHighlight through the ref parameter.
  /// </summary>
  public delegate void OnProvinceHighlightEvent(int provinceIndex, int regionIndex, ref bool allowHighlight);
}
