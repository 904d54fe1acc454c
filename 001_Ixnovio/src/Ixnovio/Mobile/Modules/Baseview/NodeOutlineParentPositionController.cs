/*
 * Every frame after movement, writes the local position of the transform three levels up into this
 * renderer's material as the _ParentPosition vector, with w set to zero.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class NodeOutlineParentPositionController : MonoBehaviour
    {
       private Material _mat;

	    private void Awake()
	    {
            _mat = GetComponent<Renderer>().material;
	    }

	    private void LateUpdate()
	    {
            Vector3 localPosition = transform.parent.parent.parent.localPosition;

            _mat.SetVector("_ParentPosition", new Vector4(localPosition.x, localPosition.y, localPosition.z));
        }

        private void Update()
        {
            
        }
    }
}
