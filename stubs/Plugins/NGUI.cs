// Stand-in for the NGUI user-interface plug-in: the widgets src/ uses, keeping their state and drawing nothing.
using UnityEngine;

public class UILabel : MonoBehaviour { public string text; }
public class UIInput : MonoBehaviour { public string value; }
public class UISprite : MonoBehaviour { public string spriteName; }
/// <summary>
/// Never set here, so always null; NGUI sets it during a button's click handlers.
/// </summary>
public class UIButton : MonoBehaviour { public static UIButton current; }
public class UIEventTrigger : MonoBehaviour { public static UIEventTrigger current; }

public class UITweener : MonoBehaviour
{
    public int tweenGroup;
    public float tweenFactor;
    public float duration = 1;
    float dir;
    public void Play(bool forward) { dir = forward ? 1 : -1; }
    void Update()
    {
        if (dir == 0) return;
        tweenFactor = Mathf.Min(1, Mathf.Max(0, tweenFactor + (duration > 0 ? dir * Time.deltaTime / duration : dir)));
        if (tweenFactor == (dir > 0 ? 1 : 0)) dir = 0;
    }
}
