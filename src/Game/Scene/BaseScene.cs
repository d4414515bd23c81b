/*
 * Falls back to the scene's main camera in Start when no camera has been assigned.
 */
using UnityEngine;

namespace Game.Scene
{
	public class BaseScene : GameBehaviour
	{
		public Camera cameraObject;

		protected virtual void Start()
		{
			if (this.cameraObject == null)
			{
				this.cameraObject = Camera.main;
			}
		}
	}
}
