using UnityEngine;

namespace SolsaVex {
    public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
        private static T instance;

        /// <summary>
        /// The live T in the scene, else a new GameObject named after T. A destroyed instance is
        /// looked up again. Awake inside AddComponent finds the component being added.
        /// </summary>
        public static T Instance {
            get {
                if(instance == null) {
                    instance = FindObjectOfType<T>();
                    if(instance == null) {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
