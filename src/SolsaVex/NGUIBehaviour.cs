/*
 * Base component for NGUI widgets, like ModelBehaviour but without colour or renderer handling. It
 * fetches its Transform on first use and creates instances from prefabs in ResourceManager, either
 * fresh under a parent or through NGUIObjectPool. Destory hands NGUIObjectPool members back to
 * that pool and destroys the rest. The position setters all end in SetPosition(Vector3), which
 * records the value in position and writes localPosition.
 */
using UnityEngine;

namespace SolsaVex {
    /// <summary>
    /// UIウィジェット描画関連スーパークラス.
    /// </summary>
    public class NGUIBehaviour : MonoBehaviour {
        /// <summary>
        /// Cache filled by CacheTransform on first read.
        /// </summary>
        private Transform _transform;

        /// <summary>
        /// The position.
        /// </summary>
		protected Vector3 position = Vector3.zero;

        public Transform CacheTransform {
            get {
                if(_transform == null)
                    _transform = transform;
                return _transform;
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="parent_transform">親ノード</param>
        /// <param name="prefab_file">Prefabファイル.</param>
        /// <param name="is_pool">プール機能を利用するかどうか.</param>
        /// <param name="is_donot_destroy">DontDestroyOnLoadにするどうか.</param>
        public static GameObject Create(Transform parent_transform, string prefab_file, bool is_pool = false, bool is_donot_destroy = false) {
            // Asserts and gets null unless ResourceManager has already loaded prefab_file.
            GameObject prefab = SingletonBehaviour<ResourceManager>.Instance.Get<GameObject>(prefab_file);
			Debug.Assert(prefab != null); // そんなファイルなかったよ！

            GameObject obj = null;
            if(is_pool) {
                // Uses NGUIObjectPool, not ObjectPool, so widgets and models never share a pool;
                // parent_transform is not applied on this path.
                obj = SingletonBehaviour<NGUIObjectPool>.Instance.GetGameObject(prefab);
                if(is_donot_destroy) {
                    DontDestroyOnLoad(obj);
                }
            }else{
                // Only this path puts the object under parent_transform, and here is_donot_destroy
                // is ignored.
                obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.parent = parent_transform;
            }

			Debug.Assert(obj != null);

            return obj;
        }

        protected virtual void Init() {}

        public static void Destory(GameObject obj) {

            // Checks NGUIObjectPool only; an object pooled by ObjectPool would be destroyed here
            // rather than released.
            if(SingletonBehaviour<NGUIObjectPool>.Instance.IsContain(obj.transform.gameObject)) {
                SingletonBehaviour<NGUIObjectPool>.Instance.ReleaseGameObject(obj.transform.gameObject);
            }else {
                Destroy(obj.transform.gameObject);
            }
        }

        public virtual void SelfDestroy() {
            Destory(transform.gameObject);
        }

        
		/**
		 * Positionを取得
		 */
		public Vector3 GetPosition() {
			return position;
		}

		/**
		 * PositionXをセット
		 */
		public virtual void SetPositionX(float x) {
			// Y and z are read from the live localPosition, not from the stored position field.
			SetPosition(x, CacheTransform.localPosition.y, CacheTransform.localPosition.z);
		}

		/**
		 * ポジションY
		 */
		public virtual void SetPositionY(float y) {
			SetPosition(CacheTransform.localPosition.x, y, CacheTransform.localPosition.z);
		}

		/**
		 * ポジションZ
		 */
		public virtual void SetPositionZ(float z) {
			SetPosition(CacheTransform.localPosition.x, CacheTransform.localPosition.y, z);
		}

		/**
		 * ポジション
		 */
		public virtual void SetPosition(float x, float y, float z) {
			SetPosition(new Vector3(x, y, z));
		}

		/**
		 * ポジション
		 */
		public virtual void SetPosition(Vector3 pos) {
			// GetPosition only mirrors values set through these setters.
			position = pos;
            CacheTransform.localPosition = position;
		}

		/**
		 * ポジション
		 */
		public void SetRotation(Vector3 rot) {
            // Euler angles in degrees, applied as a local rotation.
            CacheTransform.localRotation = Quaternion.Euler(rot.x, rot.y, rot.z);
		}

		/**
		 * スケール
		 */
		public void SetScale(float scale) {
			transform.localScale = new Vector3(scale, scale, scale);
		}
    }
}
