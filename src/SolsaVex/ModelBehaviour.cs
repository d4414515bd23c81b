/*
 * Base component for sprite-drawn objects. It fetches its Transform and SpriteRenderer on first
 * use and builds instances from prefabs already loaded into ResourceManager, either as fresh
 * copies or through ObjectPool. Destory returns pooled objects to the pool and destroys all
 * others. Every position setter goes through SetPosition(Vector3), which stores the value in
 * position and writes localPosition, so GetPosition returns the last value set, not the current
 * transform.
 */
using UnityEngine;

namespace SolsaVex {
    /// <summary>
    /// Model描画関連スーパークラス.
    /// </summary>
    public class ModelBehaviour : MonoBehaviour {
        /// <summary>
        /// Filled on first read of CacheTransform; the null check fetches it again if the stored
        /// reference compares as null.
        /// </summary>
        private Transform _transform;
        private SpriteRenderer _rendrer;


        /// <summary>
        /// The color.
        /// </summary>
        protected Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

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
        /// Same lazy lookup as CacheTransform; it stays null while no SpriteRenderer is attached,
        /// so every read retries GetComponent.
        /// </summary>
        public SpriteRenderer CacheRenderer {
            get {
                if(_rendrer == null)
                    _rendrer = GetComponent<SpriteRenderer>();
                return _rendrer;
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
            // The prefab must already be in ResourceManager's cache; otherwise Get asserts and
            // returns null.
            GameObject prefab = SingletonBehaviour<ResourceManager>.Instance.Get<GameObject>(prefab_file);
			Debug.Assert(prefab != null); // そんなファイルなかったよ！

            GameObject obj = null;
            if(is_pool) {
                // Pooled instances stay parented under the pool, so parent_transform is ignored
                // here, and is_donot_destroy only takes effect on this path.
                obj = SingletonBehaviour<ObjectPool>.Instance.GetGameObject(prefab);
                if(is_donot_destroy) {
                    DontDestroyOnLoad(obj);
                }
            }else{
                // A fresh copy is made at the origin, then moved under parent_transform;
                // is_donot_destroy has no effect here.
                obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.parent = parent_transform;
            }

			Debug.Assert(obj != null);

            return obj;
        }

        protected virtual void Init() {}

        /// <summary>
        /// Pool membership decides the outcome: objects tracked by ObjectPool are only deactivated
        /// for reuse, and anything else is destroyed, so results from either Create path can be
        /// passed here.
        /// </summary>
        public static void Destory(GameObject obj) {
            Debug.Log("Destory Model");
            if(SingletonBehaviour<ObjectPool>.Instance.IsContain(obj.transform.gameObject)) {
                Debug.Log("Object Pool");
                SingletonBehaviour<ObjectPool>.Instance.ReleaseGameObject(obj.transform.gameObject);
            }else {
                Destroy(obj.transform.gameObject);
            }
        }

        public virtual void SelfDestroy() {
            Destory(transform.gameObject);
        }

        public virtual void SetColor(Color col) {
            color = col;
            Debug.Assert(false);
        }

        public virtual Color GetColor() {
            return color;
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
			// The other two axes come from the live localPosition rather than from position, so
			// moves made directly on the transform are kept.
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
			// position matches localPosition only while every move goes through these setters.
			position = pos;
            CacheTransform.localPosition = position;
		}

		/**
		 * ポジション
		 */
		public void SetRotation(Vector3 rot) {
            CacheTransform.localRotation = Quaternion.Euler(rot.x, rot.y, rot.z);
		}

		/**
		 * スケール
		 */
		public void SetScale(float scale) {
			// Uniform scale: 2 gives (2, 2, 2).
			transform.localScale = new Vector3(scale, scale, scale);
		}

		public virtual void SetActive(bool sw) {
            // With a renderer, only drawing is toggled and the object's scripts keep running;
            // without one, the whole GameObject is switched on or off.
            if(transform.renderer) {
                transform.renderer.enabled = sw;
            }else{
                transform.gameObject.SetActive(sw);
            }
        }
    }
}
