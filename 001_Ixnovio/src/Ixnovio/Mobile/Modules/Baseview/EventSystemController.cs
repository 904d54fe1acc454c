/*
 * Keeps a reference to the scene's EventSystem and finds it by object name in Awake when none is
 * assigned. It can switch the system off and back on while keeping the selected object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using UnityEngine.UI;

namespace Ixnovio.Mobile.Modules.Baseview
{ 
	public class EventSystemController : MonoBehaviour
	{
		public EventSystem EventSystem;

		private GameObject _selectedGameObject;

		void Awake()
		{
			if(!EventSystem) EventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		}

		private void EnableEventSystem()
		{
			EventSystem.enabled = true;
			EventSystem.SetSelectedGameObject(_selectedGameObject);
		}

		private void DisableEventSystem()
		{
			// The selection is saved before disabling so that enabling can restore it.
			_selectedGameObject = EventSystem.currentSelectedGameObject;
			EventSystem.enabled = false;
		}
	}
}
