/*
 * A ToggleButton that names a STYLE category and the animator states AvatarController triggers
 * when it is selected.
 */
using UnityEngine;
using PRIVIVEX.Interactions;
using static PRIVIVEX.Settings_Helper.Avatar;

namespace PRIVIVEX.Avatar {
public class AvatarSectionButton : ToggleButton {
  public STYLE style;
  public string containerAnimationState;
  public string modelAnimationState;
}
}
