/*
 * Holds the bindable state of a loot crate screen: the loot type, the value against capacity,
 * inventory totals, the card name, the sprite and display flags. Each setter raises a change
 * notification for its own property and for every derived read-only property that reads it, so
 * bound views refresh the computed values too. Animator triggers are exposed as getter-only
 * bindable properties and are set through StartBubble, ShowResource and RemoveResource. The view
 * calls back through the bound methods OnNextTap, ResourceRemoved, BarHidden and CardDisplayed,
 * which re-raise them as C# events for subscribers.
 */
using UnityEngine;
using Ixnovio.Api.Poco;
using UnityWeld.Binding;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class LootCrateViewModel : ViewModel
    {

        private MapEntity _mapTower;
        private ItemTypeEnum _lootType;

        private int _lootValue;
        private int _totalLootInventory;
        private int _lootCapacity;

        private int _lootCount;
        private string _cardNameString;

        private Sprite _lootSprite;

        /// <summary>
        /// These events are raised only by the bound methods at the end of the class, and each
        /// raise is null-checked, so a call with no subscribers does nothing.
        /// </summary>
        public event LootCrateViewModelOnNextTapEventHandler OnNextTapEvent;
        public event LootCrateViewModelResourceRemovedEventHandler ResourceRemovedEvent;
        public event LootCrateViewModelBarHiddenEventHandler BarHiddenEvent;
        public event LootCrateViewModelCardDisplayedEventHandler CardDisplayedEvent;

        private bool _isCard;
        /// <summary>
        /// Each trigger is created once, starts false and is never replaced, so a binding to its
        /// getter-only property stays attached to the same instance for the view model's life.
        /// </summary>
        private AnimatorParameterTrigger _resourceEnterTrigger = new AnimatorParameterTrigger(false);
        private AnimatorParameterTrigger _resourceExitTrigger = new AnimatorParameterTrigger(false);
        private AnimatorParameterTrigger _removeBarTrigger = new AnimatorParameterTrigger(false);

        private AnimatorParameterTrigger _bubbleEnterTrigger = new AnimatorParameterTrigger(false);
        private AnimatorParameterTrigger _bubbleReturnTrigger = new AnimatorParameterTrigger(false);
        private bool _isNewCard;
        private bool _showBubble;

        public LootCrateViewModel()
        {
        }


        [Binding]
        public ItemTypeEnum LootType
        {
            get { return _lootType; }
            set {
                _lootType = value;
                OnPropertyChanged("LootType");
            }
        }

        [Binding]
        public int LootValue
        {
            get { return _lootValue; }
            set
            {
                // CardCountString and CardCanUpgrade both read LootValue, so they are notified
                // here as well as LootValue itself.
                _lootValue = value;
                OnPropertyChanged("LootValue");
                OnPropertyChanged("CardCountString");
                OnPropertyChanged("CardCanUpgrade");
            }
        }

        [Binding]
        public bool IsMaxed
        {
            // The comparison is inclusive, so a total equal to capacity counts as maxed; with a
            // capacity of 0, any non-negative total is maxed.
            get { return TotalLootInventory >= LootCapacity; }
        }

        [Binding]
        public int TotalLootInventory
        {
            get { return _totalLootInventory; }
            set
            {
                // IsMaxed depends on this total, so it is re-notified along with both inventory
                // properties.
                _totalLootInventory = value;
                OnPropertyChanged("TotalLootInventory");
                OnPropertyChanged("TotalLootInventoryInt");
                OnPropertyChanged("IsMaxed");
            }
        }

        [Binding]
        public int TotalLootInventoryInt
        {
            get
            {
                // Returns the same value as TotalLootInventory; the setter above notifies both
                // names so bindings to either refresh together.
                return TotalLootInventory;
            }
        }

        [Binding]
        public int LootCapacity
        {
            get { return _lootCapacity; }
            set
            {
                // LootCapacity is the divisor side of CardCountString, the threshold for
                // CardCanUpgrade and the limit for IsMaxed, so all three are notified.
                _lootCapacity = value;
                OnPropertyChanged("LootCapacity");
                OnPropertyChanged("CardCountString");
                OnPropertyChanged("CardCanUpgrade");
                OnPropertyChanged("IsMaxed");
            }
        }

        [Binding]
        public int LootCount
        {
            get { return _lootCount; }
            set
            {
                _lootCount = value;
                OnPropertyChanged("LootCount");
            }
        }

        [Binding]
        public string CardCountString
        {
            // For example, LootValue 8 and LootCapacity 10 give "8/10".
            get { return string.Format("{0}/{1}", LootValue, LootCapacity); }
        }

        [Binding]
        public bool CardCanUpgrade
        {
            // The comparison is inclusive: 10 of 10 can upgrade, while 9 of 10 cannot.
            get { return LootValue >= LootCapacity; }
        }

        [Binding]
        public string CardNameString
        {
            get { return _cardNameString; }
            set
            {

                _cardNameString = value;
                OnPropertyChanged("CardNameString");
            }
        }

        [Binding]
        public Sprite LootSprite
        {
            get { return _lootSprite; }
            set
            {
                _lootSprite = value;
                OnPropertyChanged("LootSprite");
            }
        }

        [Binding]
        public bool IsCard
        {
            get { return _isCard; }
            set
            {
                _isCard = value;
                OnPropertyChanged("IsCard");
            }
        }

        [Binding]
        public bool IsNewCard
        {
            get { return _isNewCard; }
            set
            {
                _isNewCard = value;
                OnPropertyChanged("IsNewCard");
            }
        }

        [Binding]
        public bool ShowBubble
        {
            get { return _showBubble; }
            set
            {
                _showBubble = value;
                OnPropertyChanged("ShowBubble");
            }
        }

        [Binding]
        public AnimatorParameterTrigger ResourceEnterTrigger
        {
            get { return _resourceEnterTrigger; }
        }

        [Binding]
        public AnimatorParameterTrigger ResourceExitTrigger
        {
            get { return _resourceExitTrigger; }
        }

        [Binding]
        public AnimatorParameterTrigger RemoveBarTrigger
        {
            get { return _removeBarTrigger; }
        }

        [Binding]
        public AnimatorParameterTrigger BubbleEnterTrigger
        {
            get { return _bubbleEnterTrigger; }
        }

        [Binding]
        public AnimatorParameterTrigger BubbleReturnTrigger
        {
            get { return _bubbleReturnTrigger; }
        }

        /// <summary>
        /// Sets the bubble enter trigger, which the bound animator parameter picks up; ShowResource
        /// and RemoveResource work the same way for the resource triggers.
        /// </summary>
        public void StartBubble()
        {
            BubbleEnterTrigger.Set();
        }

        public void ShowResource()
        {
            ResourceEnterTrigger.Set();
        }

        public void RemoveResource()
        {
            ResourceExitTrigger.Set();
        }

        public void SetLootCrate (MapEntity mapTower)
        {
            _mapTower = mapTower;
        }

        [Binding]
        public void OnNextTap()
        {
            if (OnNextTapEvent != null) OnNextTapEvent();
        }

        [Binding]
        public void ResourceRemoved()
        {
            if (ResourceRemovedEvent != null) ResourceRemovedEvent();
        }

        [Binding]
        public void BarHidden()
        {
            if (BarHiddenEvent != null) BarHiddenEvent();
        }

        [Binding]
        public void CardDisplayed()
        {
            if (CardDisplayedEvent != null) CardDisplayedEvent();
        }
    }
}
