using System.ComponentModel;
using Ixnovio.Battle;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Health bar over a battle unit or building. The factory takes what has the health; the
    /// creator parents the bar to the model. It shows once the owner is hurt and hides when it
    /// dies.
    /// </summary>
    [Binding]
    public class HealthBarViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        private IBattleHasHealth _battleHasHealth;
        private BaseViewCamera _baseViewCamera;
        private float _lastHealthPercentage = -1f;
        private bool _lastIsShowing;

        public event PropertyChangedEventHandler PropertyChanged;

        [Inject]
        public void Inject(IBattleHasHealth battleHasHealth, BaseViewCamera baseViewCamera)
        {
            _battleHasHealth = battleHasHealth;
            _baseViewCamera = baseViewCamera;
        }

        /// <summary>
        /// Current over maximum health, 0 to 1: 30 of 120 gives 0.25.
        /// </summary>
        [Binding]
        public float HealthPercentage =>
            _battleHasHealth != null && _battleHasHealth.MaxHealth > 0 ? Mathf.Clamp01(_battleHasHealth.CurHealth / _battleHasHealth.MaxHealth) : 0f;

        [Binding]
        public bool IsShowing => _battleHasHealth != null && _battleHasHealth.IsAlive && HealthPercentage < 1f;

        /// <summary>
        /// Health changes by damage and by healing, so it is polled and a change is raised only
        /// when the value moved.
        /// </summary>
        private void Update()
        {
            float healthPercentage = HealthPercentage;
            if (healthPercentage != _lastHealthPercentage)
            {
                _lastHealthPercentage = healthPercentage;
                OnPropertyChanged(nameof(HealthPercentage));
            }

            bool isShowing = IsShowing;
            if (isShowing != _lastIsShowing)
            {
                _lastIsShowing = isShowing;
                OnPropertyChanged(nameof(IsShowing));
            }

            if (isShowing && _baseViewCamera != null)
            {
                // Billboard: the bar turns with the camera, so it is always seen face on.
                transform.rotation = _baseViewCamera.transform.rotation;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public class Factory : Factory<IBattleHasHealth, HealthBarViewModel> { }
    }
}
