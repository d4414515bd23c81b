/*
 * Reuses GameObjects per prefab, keyed by the prefab's instance ID. GetGameObject hands back the
 * first inactive instance it holds, reactivated, or makes a new one under the pool.
 * ReleaseGameObject only deactivates, and that is what marks an instance free again. The pool
 * survives scene loads, and entries are only ever added, so the number of instances per prefab
 * grows to the peak in use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolsaVex {
    public class ObjectPool : SolsaVex.SingletonBehaviour<ObjectPool> {
        private Dictionary<int, List<GameObject>> pooledGameObjects = new Dictionary<int, List<GameObject>>();

        private void Awake() {
            // A second copy removes only its component and keeps the singleton Instance.
            if(this != SingletonBehaviour<ObjectPool>.Instance) {
                Destroy(this);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        public GameObject GetGameObject(GameObject prefab) {
            int instanceID = prefab.GetInstanceID();

            if(!pooledGameObjects.ContainsKey(instanceID)) {
                pooledGameObjects.Add(instanceID, new List<GameObject>());
            }

            List<GameObject> gos = pooledGameObjects[instanceID];
            GameObject go        = null;
            for(int i = 0; i < gos.Count; i++) {
                go = gos[i];
                // An instance counts as free whenever it is inactive in the hierarchy, including
                // when an inactive parent hides it.
                if(false == go.activeInHierarchy) {
                    go.SetActive(true);
                    return go;
                }
            }

            go = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
            go.transform.parent = transform;

            gos.Add(go);

            return go;
        }

        /// <summary>
        /// Linear search over every prefab list.
        /// </summary>
        public bool IsContain(GameObject obj) {
            foreach(var gos in pooledGameObjects.Values) {
                if(gos.Contains(obj)) {
                    return true;
                }
            }
            return false;
        }

        public void ReleaseGameObject(GameObject go) {
            go.SetActive(false);
        }
    }
}
