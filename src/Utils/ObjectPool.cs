/*
 * Keeps one list of inactive instances and one of handed-out ones, across one or more prefabs.
 * GetObject grows the pool when it is empty, by initialSize the first time and by expandEachTime
 * after that, and takes a random entry when there is more than one prefab. ReturnObject and
 * ReturnAll deactivate objects and move them back for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PRIVIVEX.Utils {
public class ObjectPool : MonoBehaviour {
  public GameObject[] prefabs;
  public int expandEachTime;
  public int initialSize;
  private List<GameObject> objectsInPool = new List<GameObject> ();
  private List<GameObject> objectsInUse = new List<GameObject> ();
  private bool firstTime = true;

  // return all active to Object pool
  // release all inactive Objects
  public void DestroyAll(bool immediately) {
    foreach(GameObject obj in objectsInPool) {
      if(immediately)
        GameObject.DestroyImmediate(obj);
      else
        GameObject.Destroy(obj);
    }
    foreach(GameObject obj in objectsInUse) {
      if(immediately)
        GameObject.DestroyImmediate(obj);
      else
        GameObject.Destroy(obj);
    }
    objectsInPool.Clear();
    objectsInUse.Clear();
  }

  public void ReturnAll() {
    foreach(GameObject obj in objectsInUse) {
      objectsInPool.Add(obj);
      obj.SetActive(false);
    }
    objectsInUse.Clear();
  }

  public GameObject GetObject() {
    return GetObject(true);
  }

  public GameObject GetObject(bool random) {
    // Each round instantiates every prefab once, so 3 prefabs with initialSize 2 add 6 objects.
    if(objectsInPool.Count <= 0) {
      if(firstTime) {
        ExpandPool(initialSize);
        firstTime = false;
      } else {
        ExpandPool(expandEachTime);
      }
    }
    // With one prefab, or random false, the first pooled object is taken.
    int obIndex = random && prefabs.Length > 1 ? UnityEngine.Random.Range(0,objectsInPool.Count) : 0;
    GameObject ret = objectsInPool[obIndex];
    objectsInPool.RemoveAt(obIndex);
    objectsInUse.Add(ret);
    ret.SetActive(true);
    return ret;

  }

  public void ReturnObject(GameObject obj) {
    objectsInPool.Add(obj);
    objectsInUse.Remove(obj);
    obj.SetActive(false);
  }

  private void ExpandPool(int rounds) {
    for(int j=0; j<rounds; j++) {
      foreach(GameObject go in prefabs) {
        GameObject newObj = Instantiate(go);
        newObj.SetActive(false);
        objectsInPool.Add(newObj);
      }

    }
  }

  public int sizeInPool {
    get {
      return objectsInPool.Count;
    }
  }

  public int sizeInUse {
    get {
      return objectsInUse.Count;
    }
  }

  /// <summary>
  /// Returns the live list; BottomDots re-parents its entries before ReturnAll clears it.
  /// </summary>
  public List<GameObject> GetObjectsInUse() {
    return objectsInUse;
  }
}
}
