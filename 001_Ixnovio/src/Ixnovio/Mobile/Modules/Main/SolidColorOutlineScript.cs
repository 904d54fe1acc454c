/*
 * Gives a UI Image a solid-colored outline: at Start it adds a child Image copying the parent's
 * sprite settings, switches the parent Image to OutlineMaterial, and attaches a SolidColorOutline
 * configured from the serialized color and distance. The public properties push new values to
 * those created objects, so changes before Start are only stored and take effect when Start
 * applies them. It needs an Image on the same GameObject.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
	public class SolidColorOutlineScript : MonoBehaviour
	{
		[SerializeField] private Color _outlineColor;
		[SerializeField] private Material _childMaterial;

		public Vector2 EffectDistance;
		public Material OutlineMaterial;
		private Image _newObjectImage;

		private SolidColorOutline _outlineComponent;

		public Color OutlineColor
		{
			get { return _outlineColor; }
			// Before Start _outlineComponent is null, so the value is only stored and Start copies
			// it over.
			set
			{
				_outlineColor = value;
				if (_outlineComponent != null)
					_outlineComponent.effectColor = value;
			}
		}

		public Material ChildMaterial
		{
			get { return _childMaterial; }
			set
			{
				_childMaterial = value;
				if (_newObjectImage != null)
					_newObjectImage.material = value;
			}
		}

		[UnityWeld.Binding.Binding]
		public Sprite BuildingShapeSprite
		{
			// Reads the child image, which exists only after Start has run.
			get { return _newObjectImage.sprite; }
			// Changes only the child image's sprite, not the parent Image's; a value set before
			// Start is dropped.
			set
			{
				if (_newObjectImage != null)
					_newObjectImage.sprite = value;
			}
		}

		/// <summary>
		/// Builds the child once; since it copies the parent Image's sprite at this moment, later
		/// sprite changes must go through BuildingShapeSprite.
		/// </summary>
		private void Start()
		{
			var outlineChild = new GameObject("OutlineChild");

			_newObjectImage = outlineChild.AddComponent<Image>();
			var buildingImage = gameObject.GetComponent<Image>();

			_newObjectImage.sprite = buildingImage.sprite;
			_newObjectImage.preserveAspect = buildingImage.preserveAspect;
			_newObjectImage.type = buildingImage.type;
			// The child does not take raycasts, so input still reaches the parent object.
			_newObjectImage.raycastTarget = false;
			_newObjectImage.material = ChildMaterial;

			outlineChild.transform.SetParent(transform);
			// As first sibling the child is drawn before the parent's other children, which stay
			// on top of it.
			outlineChild.transform.SetAsFirstSibling();
			outlineChild.transform.localPosition = Vector2.zero;

			var rectTransform = outlineChild.GetComponent<RectTransform>();
			// Anchors 0 to 1 with zero offsets stretch the child to fill the parent exactly.
			rectTransform.anchorMin = new Vector2(0.0f, 0.0f);
			rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
			rectTransform.offsetMin = new Vector2(0.0f, 0.0f);
			rectTransform.offsetMax = new Vector2(0.0f, 0.0f);
			rectTransform.localScale = Vector3.one;

			gameObject.GetComponent<Image>().material = OutlineMaterial;

			_outlineComponent = gameObject.AddComponent<SolidColorOutline>();

			// A Button on this object tints the child image instead of the outlined parent.
			if (gameObject.GetComponent<Button>() != null)
				gameObject.GetComponent<Button>().targetGraphic = _newObjectImage;

			_outlineComponent.effectColor = OutlineColor;
			_outlineComponent.effectDistance = EffectDistance;
		}
	}
}
