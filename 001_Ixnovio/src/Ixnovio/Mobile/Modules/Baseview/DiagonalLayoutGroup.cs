using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Ixnovio.Mobile.Modules.Baseview
{
/// <summary>
/// Lays out active children along a diagonal, centered on this rect, with sizes set as ratios of
/// the parent. It also runs in edit mode.
/// </summary>
[ExecuteInEditMode()]
public class DiagonalLayoutGroup : MonoBehaviour {
    public TextAnchor ChildAlignment;

    private RectTransform _rect;

    public bool FitToParentX;
    public bool FitToParetnY;

    [Range(0,1)]
    public float X_ParentRatio;
    [Range(0, 1)]
    public float Y_ParentRatio;
    /// <summary>
    /// Values set in the inspector are overwritten every frame by the computed spacing.
    /// </summary>
    public float X_Offset; // if we want to make them x or y agnostic
    public float Y_Offset; // if we want to make them x or y agnostic

    public bool OffsetLeft; //if this should go up and left, or down and right
    public bool OffsetDown; //if this should go up and left, or down and right


    [Tooltip("Base offset values on the size of the first child object")]
    //children of the group
    private List<Transform> _childTransforms = new List<Transform>();

    // Use this for initialization
    void Start () {
        _rect = GetComponent<RectTransform>();
	}

    // Update is called once per frame
    void LateUpdate () {
        // The child list is rebuilt every frame, so activating or deactivating a child takes
        // effect on the next LateUpdate.
        _childTransforms.Clear();
        if (_rect == null)
        {
            // Start does not run in edit mode, so the rect is fetched here if it is missing.
            _rect = GetComponent<RectTransform>();
        }
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy == true) 
            { 
                _childTransforms.Add(child);

                if (child.GetComponent<RectTransform>() != null)
                {
                    child.GetComponent<RectTransform>().sizeDelta = new Vector2(_rect.sizeDelta.x * X_ParentRatio, _rect.sizeDelta.y * Y_ParentRatio);
                }
                
            }

        }

        if (_childTransforms.Any())
        {
            // Spacing spreads the rest of the parent size over the gaps between children. For
            // example, with a width of 300, a ratio of 0.5 and 4 children, the spacing is 150 / 3
            // = 50. A single child gets a spacing of 0, which also avoids dividing by zero.
            X_Offset = _childTransforms.Count <= 1 ? 0f : (_rect.sizeDelta.x * (1 - X_ParentRatio)) / (_childTransforms.Count - 1);
            Y_Offset = _childTransforms.Count <= 1 ? 0f : (_rect.sizeDelta.y * (1 - Y_ParentRatio)) / (_childTransforms.Count - 1);
            
            // The first child is placed (count - 1) / 2 steps from the center, opposite to the
            // stepping direction, so the row is centered. With 4 children, that is 1.5 steps.
            float startPos = _childTransforms.Count - 1;
            startPos = startPos/2f;

            _childTransforms[0].localPosition = new Vector3((OffsetLeft ? X_Offset : -X_Offset)*startPos, (OffsetDown ? Y_Offset : -Y_Offset)*startPos);
        }
            
        if (_childTransforms.Count > 1)
        {
            for (int i = 1; i < _childTransforms.Count; i++)
            {
                _childTransforms[i].localPosition = _childTransforms[i - 1].localPosition + new Vector3((OffsetLeft ? -X_Offset : X_Offset), (OffsetDown ? -Y_Offset : Y_Offset));
            }
        }


    }
}
}
