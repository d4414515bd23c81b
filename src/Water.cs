/*
 * Animates the water's shared material each frame, swaying the texture offset sideways and
 * scrolling it downward, and applies the same offset to the bump map.
 */
using UnityEngine;
using SolsaVex;

public class Water : SystemBehaviour
{
    // Update is called once per frame
    void Update()
    {
        Vector2 mainTex = renderer.sharedMaterial.mainTextureOffset;
        // x swings within ±0.01 with a period of π seconds; y drops 0.001 per frame and wraps in
        // [0,1), about 33 seconds per cycle at 30 frames a second.
        mainTex.x = Mathf.Sin(Time.time * 2f) * 0.01f;
        mainTex.y = Mathf.Repeat(mainTex.y - 0.001f, 1f);
        // Writing to sharedMaterial changes every renderer that uses this material.
        renderer.sharedMaterial.mainTextureOffset = mainTex;
        renderer.sharedMaterial.SetTextureOffset("_BumpMap", mainTex);
    }
}
