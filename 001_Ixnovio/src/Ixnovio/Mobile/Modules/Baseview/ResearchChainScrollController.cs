/*
 * Picks which of three chain RectTransforms the ScrollRect on the same GameObject scrolls: setting
 * one of the Active properties to true makes that chain the scroll content. The ScrollRect is
 * looked up in Awake, so setters called before then do nothing, and setting false changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class ResearchChainScrollController : MonoBehaviour
    {
        public RectTransform DefenseChain;
        public RectTransform ResourceChain;
        public RectTransform BaseChain;

        private ScrollRect _scrollRect;

        public bool DefenseChainActive { 
            // Always reads false, so a binding cannot find out which chain is currently shown; the
            // property only acts through its setter.
            get { return false; } 
            set
            {
                if (value == true && _scrollRect != null) _scrollRect.content = DefenseChain; 
            }
        }
        public bool ResourceChainActive { 
            get { return false; } 
            set
            {
                if (value == true && _scrollRect != null) _scrollRect.content = ResourceChain; 
            }
        }
        public bool BaseChainActive { 
            get { return false; } 
            set {
                if (value == true && _scrollRect != null) _scrollRect.content = BaseChain; 
            }
        }

        void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
        }
    }
}
