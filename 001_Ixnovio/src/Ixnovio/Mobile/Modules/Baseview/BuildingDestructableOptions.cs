/*
 * Tuning asset read by BuildingDestructable: dust prefab, collapse duration and sideways shake
 * scale.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview {
    [CreateAssetMenu(menuName = "ScriptableObjects/Baseview/BuildingDestructableOptions")]
    public class BuildingDestructableOptions : ScriptableObject {
        public ParticleSystem DustParticles;
        public float CollapseTime;
        public float MovementScale;
    }
}
