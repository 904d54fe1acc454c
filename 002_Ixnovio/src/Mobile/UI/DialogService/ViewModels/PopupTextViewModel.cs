/*
 * Keeps the popup text entries as an array that is replaced rather than edited in place. AddEntry
 * and RemoveEntry copy the current entries into a list, change it and hand a new array to
 * SetEntries. The setter then sees a different reference and raises PopupTextEntries.
 * AboveLoadingScreen is a separate bound flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnovio.Mobile.UI.DialogService.ViewModels
{
    [UnityWeld.Binding.Binding]
    public class PopupTextViewModel : ViewModel
    {

        private PopupTextEntryViewModel[] _popupTextsEntries = new PopupTextEntryViewModel[0];

        private bool _aboveLoadingScreen = false;

        [UnityWeld.Binding.Binding]
        public bool AboveLoadingScreen
        {
            set
            {
                _aboveLoadingScreen = value;
                OnPropertyChanged("AboveLoadingScreen");
            }
            get { return _aboveLoadingScreen; }
        }

        [UnityWeld.Binding.Binding]
        public PopupTextEntryViewModel[] PopupTextEntries
        {
            set
            {
                // Compares references, so assigning the same array raises nothing; a null
                // assignment still notifies and is read back as an empty array.
                if (_popupTextsEntries == value) return;

                _popupTextsEntries = value;
                OnPropertyChanged("PopupTextEntries");
            }
            get
            {
                if (_popupTextsEntries == null)
                {
                    _popupTextsEntries = new PopupTextEntryViewModel[0];
                }
                
                return _popupTextsEntries;
            }
        }

        public void SetEntries(params PopupTextEntryViewModel[] popupTextEntries)
        {
            PopupTextEntries = popupTextEntries;
        }

        public void RemoveEntry(PopupTextEntryViewModel popupTextEntry)
        {
            var newPopupTextEntriesList = new List<PopupTextEntryViewModel>();
            newPopupTextEntriesList.AddRange(PopupTextEntries);
            // Removes only the first occurrence; an entry absent from the list still causes a new
            // array and a notification.
            if (newPopupTextEntriesList.Contains(popupTextEntry)) newPopupTextEntriesList.Remove(popupTextEntry);
            
            SetEntries(newPopupTextEntriesList.ToArray());
        }

        public void AddEntry(PopupTextEntryViewModel popupTextEntry)
        {
            var newPopupTextEntriesList = new List<PopupTextEntryViewModel>();
            newPopupTextEntriesList.AddRange(PopupTextEntries);
            // An entry already present is not added twice, though a new array is still assigned
            // and notifies.
            if (!newPopupTextEntriesList.Contains(popupTextEntry)) newPopupTextEntriesList.Add(popupTextEntry);
            
            SetEntries(newPopupTextEntriesList.ToArray());
        }

        public void RemoveAllEntries()
        {
            SetEntries(new PopupTextEntryViewModel[0]);
        }
    }
}
