/*
 * Draws a row of page dots from two pools: one lit dot at the current index and unlit ones
 * elsewhere. Dot clicks are forwarded as an index through onDotsChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using PRIVIVEX.Utils;
using PRIVIVEX.Events;

namespace PRIVIVEX.Avatar {
public class BottomDots : MonoBehaviour {
  public ObjectPool onPool;
  public ObjectPool offPool;
  public GameObject dotsContainer;

  public UnityEventInt onDotsChanged;

  private int _max;
  private int _current;

  public int max {
    get {
      return _max;
    }
  }

  public int current {
    get {
      return _current;
    }
  }

  public void onDotClick(int val) {
    onDotsChanged.Invoke(val);
  }

  public void updateVis(int __max, int __current) {
    _max = __max;
    _current = __current;

    // In-use dots are moved out of dotsContainer before being returned, so each reused dot is
    // appended again in index order below.
    foreach(GameObject obj in onPool.GetObjectsInUse()) {
      obj.transform.SetParent(this.transform);
    }
    foreach(GameObject obj in offPool.GetObjectsInUse()) {
      obj.transform.SetParent(this.transform);
    }
    onPool.ReturnAll();
    offPool.ReturnAll();
    for(int i = 0; i < _max; i++) {
      GameObject newObj;
      if(i == _current) {
        newObj = onPool.GetObject();
      } else {
        newObj = offPool.GetObject();
      }
      Dot dot = newObj.GetComponent<Dot>();
      dot.idx = i;
      // Dots are reused from the pools, so old listeners are cleared to keep one click from firing
      // several times.
      dot.onClick.RemoveAllListeners();
      dot.onClick.AddListener(onDotClick);
      newObj.transform.SetParent(dotsContainer.transform);
      RectTransform rt = newObj.GetComponent<RectTransform>();
      rt.localScale = Vector3.one;
      rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x,rt.anchoredPosition3D.y, 0);

    }
  }
}
}
