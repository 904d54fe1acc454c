/*
 * Extends the default building controller by grabbing a particle system from the building model
 * after a model update and playing it on request.
 */
using UnityEngine;
using Zenject;
namespace Ixnovio.Mobile.Modules.Baseview
{
    public class SentryPostBuildingController : DefaultBaseBuildingController
    {
        private ParticleSystem _spawnFire;
        public override void UpdateModel()
        {
            base.UpdateModel();
            if (_spawnFire == null)
            {
                _spawnFire = _buildingGameObject.GetComponentInChildren<ParticleSystem>();
            }
        }
        public void StartFire()
        {
            // Does nothing while the effect is already playing, so repeated calls don't restart
            // it.
            if (_spawnFire != null && !_spawnFire.isPlaying)
            {
                _spawnFire.Play();
            }    
        }
    }
}
