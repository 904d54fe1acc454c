using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;


namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    ///     View Model for the enemy outpost that display data about the enemy player
    /// </summary>
    [Binding]
    public class EnemyOutpostViewModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// This default text shows until InfoText is set.
        /// </summary>
        private string _infoText = "You have discovered another players outpost!\nSteal their resources?";
        
        private ItemTypeEnum _resourceType;
        private float _resourceAmount;
        private int _inventoryAmount;
        private int _maxInventoryAmount;
        private string _outpostType;
        private Sprite _enemyProfilePicture;
        private string _username;
        private bool _hasNoResources;
        private bool _hasShield;
        private bool _hasResearch;
        private bool _hasGhLevel;
        private bool _isAtMaxCapacity;

        private readonly AnimatorParameterTrigger _collectResourceTrigger = new AnimatorParameterTrigger(false);
        private readonly AnimatorParameterTrigger _removeResourceBarTrigger = new AnimatorParameterTrigger(false);
        private readonly AnimatorParameterTrigger _returnDeatilsTrigger = new AnimatorParameterTrigger(false);
        #endregion

        #region Constructors

        public EnemyOutpostViewModel()
        {

        }
        #endregion

        #region Properties

        /// <summary>
        ///     The type of resource that is in the enemy outpost
        /// </summary>
        [Binding]
        public ItemTypeEnum ResourceType
        {
            get { return _resourceType; }
            set
            {
                _resourceType = value;
                OnPropertyChanged("ResourceType");
            }
        }

        /// <summary>
        ///     The amount of resources in the enemy outpost
        /// </summary>
        [Binding]
        public float ResourceAmount
        {
            get { return _resourceAmount; }
            set
            {
                _resourceAmount = value;
                OnPropertyChanged("ResourceAmount");
            }
        }

        /// <summary>
        /// CanRaid is computed from five flags, and each flag's setter raises CanRaid's change. A
        /// new condition added here needs its setter to raise "CanRaid" too, or the bound raid
        /// button goes stale.
        /// </summary>
        [Binding]
        public bool CanRaid
        {
            get { return HasResearch && !HasShield && HasGhLevel && !IsAtMaxCapacity && !HasNoResources; }
        }

        /// <summary>
        /// The amount of resources in the player inventory
        /// </summary>
        [Binding]
        public int InventoryAmount
        {
            get { return _inventoryAmount; }
            set
            {
                _inventoryAmount = value;
                OnPropertyChanged("InventoryAmount");
                // IsMaxed depends on both inventory values, so each of their setters notifies it.
                OnPropertyChanged("IsMaxed");
            }
        }

        /// <summary>
        /// The maximum amount in the player inventory
        /// </summary>
        [Binding]
        public int MaxInventoryAmount
        {
            get { return _maxInventoryAmount; }
            set
            {
                _maxInventoryAmount = value;
                OnPropertyChanged("MaxInventoryAmount");
                OnPropertyChanged("IsMaxed");
            }
        }

        [Binding]
        public bool IsMaxed
        {
            // True when both values are still 0 (0 >= 0). A fresh instance therefore reads as
            // maxed until the amounts are set.
            get { return InventoryAmount >= MaxInventoryAmount; }
        }

        /// <summary>
        ///     The type fo the outpost (iron mine, stone mine, wood mine etc.)
        /// </summary>
        [Binding]
        public string OutpostType
        {
            get { return _outpostType; }
            set
            {
                _outpostType = value;
                OnPropertyChanged("OutpostType");
            }
        }

        /// <summary>
        ///     The profile picture of the enemy player
        /// </summary>
        [Binding]
        public Sprite EnemyProfilePicture
        {
            get
            {
                // The getter never returns null. When no picture is set, it builds a 1x1 fully
                // transparent sprite once and caches it. Setting null makes the next get build a
                // new one.
                if (_enemyProfilePicture == null)
                {
                    // Alpha8 with a single pixel and no mipmaps keeps the placeholder texture as
                    // small as possible.
                    var texture = new Texture2D(1, 1, TextureFormat.Alpha8, false);
                    texture.SetPixel(0, 0, new Color(0, 0, 0, 0));
                    texture.Apply();
                    _enemyProfilePicture = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
                }

                return _enemyProfilePicture;
            }
            set
            {
                _enemyProfilePicture = value;
                OnPropertyChanged("EnemyProfilePicture");
            }
        }
        
        /// <summary>
        ///     The username of the enemy player
        /// </summary>
        [Binding]
        public string UserName
        {
            get { return _username; }
            set
            {
                _username = value;
                OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        ///     The text that will be displayed to the player
        /// </summary>
        [Binding]
        public string InfoText
        {
            get { return _infoText; }
            set
            {
                _infoText = value;
                OnPropertyChanged("InfoText");
            }
        }

        /// <summary>
        /// Determines if the outpost has no resources to steal
        /// </summary>
        [Binding]
        public bool HasNoResources
        {
            get{ return _hasNoResources; }
            set
            {
                _hasNoResources = value;
                OnPropertyChanged("HasNoResources");
                OnPropertyChanged("CanRaid");
            }
        }

        /// <summary>
        /// Determines if they have an active shield
        /// </summary>
        [Binding]
        public bool HasShield
        {
            get { return _hasShield; }
            set
            {
                _hasShield = value;
                OnPropertyChanged("HasShield");
                OnPropertyChanged("CanRaid");
            }
        }

        /// <summary>
        /// Determines if raiding resource is over threshold
        /// </summary>
        [Binding]
        public bool HasResearch
        {
            get { return _hasResearch; }
            set
            {
                _hasResearch = value;
                OnPropertyChanged("HasResearch");
                OnPropertyChanged("CanRaid");
            }
        }

        /// <summary>
        /// Determines if the player's gh level is over threshold
        /// </summary>
        [Binding]
        public bool HasGhLevel
        {
            get { return _hasGhLevel; }
            set
            {
                _hasGhLevel = value;
                OnPropertyChanged("HasGhLevel");
                OnPropertyChanged("CanRaid");
            }
        }

        /// <summary>
        /// Determines if all raid inventories have been maxed
        /// </summary>
        [Binding]
        public bool IsAtMaxCapacity
        {
            get { return _isAtMaxCapacity; }
            set
            {
                _isAtMaxCapacity = value;
                OnPropertyChanged("IsAtMaxCapacity");
                OnPropertyChanged("CanRaid");
            }
        }
        #endregion

        #region Commands

        /// <summary>
        ///     Exit the alert
        /// </summary>
        [Binding]
        public void Exit()
        {
            // The event is null when nothing has subscribed, hence the check. The same pattern is
            // used by every command below.
            if (ExitEvent != null) ExitEvent();
        }

        /// <summary>
        /// The triggers are bound for the view. The methods that set them carry no [Binding], so
        /// they are called from code.
        /// </summary>
        [Binding]
        public AnimatorParameterTrigger CollectResourceTrigger => _collectResourceTrigger;

        public void CollectResource()
        {
            _collectResourceTrigger.Set();
        }

        [Binding]
        public AnimatorParameterTrigger RemoveResourceBarTrigger => _removeResourceBarTrigger;

        public void RemoveResourceBar()
        {
            _removeResourceBarTrigger.Set();
        }

        [Binding]
        public AnimatorParameterTrigger ReturnDetailsTrigger => _returnDeatilsTrigger;

        public void ReturnDetails()
        {
            _returnDeatilsTrigger.Set();
        }

        /// <summary>
        ///     Return button to previous tab
        /// </summary>
        [Binding]
        public void OnNextTap()
        {
            if (OnNextTapEvent != null) OnNextTapEvent();
        }

        /// <summary>
        ///     Show the alert for raiding outposts
        /// </summary>
        [Binding]
        public void Raid()
        {
            if (RaidEvent != null) RaidEvent();
        }

        /// <summary>
        ///     My Loot button is clicked
        /// </summary>
        [Binding]
        public void LootAdded()
        {
            if (LootAddedEvent != null) LootAddedEvent();
        }

        #endregion

        #region Events

        /// <summary>
        ///     Event for the exit method call
        /// </summary>
        public event OutpostViewModelExitEventHandler ExitEvent;

        /// <summary>
        ///     Event for the MyLoot or enemy resource tab
        /// </summary>
        public event OutpostViewModelOnNextTapEventHandler OnNextTapEvent;

        /// <summary>
        ///     Event for the raid button pressed
        /// </summary>
        public event OutpostViewModelRaidEventHandler RaidEvent;

        /// <summary>
        ///     Event for when my loot button is clicked
        /// </summary>
        public event OutpostViewModelLootAddedEventHandler LootAddedEvent;

        #endregion
       
    }
}
