using Ixnovio.Mobile.UI;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// The three battle stars, shared by the in-battle HUD (BattleViewModel) and the result screen
    /// (VictoryViewModel); the handlers copy the HUD's stars onto the result screen.
    /// </summary>
    [Binding]
    public abstract class BattleStarsViewModel : ViewModel
    {
        private bool _firstStarIsLit;
        private bool _secondStarIsLit;
        private bool _thirdStarIsLit;

        [Binding]
        public bool FirstStarIsLit
        {
            get => _firstStarIsLit;
            set
            {
                _firstStarIsLit = value;
                OnPropertyChanged(nameof(FirstStarIsLit));
            }
        }

        [Binding]
        public bool SecondStarIsLit
        {
            get => _secondStarIsLit;
            set
            {
                _secondStarIsLit = value;
                OnPropertyChanged(nameof(SecondStarIsLit));
            }
        }

        [Binding]
        public bool ThirdStarIsLit
        {
            get => _thirdStarIsLit;
            set
            {
                _thirdStarIsLit = value;
                OnPropertyChanged(nameof(ThirdStarIsLit));
            }
        }

        /// <summary>
        /// Puts out all three stars; the next battle reuses the same view model.
        /// </summary>
        public virtual void ResetView()
        {
            FirstStarIsLit = false;
            SecondStarIsLit = false;
            ThirdStarIsLit = false;
        }
    }
}
