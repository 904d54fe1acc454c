/*
 * Places this UI element over a world-space transform as seen by the card dealer camera, once in
 * Awake. The camera must already be injected by then, and later movement of _worldPos is not
 * followed.
 */
using Ixnovio.Communication.Protobuf;
using UnityEngine;
using UnityWeld.Binding;
using UnityEngine.UI;
using Zenject;

namespace Ixnovio.Mobile.Modules.CardDealer {
	[RequireComponent(typeof(RectTransform))]
	public class CanvasPosToWorldPos : MonoBehaviour {
		[SerializeField] private Transform _worldPos;
		private CardDealerCamera _cardDealerCamera;
		private RectTransform _rectT;

		[Inject]
		void Inject(CardDealerCamera cardDealerCamera) {
			_cardDealerCamera = cardDealerCamera;
		}

		void Awake() {
			_rectT = GetComponent<RectTransform>();
			Vector3 newPos = _cardDealerCamera.GetComponent<Camera>().WorldToScreenPoint(_worldPos.position);
			_rectT.position = newPos;
		}
	}
}
