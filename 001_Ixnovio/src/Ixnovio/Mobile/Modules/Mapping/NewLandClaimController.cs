/*
 * Runs the new-land-claim tutorial. ShowDialog shows two character text pages. When they are
 * dismissed, it clears the LandClaimUnlocked alert icon, reparents this object under
 * LandClaimButtonIcon with stretch anchors, records its starting position and size, fires
 * MappingState.Default and starts the move. Update then eases the anchored position and the size
 * toward zero over TimeToMove seconds along the Movement curve. At the end it snaps to the final
 * values, clears the land claim button's tutorial flag and deactivates the object. Dependencies
 * arrive through Inject, and the RectTransform is cached in Awake.
 */
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI.DialogService;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
	public class NewLandClaimController : MonoBehaviour
	{
        public GameObject LandClaimButtonIcon;
        /// <summary>
        /// Evaluated at normalised time (elapsed / TimeToMove), and the result is used as the lerp
        /// factor; Vector2.Lerp clamps that factor to 0..1.
        /// </summary>
        public AnimationCurve Movement;
        private RectTransform _rectTransform;

        /// <summary>
        /// Set only when the dialog completes and cleared when the move finishes; it gates all the
        /// work in Update.
        /// </summary>
        private bool _moveIcon;

        /// <summary>
        /// Reset to 0 at the end of each move, so a later move starts from the beginning.
        /// </summary>
        private float _currentTime;

        private Vector2 _oldAnchoredPosition;
        private Vector2 _oldSizeDelta;

        /// <summary>
        /// The inspector range keeps the duration between 0.25 and 2 seconds, which also keeps the
        /// divisor in Update above zero.
        /// </summary>
        [Range(0.25f,2)]
        public float TimeToMove;

        private ITime _time;

        private MappingStateSignal _mappingStateSignal;
        /// <summary>
        /// Lazy, so the button view model is resolved only when the move ends and Value is read.
        /// </summary>
        Lazy<LandClaimButtonViewModel> _landClaimButtonViewModel;
        IDialogService _dialogService;
        IAlertIconService _alertIconService;


        public NewLandClaimController()
        {

        }

        [Inject]
        public void Inject(ITime time, MappingStateSignal mappingStateSignal, Lazy<LandClaimButtonViewModel> landClaimButtonViewModel, IDialogService dialogService, IAlertIconService alertIconService)
        {
            _time = time;
            _mappingStateSignal = mappingStateSignal;
            _landClaimButtonViewModel = landClaimButtonViewModel;
            _dialogService = dialogService;
            _alertIconService = alertIconService;
        }

        public void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
           
        }
        public void Update()
        {
            if (_moveIcon)
            {
                // The time advances before it is evaluated, so the last animated frame can pass a
                // normalised time slightly above 1. For example, with TimeToMove 1, 0.99 plus a
                // 0.02 frame gives 1.01; the following frame takes the else branch.
                if (_currentTime < TimeToMove)
                {
                    _currentTime += _time.DeltaTime;
                    _rectTransform.anchoredPosition = Vector2.Lerp(_oldAnchoredPosition, new Vector2(0, 0), 
                                                        Movement.Evaluate(_currentTime / TimeToMove));
                    _rectTransform.sizeDelta = Vector2.Lerp(_oldSizeDelta, Vector2.zero, Movement.Evaluate(_currentTime / TimeToMove));
                }
                else
                {
                    // Snaps to exactly zero, because frame-sized steps rarely land on the end
                    // values.
                    _moveIcon = false;
                    _rectTransform.anchoredPosition = new Vector2(0, 0);
                    _rectTransform.sizeDelta = Vector2.zero;
                    _currentTime = 0;
                    _landClaimButtonViewModel.Value.ShowingNewLandClaimTutorial = false;
                    // Deactivating the object stops Update, so the move cannot repeat unless
                    // ShowDialog runs again.
                    gameObject.SetActive(false);
                }
            }
        }

        public void ShowDialog()
        {

            // The first page sets the character and layout fields; the second sets only Text and
            // keeps the defaults for the rest.
            List<CharacterTextPage> characterText = new List<CharacterTextPage>()
                {
                    new CharacterTextPage()
                    {
                        FullScreenPress           = true,
                        LeftCharacterActive       = true,
                        LeftCharacterPortrait     = CharacterPortraitEnum.ElderTreeDefault,
                        Position                  = 0f,
                        RightCharacterActive      = false,
                        RightCharacterSpeaking    = false,
                        Text                      = "As you upgrade your <color=orange>Great Hall</color>, you earn more rights to claim land. " +
                                                    "These extra land claims can be used to <color=orange>build outposts</color>."
                },
                new CharacterTextPage()
                {
                    Text                      = "Place your <color=orange>outposts carefully</color>. Other players can loot your resources when they are in the area!"
                }
            };

            _dialogService.ShowCharacterText(characterText.ToArray()).Done(() =>
            {
                // Adds a RectTransform if Awake did not cache one, because the move works only on
                // RectTransform properties.
                if (_rectTransform == null)
                {
                    _rectTransform = gameObject.AddComponent<RectTransform>();
                }
                _moveIcon = true;
           
                _alertIconService.DismissAlertIcons(new List<AlertTypeEnum> { AlertTypeEnum.LandClaimUnlocked });

                // SetParent keeps the world placement by default. The stretch anchors and centred
                // pivot then mean that a zero anchoredPosition and a zero sizeDelta make this rect
                // fill the icon exactly, and that is what Update animates toward.
                transform.SetParent(LandClaimButtonIcon.transform);
                _rectTransform.anchorMin = new Vector2(0, 0);
                _rectTransform.anchorMax = new Vector2(1, 1);
                _rectTransform.pivot = new Vector2(0.5f, 0.5f);
                // Captured after the anchors change, because these are the start values that
                // Update lerps from.
                _oldSizeDelta = _rectTransform.sizeDelta;
                _oldAnchoredPosition = _rectTransform.anchoredPosition;

                _mappingStateSignal.Fire(MappingState.Default);
            });

        }
    }

}
