/*
 * On Start, sets the render queue of this object's renderer and its direct children's renderers to
 * _RenderQueue (default 4000), so they draw after materials with lower queue values.
 */
using UnityEngine;

namespace SolsaVex {
    public class RenderFrontThanNGUI : SystemBehaviour{
        [SerializeField]int _RenderQueue = 4000;
        
        void Start() {
            if(renderer != null) {
                // Reading renderer.material gives this renderer its own material copy, so the
                // shared material's queue is left unchanged.
                renderer.material.renderQueue = _RenderQueue;
            }

            Transform transform = base.transform;
            // Only direct children; deeper descendants keep their queue.
            for(int i = 0; i < transform.childCount; i++) {
                if(transform.GetChild(i).gameObject.renderer != null) {
                    transform.GetChild(i).gameObject.renderer.material.renderQueue = _RenderQueue;
                }
            }
        }
    }
}
