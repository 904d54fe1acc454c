/*
 * Moves a ScrollRect on the same GameObject back to a configured corner on demand.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixnovio.Mobile.Modules.Main
{
	public class ScrollRectResetter : MonoBehaviour
	{
		public enum ScrollStartPositionEnum
		{
			TopLeft,
			TopRight,
			BottomLeft,
			BottomRight
		}

		private ScrollRect _scrollRect;

		public ScrollStartPositionEnum ScrollStartPosition;

		/// <summary>
		/// The ScrollRect is looked up once here. ResetScrollPosition does nothing if called before
		/// Start or if the GameObject has no ScrollRect.
		/// </summary>
		private void Start()
		{
			_scrollRect = GetComponent<ScrollRect>();
		}

		public void ResetScrollPosition()
		{
			if (_scrollRect != null)
			{
				// Normalized positions run from 0 to 1: horizontal 0 is the left edge and vertical
				// 1 is the top, so TopLeft is (0, 1).
				switch (ScrollStartPosition)
				{
					case ScrollStartPositionEnum.TopLeft:
						_scrollRect.horizontalNormalizedPosition = 0f;
						_scrollRect.verticalNormalizedPosition = 1f;
						break;
					case ScrollStartPositionEnum.TopRight:
						_scrollRect.horizontalNormalizedPosition = 1f;
						_scrollRect.verticalNormalizedPosition = 1f;
						break;
					case ScrollStartPositionEnum.BottomLeft:
						_scrollRect.horizontalNormalizedPosition = 0f;
						_scrollRect.verticalNormalizedPosition = 0f;
						break;
					case ScrollStartPositionEnum.BottomRight:
						_scrollRect.horizontalNormalizedPosition = 1f;
						_scrollRect.verticalNormalizedPosition = 0f;
						break;
					// Values outside the enum behave like TopLeft.
					default:
						_scrollRect.horizontalNormalizedPosition = 0f;
						_scrollRect.verticalNormalizedPosition = 1f;
						break;
				}
			}
		}
	}
}
