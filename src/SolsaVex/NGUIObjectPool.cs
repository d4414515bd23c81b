using System.Collections.Generic;
using UnityEngine;

namespace SolsaVex {
    /// <summary>
    /// ObjectPool for NGUI widgets. It sits on the scene's UIRoot, so its widgets are children of
    /// the NGUI root and their positions are in NGUI units.
    /// </summary>
    public class NGUIObjectPool : SingletonBehaviour<NGUIObjectPool> {
        private Dictionary<int, List<GameObject>> pooledGameObjects = new Dictionary<int, List<GameObject>>();

        private void Awake() {
            if(this != SingletonBehaviour<NGUIObjectPool>.Instance) {
                Destroy(this);
                return;
            }
        }

        public GameObject GetGameObject(GameObject prefab) {
            int instanceID = prefab.GetInstanceID();

            if(!pooledGameObjects.ContainsKey(instanceID)) {
                pooledGameObjects.Add(instanceID, new List<GameObject>());
            }

            List<GameObject> gos = pooledGameObjects[instanceID];
            foreach(GameObject pooled in gos) {
                if(false == pooled.activeInHierarchy) {
                    pooled.SetActive(true);
                    return pooled;
                }
            }

            GameObject go = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
            go.transform.parent = transform;
            // Parenting keeps the world scale; a widget keeps its own scale under the root.
            go.transform.localScale = Vector3.one;

            gos.Add(go);

            return go;
        }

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
