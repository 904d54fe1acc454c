/*
 * Moves a troop card from where it is first shown into the slot of its matching entry in a
 * horizontally scrolling recruit list. Setting NewTroop stretches the card over its home parent
 * and fires the show animation. It also centres the matching entry in the list and records the
 * card's offset from a helper rect placed over that entry. StartExitAnimation then lets Update
 * shrink that offset to zero along CardMovement over TimeToMove seconds, after which the card
 * returns under its home parent and the settle animation fires. NewTroop must get a non-None value
 * before StartExitAnimation, since the transform, parent and offsets are captured there.
 */
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Time;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class NewTroopCardController : MonoBehaviour
    {
        public GameObject NewRecruit;
        public GameObject RecruitListParentGO;

        [Range(0.25f, 2f)]
        public float TimeToMove;

        public AnimationCurve CardMovement;

        /// <summary>
        /// Home parent of the card, taken from its parent the first time NewTroop is set; the card
        /// goes back here after each move.
        /// </summary>
        private Transform _newCardParent;
        private RectTransform _rectTransform;
        private Animator _newTroopAnimator;
        private UnityEngine.UI.ScrollRect _recruitListScrollRect;
        /// <summary>
        /// Helper rect created once and reused; it sits under the home parent with the world rect
        /// of the target list entry, and holds the card while it moves.
        /// </summary>
        private RectTransform _newRecruitParent;

        private bool _moveCard;
        /// <summary>
        /// Card offsets from filling the helper at the start of a move; Update interpolates these
        /// to zero.
        /// </summary>
        private Vector2 _oldSizeDelta;
        private Vector2 _oldAnchoredPosition;
        private float _currentTime;

        private ITime _time;

        private TroopTypeEnum _newTroop;
        /// <summary>
        /// Setting None is ignored, so the card stays where it is; any other value resets the card
        /// to fill its original parent and restarts the show animation.
        /// </summary>
        public TroopTypeEnum NewTroop
        {
            get { return _newTroop; }
            set
            {
                if (value != TroopTypeEnum.None)
                {
                    _newTroop = value;

                    // Skips capture while the card is still inside the helper, as when NewTroop is
                    // set again before a move ends, so the helper never becomes the home parent.
                    if (_newCardParent == null && NewRecruit.transform.parent != _newRecruitParent)
                    {
                        _newCardParent = NewRecruit.transform.parent;
                    }

                    if (_rectTransform == null)
                    {
                        _rectTransform = NewRecruit.GetComponent<RectTransform>();
                    }

                    _rectTransform.SetParent(_newCardParent);
                    _rectTransform.anchorMin = new Vector2(0, 0);
                    _rectTransform.anchorMax = new Vector2(1, 1);
                    _rectTransform.pivot = new Vector2(0.5f, 0.5f);
                    _rectTransform.anchoredPosition = new Vector2(0, 0);
                    _rectTransform.sizeDelta = Vector2.zero;

                    if (_newTroopAnimator == null)
                    {
                        _newTroopAnimator = GetComponent<Animator>();
                    }

                    _newTroopAnimator.SetTrigger("ShowTroop");

                    SetNewRecruitParent();
                }
            }
        }

        [Inject]
        public void Inject(ITime time)
        {
            _time = time;
        }

        public void Update()
        {
            if (_moveCard)
            {
                // The curve is sampled at elapsed / TimeToMove, e.g. 0.1 s into a 0.5 s move
                // samples 0.2; once elapsed passes TimeToMove the else branch snaps the card onto
                // the helper and resets the timer.
                if (_currentTime <= TimeToMove)
                {
                    _currentTime += _time.DeltaTime;
                    _rectTransform.anchoredPosition = Vector2.Lerp(_oldAnchoredPosition,
                        new Vector2(0, 0), CardMovement.Evaluate(_currentTime / TimeToMove));
                    _rectTransform.sizeDelta = Vector2.Lerp(_oldSizeDelta, Vector2.zero,
                        CardMovement.Evaluate(_currentTime / TimeToMove));
                }
                else
                {
                    _moveCard = false;

                    _rectTransform.anchoredPosition = new Vector2(0, 0);
                    _rectTransform.sizeDelta = Vector2.zero;

                    _currentTime = 0;

                    // Transform.SetParent keeps world position by default, so the card stays where
                    // it landed while moving back under its home parent.
                    NewRecruit.transform.SetParent(_newCardParent);
                    _newTroopAnimator.SetTrigger("SettleCard");
                }
            }
        }

        public void StartExitAnimation()
        {
            // The animator is cached only once NewTroop has been set.
            _newTroopAnimator?.SetTrigger("Exit");
            _moveCard = true;
        }

        private void SetNewRecruitParent()
        {
            // When no marker matches NewTroop, no scrolling, helper or offsets are set up.
            GameObject troopParentGO = RecruitListParentGO.GetComponentsInChildren<RecruitListEntryMarker>()
                .FirstOrDefault(recruit => recruit.TroopType == NewTroop)?.gameObject;

            if (troopParentGO != null)
            {
                int troopParentSiblingIndex = troopParentGO.transform.GetSiblingIndex();
                int troopParentSiblingCount = troopParentGO.transform.parent.childCount;

                SetScrollPosition(troopParentSiblingIndex, troopParentSiblingCount);

                if (_newRecruitParent == null)
                {
                    _newRecruitParent = new GameObject("TargetRectTransform").AddComponent<RectTransform>();
                }

                // Stretching the helper inside the entry gives it the entry's rect; moving it to
                // the home parent keeps that world rect, so its offsets now describe the entry in
                // the home parent's space.
                _newRecruitParent.SetParent(troopParentGO.transform);
                _newRecruitParent.anchorMin = new Vector2(0, 0);
                _newRecruitParent.anchorMax = new Vector2(1, 1);
                _newRecruitParent.pivot = new Vector2(0.5f, 0.5f);
                _newRecruitParent.anchoredPosition = new Vector2(0, 0);
                _newRecruitParent.sizeDelta = Vector2.zero;

                _newRecruitParent.SetParent(_newCardParent);
                _newRecruitParent.localScale = Vector3.one;
                // The card keeps its world rect when moved into the helper, so its sizeDelta and
                // anchoredPosition then hold how far it is from filling the helper.
                NewRecruit.transform.SetParent(_newRecruitParent);

                _rectTransform.anchorMin = new Vector2(0, 0);
                _rectTransform.anchorMax = new Vector2(1, 1);
                _rectTransform.pivot = new Vector2(0.5f, 0.5f);

                _oldSizeDelta = _rectTransform.sizeDelta;
                _oldAnchoredPosition = _rectTransform.anchoredPosition;
            }
        }

        private void SetScrollPosition(int selectedIndex, int listCount)
        {
            if (RecruitListParentGO == null)
            {
                return;
            }

            if (_recruitListScrollRect == null)
            {
                _recruitListScrollRect = RecruitListParentGO.GetComponentInParent<UnityEngine.UI.ScrollRect>();
            }

            if (_recruitListScrollRect == null)
            {
                Debug.Log("No ScrollRect in list parents");
                return;
            }

            DynamicGridLayoutGroup recruitListGridLayoutGroup =
                _recruitListScrollRect.content.gameObject.GetComponent<DynamicGridLayoutGroup>();

            var paddingLeft = recruitListGridLayoutGroup.padding.left;
            // The extra 0.1f is just to prevent from flooring to pass a barrier value.
            int layoutSize = Mathf.RoundToInt((RecruitListParentGO.transform.childCount - 1) / 2f + 0.1f);
            // Items are counted in columns of two: index 0 gives 0.6 and index 1 gives 1.1, both
            // column 1; index 2 gives 1.6, column 2. Without the 0.1, Mathf.RoundToInt sends exact
            // halves to the even integer.
            int itemIndex = Mathf.RoundToInt((selectedIndex + 1) / 2f + 0.1f);
            var cellWidth = recruitListGridLayoutGroup.cellSize.x;
            var spacing = recruitListGridLayoutGroup.spacing.x;
            var viewportWidth = _recruitListScrollRect.viewport.rect.width;
            var paddingRight = recruitListGridLayoutGroup.padding.right;
            // Numerator is the offset that centres the column: its right edge, minus half a cell
            // and half the viewport. Denominator is content width minus viewport width. E.g.
            // padding 10 each side, cell 100, spacing 20, viewport 300, 5 columns, column 3: (10 +
            // 360 - 20 - 200) / (20 + 600 - 20 - 300) = 0.5.
            _recruitListScrollRect.horizontalNormalizedPosition =
                Mathf.Clamp01((paddingLeft +
                               (              itemIndex           * (cellWidth + spacing)) -
                               spacing - 0.5f *  (cellWidth + viewportWidth)) /
                              (paddingRight +
                               paddingLeft +
                               (layoutSize * (cellWidth + spacing)) -
                               spacing - viewportWidth));
        }
    }
}
