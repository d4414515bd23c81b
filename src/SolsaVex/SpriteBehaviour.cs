/*
 * Sets a sprite's colour by storing it and passing it to the cached renderer.
 */
using UnityEngine;

namespace SolsaVex {
    /// <summary>
    /// Sprite描画関連スーパークラス.
    /// </summary>
    public class SpriteBehaviour : ModelBehaviour {
        public override void SetColor(Color col) {
            color = col;
            CacheRenderer.color = col;
        }
    }
}
