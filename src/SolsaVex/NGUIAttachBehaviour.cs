/*
 * Keeps an NGUI prefab instance over a 3D object on screen. CreateUISprite makes a holder
 * GameObject whose Awake finds the main camera, "UICamera" and "UIRoot". Init then instantiates
 * the prefab under the holder and moves the holder under the UI camera. Each Update projects the
 * tracked transform to screen space with the main camera, back into world space with the UI
 * camera, and into UIRoot's local space, then places the holder at that x and y.
 */
using UnityEngine;
using SolsaVex;

namespace SolsaVex {
    /// <summary>
    /// 3DのオブジェクトにNGUIを貼り付ける
    /// </summary>
    public class NGUIAttachBehaviour : SystemBehaviour {
        /// <summary>
        /// Hides the inherited gameObject, so inside this class the name means the prefab instance,
        /// not the holder that carries this component.
        /// </summary>
        public GameObject gameObject { get; private set; }
        private Camera camera;
        private Camera nguiCamera;
        private GameObject root;
        private Transform parentTransform;


        //------------------------------------------------------------------------------------------------------------


        public static NGUIAttachBehaviour CreateUISprite(Transform parent_transform, string ngui_prefab_file, string attach_object_name = "attachObject") {
            GameObject obj   = new GameObject(attach_object_name);
            // AddComponent runs Awake at once, so the cameras and root are found before Init uses
            // nguiCamera.
            NGUIAttachBehaviour component = obj.AddComponent<NGUIAttachBehaviour>();
            component.Init(parent_transform, ngui_prefab_file);
            return component;
        }
        
        public void Init(Transform parent_transform, string ngui_prefab_file) {
            GameObject prefab = SingletonBehaviour<ResourceManager>.Instance.Get<GameObject>(ngui_prefab_file);
			Debug.Assert(prefab != null); // そんなファイルなかったよ！
			gameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			Debug.Assert(gameObject != null);
            gameObject.transform.parent = transform;
            parentTransform = parent_transform;

            // Needs Awake to have found a "UICamera" object with a Camera component.
            transform.parent = nguiCamera.transform;
            transform.localScale = Vector3.one;
        }


        //--------------------------------------------------------------


        private void Awake() {
            camera = Camera.main;
            nguiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            root = GameObject.Find("UIRoot");
        }

        private void Update() {
            // Tracking stops once the prefab instance or the tracked transform is destroyed,
            // because Unity's null check treats destroyed objects as false.
            if(!gameObject)
                return;
            if(!parentTransform)
                return;

			Vector3 world_pos  = camera.WorldToScreenPoint(parentTransform.position);
			Vector3 screen_pos = nguiCamera.ScreenToWorldPoint(world_pos);
			Vector3 pos        = root.transform.InverseTransformPoint(screen_pos);
			           // Depth is dropped and only x and y follow the target.
			           transform.localPosition = new Vector3(pos.x, pos.y, 0);
        }
    }
}
