/*
 * Declares concrete serializable UnityEvent subclasses, one per argument type, so Unity can show
 * and save in the inspector events that carry an audio clip, bool, collider, int, JSON node, float
 * or string.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

using SimpleJSON;

namespace PRIVIVEX.Events
{
  [Serializable]
  public class UnityEventAudioClip : UnityEvent <AudioClip>{}

  [Serializable]
  public class UnityEventBool : UnityEvent <Boolean>{}

  [Serializable]
  public class UnityEventCollider : UnityEvent <Collider>{}

  [Serializable]
  public class UnityEventInt : UnityEvent <Int32>{}

  [Serializable]
  public class UnityEventJsonNode : UnityEvent <JSONNode>{}

  [Serializable]
  public class UnityEventFloat : UnityEvent <Single>{}

  [Serializable]
  public class UnityEventString : UnityEvent <String> {}

}
