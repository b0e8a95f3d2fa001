using UnityEngine;

namespace WPMF
{
/// <summary>
/// Triggered when a city is clicked.
/// </summary>
public delegate void OnCityClick(int cityIndex);
/// <summary>
/// Triggered when mouse starts hovering a city.
/// </summary>
public delegate void OnCityEnter(int cityIndex);
/// <summary>
/// Triggered when mouse stops hovering a city.
/// </summary>
public delegate void OnCityExit(int cityIndex);
}
