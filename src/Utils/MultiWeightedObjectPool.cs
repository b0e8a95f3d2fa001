/*
 * Pools instances of several prefabs with one pair of lists per PrefabInfo, indexed alike:
 * listObjectsInPool holds inactive objects ready for reuse and listObjectsInUse holds those handed
 * out. Awake builds the lists and an id lookup, optionally prewarms, and builds a
 * WeightedRandomizer over enabled prefab indexes; togglePrefabById rebuilds it when a prefab is
 * enabled or disabled. GetObject picks a prefab by id or by weight, grows that pool when it is
 * empty, and reports the chosen index, which the caller passes back to ReturnObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PRIVIVEX.Utils {
public class MultiWeightedObjectPool : MonoBehaviour {

	[Serializable]
	public class PrefabInfo {
		public GameObject obj;
		public int weight;
		public int expandEachTime;
		public int initialSize;
		public bool disabled;
		public string id;

		[HideInInspector]
		public bool firstTime;
	}
    public bool preWarm;
	public PrefabInfo[] prefabs;

	private List<GameObject>[] listObjectsInPool;
	private List<GameObject>[] listObjectsInUse;

	private WeightedRandomizer<int> randomizer;
	private Dictionary<string,PrefabInfo> infoLookups;

	void Awake() {
		listObjectsInPool = new List<GameObject>[prefabs.Length];
		listObjectsInUse = new List<GameObject>[prefabs.Length];
		infoLookups = new  Dictionary<string,PrefabInfo>();
		for(int i=0; i< prefabs.Length; i++) {
			listObjectsInPool[i] = new List<GameObject>();
			listObjectsInUse[i] = new List<GameObject>();
			// Empty ids are not indexed. With duplicate ids the lookup keeps the last, while
			// GetObject by id takes the first.
			if(prefabs[i].id != string.Empty) {
				infoLookups[prefabs[i].id] = prefabs[i];						
			}

            // Prewarming fills initialSize now and marks the first growth as done.
            if(preWarm) {
                prefabs[i].firstTime = false;
      					ExpandPool(i,prefabs[i].initialSize);
            } else {
							prefabs[i].firstTime = true;
						}

		}
		reloadWeights();
	}

	/// <summary>
	/// flag true enables the prefab. Weights are rebuilt only when the state changes, and unknown
	/// ids are ignored.
	/// </summary>
	public void togglePrefabById(string id, bool flag) {
		if(infoLookups != null && infoLookups.ContainsKey(id)) {
			bool currentFlagValue = !infoLookups[id].disabled;
			if(flag != currentFlagValue) {
				infoLookups[id].disabled = !flag;
				reloadWeights();
			}
		}
	}

	/// <summary>
	/// With no enabled prefab the randomizer is null, so random GetObject calls return null.
	/// </summary>
	public void reloadWeights() {

		Dictionary<int, int> spawnRate = new Dictionary<int, int>();

		bool atLeastOne = false;
		for(int i = 0; i < prefabs.Length; i++) {
			if(!prefabs[i].disabled) {
				atLeastOne = true;
				spawnRate.Add(i,prefabs[i].weight);
			}
		}
		if(!atLeastOne) {
			randomizer = null;
		} else {
			randomizer = WeightedRandomizer.From(spawnRate);
		}
	}
  // return all active to Object pool
  // release all inactive Objects
  public void DestroyAll(bool immediately) {
		// Destroys pooled and in-use objects alike and empties both lists; firstTime is left as
		// is.
		for(int i = 0; i < prefabs.Length; i++) {
			List<GameObject> objsInPool = listObjectsInPool[i];
			List<GameObject> objsInUse = listObjectsInUse[i];
			foreach(GameObject obj in objsInPool) {
				if(immediately)
					GameObject.DestroyImmediate(obj);
				else
					GameObject.Destroy(obj);
			}
			objsInPool.Clear();
			foreach(GameObject obj in objsInUse) {
				if(immediately)
					GameObject.DestroyImmediate(obj);
				else
					GameObject.Destroy(obj);
			}
			objsInUse.Clear();
		}

  }

  public void ReturnAll() {
		for(int i = 0; i < prefabs.Length; i++) {
			List<GameObject> objsInPool = listObjectsInPool[i];
  	 	List<GameObject> objsInUse = listObjectsInUse[i];
			foreach(GameObject obj in objsInUse) {
				objsInPool.Add(obj);
				obj.SetActive(false);
			}
			objsInUse.Clear();
		}

  }

  /// <summary>
  /// A non-empty id selects the first prefab with that id, and an empty id draws an index by
  /// weight: weights 1 and 3 give index 1 three times in four. No match, or no randomizer, returns
  /// null with typeIndex -1.
  /// </summary>
  public GameObject GetObject(string prefabId, out int typeIndex) {
		typeIndex = -1;
    if(prefabId != string.Empty) {
			for(int i=0; i<prefabs.Length; i++) {
				if(prefabs[i].id == prefabId) {
					typeIndex = i;
					break;
				}
			}
    } else if(randomizer != null) {
      // A single prefab is always index 0 and skips the draw.
      typeIndex = prefabs.Length > 1 ? randomizer.TakeOne() : 0;
    }
		if(typeIndex == -1)
			return null;

    List<GameObject> objectsInPool = listObjectsInPool[typeIndex];
    List<GameObject> objectsInUse = listObjectsInUse[typeIndex];
    if(objectsInPool.Count <= 0) {
			if(prefabs[typeIndex].firstTime) {
				prefabs[typeIndex].firstTime = false;
      	ExpandPool(typeIndex,prefabs[typeIndex].initialSize);
			} else {
				ExpandPool(typeIndex,prefabs[typeIndex].expandEachTime);
			}
    }

    // Objects are taken from the front of the pool and activated.
    GameObject ret = objectsInPool[0];
    objectsInPool.RemoveAt(0);
    objectsInUse.Add(ret);
    ret.SetActive(true);
    return ret;

  }

  /// <summary>
  /// typeIndex must be the one GetObject reported for obj; the object is deactivated and moved
  /// back.
  /// </summary>
  public void ReturnObject(int typeIndex, GameObject obj) {
    List<GameObject> objectsInPool = listObjectsInPool[typeIndex];
    List<GameObject> objectsInUse = listObjectsInUse[typeIndex];
    objectsInPool.Add(obj);
    objectsInUse.Remove(obj);
    obj.SetActive(false);
  }

  private void ExpandPool(int typeIndex, int rounds) {
    List<GameObject> objectsInPool = listObjectsInPool[typeIndex];
	  for(int j=0; j<rounds; j++) {
      GameObject newObj = Instantiate(prefabs[typeIndex].obj);
      newObj.SetActive(false);
      objectsInPool.Add(newObj);
    }
  }

  public int sizeInPool {
    get {
			int sum = 0;
      for(int i=0; i<prefabs.Length; i++) {
			  List<GameObject> objectsInPool = listObjectsInPool[i];
			  sum += objectsInPool.Count;
			}
			return sum;
    }
  }

  public int sizeInUse {
    get {
			int sum = 0;
 			for(int i=0; i<prefabs.Length; i++) {
 			List<GameObject> objectsInUse = listObjectsInUse[i];
			sum += objectsInUse.Count;
			}
			return sum;
    }
  }

  /// <summary>
  /// Returns the internal array, so changes made through it affect the pool.
  /// </summary>
  public List<GameObject>[] GetListObjectsInUse() {
    return this.listObjectsInUse;
  }
}
}
