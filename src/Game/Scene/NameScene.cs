/*
 * Scene behaviour whose Start, Update and ClickOk handlers are all empty.
 */
using SolsaVex;
using UnityEngine;

namespace Game.Scene
{
	public class NameScene : SystemBehaviour
	{
		private void Start()
		{
		}

		private void Update()
		{
		}

		private void ClickOk()
		{
		}
	}
}
