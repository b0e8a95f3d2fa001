/*
 * Relays its UI Button's click as onClick with idx, read at click time, so the index BottomDots
 * assigns on reuse is the one sent.
 */
using UnityEngine;
using PRIVIVEX.Events;

namespace PRIVIVEX.Avatar {
public class Dot : MonoBehaviour {
	public UnityEventInt onClick;
  [HideInInspector]
	public int idx;

  void Awake() {
    GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate() {
      onClick.Invoke(idx);
    });
  }

}
}
