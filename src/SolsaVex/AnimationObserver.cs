/*
 * Forwards animation events to one callback, with AnimationEnd sending the key "animation_end";
 * calls are dropped while no callback is set.
 */
using UnityEngine;
using System;

namespace SolsaVex
{
public class AnimationObserver : SystemBehaviour
{
	public Action<string> keyFrameNotify = null;

	public void KeyFrame(string key)
	{
		if(keyFrameNotify != null){
			keyFrameNotify(key);
		}
	}

	public void AnimationEnd()
	{
		if(keyFrameNotify != null){
			keyFrameNotify("animation_end");
		}
	}
}

}
