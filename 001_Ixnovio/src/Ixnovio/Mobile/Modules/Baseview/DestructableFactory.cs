/*
 * Generic Zenject factory that resolves the concrete type bound to TDestructable and adds it as a
 * component to the given GameObject.
 */
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
	public class DestructableFactory<TDestructable> : IFactory<GameObject, TDestructable> where TDestructable : IDestructable {
		private readonly DiContainer _container;
	
		[Inject]
		public DestructableFactory(DiContainer container) {
			_container = container;
		}

		public TDestructable Create(GameObject param)
		{
			// Resolving the binding lets an interface map to a concrete MonoBehaviour type that
			// can be added as a component.
			var type = _container.ResolveType(typeof(TDestructable));
			var comp = _container.InstantiateComponent(type, param);
			return (TDestructable) (comp as IDestructable);
		}
	}
}
