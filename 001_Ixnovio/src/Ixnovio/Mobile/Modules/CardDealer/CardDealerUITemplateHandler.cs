/*
 * At injection, matches the main UI's scale, pivot, position and size, moves this template's
 * children into the main UI's template container, then destroys itself.
 */
using Ixnovio.Mobile.Modules.Main;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.CardDealer {
	public class CardDealerUITemplateHandler : MonoBehaviour {
		[SerializeField] private Transform _templateTransform;

		[Inject]
		public void Inject(MainUIViewModel mainUIViewModel) {
			transform.localScale = mainUIViewModel.transform.localScale;
			gameObject.transform.GetComponent<RectTransform>().pivot = mainUIViewModel.GetComponent<RectTransform>().pivot;
			transform.position = mainUIViewModel.transform.position;
			gameObject.transform.GetComponent<RectTransform>().sizeDelta = mainUIViewModel.GetComponent<RectTransform>().sizeDelta;
			Transform parentTransform = mainUIViewModel.TemplateTransform;

			// Child 0 is taken each time because SetParent removes it from this list; with 3
			// children, index 0 is moved three times.
			for (int i = _templateTransform.childCount; i > 0; --i) {
				_templateTransform.GetChild(0).SetParent(parentTransform);
			}
			
			// By this point the children have been moved out, so destroying this object leaves
			// them intact.
			Destroy(gameObject);
		}
	}
}
