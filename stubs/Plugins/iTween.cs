// Stand-in for the iTween animation plug-in: RotateTo handed on to the DOTween stand-in.
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public static class iTween
{
    public enum EaseType { easeOutCirc }
    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }
    public static void RotateTo(GameObject target, Hashtable args)
    {
        Vector3 e = target.transform.localEulerAngles;
        if (args.ContainsKey("y")) e.y = Convert.ToSingle(args["y"]);
        // Turns local angles, linear by default; iTween defaults to world angles, easeOutExpo.
        target.transform.DOLocalRotate(e, args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f)
            .SetEase(args["easetype"] is EaseType.easeOutCirc ? Ease.OutCirc : Ease.Linear);
    }
}
