using System;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// The gold, wood and stone bars and the rune counter at the top of the screen. The values
    /// follow the inventory's value signals; pressing the rune icon is handed to whichever screen
    /// listens (the shop opens from there).
    /// </summary>
    [Binding]
    public class ResourceBarsViewModel : ViewModel
    {
        private int _gold;
        private int _goldCapacity;
        private int _wood;
        private int _woodCapacity;
        private int _stone;
        private int _stoneCapacity;
        private int _runes;

        public event Action OnRuneIconPressedAction;

        [Inject]
        public ResourceBarsViewModel(IPlayerInventory playerInventory, GoldValueSignal goldValueSignal, WoodValueSignal woodValueSignal,
            StoneValueSignal stoneValueSignal, RuneValueSignal runeValueSignal)
        {
            goldValueSignal += SetResource;
            woodValueSignal += SetResource;
            stoneValueSignal += SetResource;
            runeValueSignal += SetResource;

            // The signals fire on inventory changes only, so the values held now are read once.
            playerInventory.GetInventoryItem(ItemTypeEnum.Gold).Done(SetResource);
            playerInventory.GetInventoryItem(ItemTypeEnum.Wood).Done(SetResource);
            playerInventory.GetInventoryItem(ItemTypeEnum.Stone).Done(SetResource);
            playerInventory.GetInventoryItem(ItemTypeEnum.Rune).Done(SetResource);
        }

        [Binding]
        public int Gold
        {
            get { return _gold; }
            set
            {
                _gold = value;
                OnPropertyChanged("Gold");
                OnPropertyChanged("GoldPercent");
            }
        }

        [Binding]
        public int GoldCapacity
        {
            get { return _goldCapacity; }
            set
            {
                _goldCapacity = value;
                OnPropertyChanged("GoldCapacity");
                OnPropertyChanged("GoldPercent");
            }
        }

        [Binding]
        public float GoldPercent
        {
            get { return Percent(_gold, _goldCapacity); }
        }

        [Binding]
        public int Wood
        {
            get { return _wood; }
            set
            {
                _wood = value;
                OnPropertyChanged("Wood");
                OnPropertyChanged("WoodPercent");
            }
        }

        [Binding]
        public int WoodCapacity
        {
            get { return _woodCapacity; }
            set
            {
                _woodCapacity = value;
                OnPropertyChanged("WoodCapacity");
                OnPropertyChanged("WoodPercent");
            }
        }

        [Binding]
        public float WoodPercent
        {
            get { return Percent(_wood, _woodCapacity); }
        }

        [Binding]
        public int Stone
        {
            get { return _stone; }
            set
            {
                _stone = value;
                OnPropertyChanged("Stone");
                OnPropertyChanged("StonePercent");
            }
        }

        [Binding]
        public int StoneCapacity
        {
            get { return _stoneCapacity; }
            set
            {
                _stoneCapacity = value;
                OnPropertyChanged("StoneCapacity");
                OnPropertyChanged("StonePercent");
            }
        }

        [Binding]
        public float StonePercent
        {
            get { return Percent(_stone, _stoneCapacity); }
        }

        [Binding]
        public int Runes
        {
            get { return _runes; }
            set
            {
                _runes = value;
                OnPropertyChanged("Runes");
            }
        }

        [Binding]
        public void OnRuneIconPressed()
        {
            if (OnRuneIconPressedAction != null)
            {
                OnRuneIconPressedAction();
            }
        }

        private void SetResource(Resource resource)
        {
            if (resource == null)
            {
                return;
            }

            switch (resource.ResourceType)
            {
                case ItemTypeEnum.Gold:
                    Gold = resource.ResourceValue;
                    GoldCapacity = resource.ResourceMaxCapacity;
                    break;
                case ItemTypeEnum.Wood:
                    Wood = resource.ResourceValue;
                    WoodCapacity = resource.ResourceMaxCapacity;
                    break;
                case ItemTypeEnum.Stone:
                    Stone = resource.ResourceValue;
                    StoneCapacity = resource.ResourceMaxCapacity;
                    break;
                case ItemTypeEnum.Rune:
                    Runes = resource.ResourceValue;
                    break;
            }
        }

        // The bar fill from 0 to 1; a bar without capacity shows empty.
        private static float Percent(int value, int capacity)
        {
            return capacity > 0 ? Math.Min(1f, (float)value / capacity) : 0f;
        }
    }
}
