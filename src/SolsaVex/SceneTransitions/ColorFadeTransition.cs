/*
 * Full-screen colour fade. After the first render a 32x32 texture is filled white once, and OnGUI
 * draws it tinted by FadeColor at fadeAlpha. OnFadeOut and OnFadeIn, called each frame by the
 * scene manager, advance CurrentTime, clamp it to TargetTime and interpolate alpha from 0 to 1 or
 * from 1 to 0.
 */
using UnityEngine;

namespace SolsaVex.SceneTransitions {
    public class ColorFadeTransition : SceneTransition {
        /// <summary>
        /// x, y and z are used as red, green and blue in 0 to 1.
        /// </summary>
        public Vector3 FadeColor;  // 画面の色。

        private Texture2D colorTexture;  // 色付き画面をつくるテクスチャ。
        private float fadeAlpha;  // 画面の透明度。
        private bool once;  // OnPostRenderでピクセルを白く塗りつぶした時にtrueに切り替えて再実行が走らないようにする用。

        void Awake() {
            colorTexture = new Texture2D(32, 32, TextureFormat.RGB24, false);
        }

        void OnPostRender () {
            if(once)
                    return;

            once = true;
            // The pixels read here are overwritten by the white fill straight after.
            colorTexture.ReadPixels(new Rect(0, 0, 32, 32), 0, 0, false);
            // i % 32 is the column and i / 32 the row: i = 33 sets (1, 1).
            for(int i = 0; i < 32 * 32; i++)
                colorTexture.SetPixel(i % 32, i / 32, Color.white);
            colorTexture.Apply();
        }

        /// <summary>
        /// The white 32x32 texture is stretched over the whole screen and tinted by FadeColor, with
        /// fadeAlpha as opacity.
        /// </summary>
        void OnGUI () {
            GUI.color = new Color(FadeColor.x, FadeColor.y, FadeColor.z, fadeAlpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), colorTexture);
        }
        
        /// <summary>
        /// フェードイン。
        /// </summary>
        public override void OnFadeIn() {
            CurrentTime += Time.deltaTime;
            if(TargetTime <= CurrentTime)
                CurrentTime = TargetTime;
            // With TargetTime 0.5 and CurrentTime 0.25, alpha is Lerp(1, 0, 0.5) = 0.5; the clamp
            // keeps the ratio at most 1, so IsFading turns false.
            fadeAlpha = Mathf.Lerp(1.0f, 0.0f, CurrentTime / TargetTime);
        }

        /// <summary>
        /// フェードアウト。
        /// </summary>
        public override void OnFadeOut() {
            CurrentTime += Time.deltaTime;
            if(TargetTime <= CurrentTime)
                CurrentTime = TargetTime;
            fadeAlpha = Mathf.Lerp(0.0f, 1.0f, CurrentTime / TargetTime);
        }
    }
}
