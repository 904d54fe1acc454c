/*
 * Empty MonoBehaviour with only a parameterless constructor and no behaviour of its own.
 */
using UnityEngine;

public class PitchRotationMarker : MonoBehaviour {

    public PitchRotationMarker() {
    }

}
