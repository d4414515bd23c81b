/*
 * Base state whose subclasses receive their owner through RegisterEntity and override the empty
 * OnStart, OnUpdate and OnDestroy hooks.
 */
using UnityEngine;

namespace SolsaVex
{
		public class FSMState<T>
		{
				public string StateName;
				protected T entity;

				public void RegisterEntity (T entity)
				{
						this.entity = entity;
				}

				public virtual void OnStart ()
				{
				}

				public virtual void OnUpdate ()
				{
				}

				public virtual void OnDestroy ()
				{
				}
		}
}
