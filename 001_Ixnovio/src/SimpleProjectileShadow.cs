/*
 * Keeps a projectile's shadow unrotated at height 3, directly below its parent's X/Z position.
 */
using UnityEngine;

public class SimpleProjectileShadow : MonoBehaviour
{
	void Update ()
	{
	    transform.LookAt(Vector3.up);
	    transform.rotation = Quaternion.identity;
        transform.position = new Vector3(transform.parent.position.x, 3, transform.parent.position.z);
	}
}
