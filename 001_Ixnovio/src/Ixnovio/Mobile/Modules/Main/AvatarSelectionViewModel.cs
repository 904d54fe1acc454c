using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using System.Linq;
using Ixnovio.Common;
using RSG;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using System.Collections.Generic;
using System;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI.DialogService;

namespace Ixnovio.Mobile.Modules.Main
{
	/// <summary>
	/// This viewmodel handles the Profile Selection view. 
	/// </summary>
	[Binding]
	public class AvatarSelectionViewModel : Ixnovio.Mobile.UI.ViewModel
	{
		private PortraitEntryViewModel.Factory _portraitEntryViewModelFactory;
		private IPlayerProfile _playerProfile;
		private IProfilePicSpriteProvider _profilePicSpriteProvider;
		private IDialogService _dialogService;
		private int _selectedIndex;
		private bool _doneInjecting;
		private float _scrollPosition;

		/// <summary>
		/// Gets a value indicating whether this instance can select. The user may not
		/// select a protrait until the current selection has completed.
		/// </summary>
		/// <value><c>true</c> if this instance can select; otherwise, <c>false</c>.</value>
		public bool CanSelect { get; set; }

		/// <summary>
		/// Gets or sets the portrait list that's shown in the view
		/// </summary>
		/// <value>The portrait list.</value>
		[Binding]
		public ObservableList<PortraitEntryViewModel> PortraitList
		{
			get
            {
				return _portraitList;
			}
			set
            {
				_portraitList = value;
				OnPropertyChanged("PortraitList");
			}
		}
		private ObservableList<PortraitEntryViewModel> _portraitList = new ObservableList<PortraitEntryViewModel>();

		/// <summary>
		/// Gets or sets the scroll position.
		/// </summary>
		/// <value>The scroll position.</value>
		[Binding]
		public float ScrollPosition
		{
			get
			{
				return _scrollPosition;
			}
			set
			{
				// Clamped to the range 0..1 before notifying the view.
				_scrollPosition = value;

				if(_scrollPosition < 0.0f)
				{
					_scrollPosition = 0.0f;
				}
				else if(_scrollPosition > 1.0f)
				{
					_scrollPosition = 1.0f;
				}

				OnPropertyChanged("ScrollPosition");
			}
		}

		public event AvatarSelectionViewModelContinueEventHandler ContinueEvent;

		[Inject]
		public AvatarSelectionViewModel(IPlayerProfile playerProfile,
										PortraitEntryViewModel.Factory portraitEntryViewModelFactory,
										IProfilePicSpriteProvider profilePicSpriteProvider,
										IDialogService dialogService)
		{
			// Must be false before PopulatePortraitList runs, so every CreatePortraitEntry call
			// waits instead of building entries now.
			_doneInjecting = false;
			
			PortraitList = new ObservableList<PortraitEntryViewModel>();

			_portraitEntryViewModelFactory = portraitEntryViewModelFactory;
			_playerProfile = playerProfile;
			_profilePicSpriteProvider = profilePicSpriteProvider;
			_dialogService = dialogService;

			int placeHolderId = 1;		// profile id to be used in the event of an error.

			// A failure either while filling the list or in GetProfilePic falls into the Catch
			// below, so Done always gets a pair; on failure that pair is (placeHolderId, null).
			PopulatePortraitList()
				.Then(() => _playerProfile.GetProfilePic())
				.Catch((ex) =>
				{
					// Return a placeholder KVP if there is an error.
					return new KeyValuePair<int, Sprite>(placeHolderId, null);
				})
				.Done((profilePic) =>
					  {
						// If we had an error with getting the players profile pic
						// (likely due to a lack of connection to the internets) then
						// if there are no protraits in the PortraitList (which requires an
						// internet connection to refresh), we create a single placeholder
						// portrait entry to be displayed while there is not a connection.
						if(PortraitList.Count == 0)
						{
							// The list can be empty because the id lookup failed or returned no
							// ids. The placeholder entry is added before selecting, so
							// SelectPlayerPortrait finds it.
							CreatePortraitEntry(placeHolderId)
								.Done( () => SetupPortraitSelection(profilePic));
						}
						// If there are protraits in the PortraitList then the players profile pic
						// is set to the currently selected profile pic, allowing the player to view
						// his current profile pic.
						else
						{
							SetupPortraitSelection(profilePic);
						}
					  },
					  (ex) =>
					  {
						  Log.Exception(ex.Message, "AvatarSelectionViewModelSelect");
					  });

			// Later profile pic changes (from arrows or taps) re-run the selection through this
			// handler.
			_playerProfile.OnProfilePicChanged += SetupPortraitSelection;

			// Set last; this releases the entries waiting in CreatePortraitEntry, so they are only
			// built once the constructor has finished.
			_doneInjecting = true;
		}

		/// <summary>
		/// Handles the left arrow press and tells the player profile to decrement the profile pic
		/// </summary>
		[Binding]
		public void OnLeftArrowPressed()
		{

			// The arrow bounds assume portrait IDs run consecutively from 1 to PortraitList.Count.
			if (_selectedIndex > 1 && CanSelect)
			{
				// Blocks taps and arrow presses while this change is in flight.
				CanSelect = false;
				_playerProfile.SetProfilePic(_selectedIndex - 1)
								.Catch((ex) =>
								{
									Log.Trace($"Failed to set profile pic: {ex.Message}", "PortraitEntryViewModel - Mapping");
									_dialogService.DisplayAlert("Profile Pic Failure",
																"There was a problem changing your profile pic!",
																"Ok",
																false);
								})
								.Done(() => SetScrollPosition());
			}
		}

		/// <summary>
		/// Handles the right arrow pressed and tells the player profile to increment the profile pic
		/// </summary>
		[Binding]
		public void OnRightArrowPressed()
		{
			if (_selectedIndex < _portraitList.Count && CanSelect)
			{
				CanSelect = false;
				// Stops at ID PortraitList.Count under the same 1..Count numbering.
				_playerProfile.SetProfilePic(_selectedIndex + 1)
					.Catch((ex) =>
					{
						Log.Trace($"Failed to set profile pic: {ex.Message}", "PortraitEntryViewModel - Mapping");
						_dialogService.DisplayAlert("Profile Pic Failure",
													"There was a problem changing your profile pic!",
													"Ok",
													false);
					})
								.Done(() => SetScrollPosition());
			}
		}

		/// <summary>
		/// After the profile pic has been set, here we call ResetPortraitSelection to de-select
		/// all the currently selected portraits, and then a helper SelectPlayerPortrait to select
		/// the new portrait. 
		/// </summary>
		/// <param name="newProfilePic">KeyValuePair containing the new profile pic id and sprite.</param>
		private void SetupPortraitSelection(KeyValuePair<int, Sprite> newProfilePic)
		{
			try
			{
				// Clears every flag first, so at most one portrait stays selected.
				ResetPortraitSelection();
				SelectPlayerPortrait(newProfilePic);
				// The selection has completed: the next one may start.
				CanSelect = true;
			}
			catch(Exception ex)
			{
				// This also runs as an OnProfilePicChanged handler, so failures are logged rather
				// than thrown back to the caller.
				Log.Exception(ex.ToString(), "AvatarSelectionViewModel.SetupPortraitSelection() Failed!");
			}
		}

		/// <summary>
		/// De-selects all of the portraits in the PortraitList
		/// </summary>
		private void ResetPortraitSelection()
		{
			foreach(PortraitEntryViewModel portrait in PortraitList)
			{
				portrait.IsSelected = false;
			}
		}

		/// <summary>
		/// Selects a portrait in the table
		/// </summary>
		/// <param name="newProfilePic">KeyValuePair containing the new profile pic id and sprite.</param>
		private void SelectPlayerPortrait(KeyValuePair<int, Sprite> newProfilePic)
		{
			// If the ID is not in the list (for example the placeholder ID while other portraits
			// are loaded), the first portrait is selected instead. On an empty list nothing is
			// selected, and _selectedIndex keeps its old value.
			PortraitEntryViewModel portrait = PortraitList.FirstOrDefault((p) => p.PortraitID == newProfilePic.Key);
			if(portrait != null)
			{
				portrait.IsSelected = true;
				_selectedIndex = portrait.PortraitID;
			}
			else if(PortraitList.Count > 0)
			{
				PortraitList.First().IsSelected = true;
				_selectedIndex = PortraitList.First().PortraitID;
			}
		}

		/// <summary>
		/// Populates the PortraitList using the profile pic ids supplied by the sprite provider.
		/// </summary>
		/// <returns>The Promise object.</returns>
		private IPromise PopulatePortraitList()
		{
			Promise populatePortraitListPromise = new Promise();

			_profilePicSpriteProvider.GetProfilePicIds()
				.Done((profilePicIds) =>
				{
					List<IPromise> promiseList = new List<IPromise>();
					foreach(int id in profilePicIds)
					{
						promiseList.Add(CreatePortraitEntry(id));
					}

					Promise.All(promiseList)
						   .Done(() =>
						   {
							   // Entries arrive in whatever order their waits complete, so the
							   // list is re-sorted by ID. Assigning a new list raises
							   // PortraitList.
							   PortraitList = PortraitList.OrderBy((portrait) => { return portrait.PortraitID; }).ToObservableList();
							   populatePortraitListPromise.Resolve();
						   });
				},
				(ex) =>
				{
					Log.Exception(ex.Message, "AvatarSelectionViewModel.PopulatePortraitList");
					populatePortraitListPromise.Reject(ex);
				});

			return populatePortraitListPromise;
		}

		/// <summary>
		/// Creates an instance of a portrait entry and adds it to the PortraitList
		/// </summary>
		/// <param name="id">The profile pic id to be associated with this portrait.</param>
		/// <returns>The IPromise object.</returns>
		private IPromise CreatePortraitEntry(int id)
		{
			Promise createPortraitPromise = new Promise();

			IPromiseTimer createPortraitEntryPromiseTimer = (new PromiseTimer()).Run();
			
			// Each entry receives this view model, so factory calls are deferred by polling until
			// the constructor has finished. The timer is stopped once the condition holds.
			createPortraitEntryPromiseTimer.WaitUntil((timeData) => _doneInjecting)
				.Done(() =>
				{
					createPortraitEntryPromiseTimer.Stop();
					
					PortraitEntryViewModel viewModel = _portraitEntryViewModelFactory.Create(id);
					PortraitList.Add(viewModel);
					createPortraitPromise.Resolve();
				});

			return createPortraitPromise;
		}

		/// <summary>
		/// SetScrollPosition sets the _scrollPosition to properly scroll the portrait list to
		/// show the currently selected portrait
		/// </summary>
		public void SetScrollPosition()
		{
			// _selectedIndex is a portrait ID used here as a position. Whenever the else branch
			// runs, Count is at least 4, so the divisor is never zero. Example: Count 7, ID 4
			// gives (4-2)/(7-3) = 0.5. ID 1 gives a negative value, which the setter clamps to 0.
			if(_selectedIndex <= 0 || PortraitList.Count == 3)
			{
				ScrollPosition = 0.0f;
			}
			else if(_selectedIndex >= PortraitList.Count - 1)
			{
				ScrollPosition = 1.0f;
			}
			else
			{
				ScrollPosition = (_selectedIndex - 2) / (float)(PortraitList.Count - 3);
			}
		}

		/// <summary>
		/// Handles the placeholder "Continue".
		/// </summary>
		[Binding]
		public void Continue()
		{
			// Skipped when nothing has subscribed.
			if (ContinueEvent != null)
			{
				ContinueEvent.Invoke();
			}
		}
	}

	[Binding]
	public class PortraitEntryViewModel : Ixnovio.Mobile.UI.ViewModel
	{
		private IPlayerProfile _playerProfile;
		private IDialogService _dialogService;
		private IProfilePicSpriteProvider _profilePicSpriteProvider;
		private AvatarSelectionViewModel _avatarSelectionViewModel;

		private Sprite _portraitSprite;

		/// <summary>
		/// The ID of the portrait
		/// </summary>
		public int PortraitID { get; private set; }

		/// <summary>
		/// The sprite of the portrait
		/// </summary>
		[Binding]
		public Sprite PortraitSprite
		{
			get
            {
				return _portraitSprite;
			}
			set
            {
				_portraitSprite = value;
				OnPropertyChanged("PortraitSprite");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Ixnovio.Mobile.Modules.Main.PortraitEntryViewModel"/> is selected.
		/// </summary>
		/// <value><c>true</c> if is selected; otherwise, <c>false</c>.</value>
		[Binding]
		public bool IsSelected
		{
			get
            {
				return _isSelected;
			}
			set
            {
				_isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}
		private bool _isSelected;

		public class Factory : Zenject.Factory<int, PortraitEntryViewModel> { }

		[Inject]
		public PortraitEntryViewModel(int portraitId, IPlayerProfile playerProfile, IDialogService dialogService, IProfilePicSpriteProvider profilePicSpriteProvider, AvatarSelectionViewModel avatarSelectionViewModel)
		{
			_playerProfile = playerProfile;
			_profilePicSpriteProvider = profilePicSpriteProvider;
			_avatarSelectionViewModel = avatarSelectionViewModel;
			_dialogService = dialogService;

			PortraitID = portraitId;

			// PortraitSprite stays null until the provider's promise resolves.
			_profilePicSpriteProvider.GetProfilePicSprite(portraitId)
				.Done((profilePicSprite) =>
				{
					PortraitSprite = profilePicSprite;
				});
		}

		/// <summary>
		/// Called when the portrait is pressed. Tells the player profile to set the profile pic.
		/// </summary>
		[Binding]
		public void OnPortraitPressed()
		{
			// Shares the CanSelect gate with the arrow buttons, so only one change runs at a time.
			if (_avatarSelectionViewModel.CanSelect)
			{
				_avatarSelectionViewModel.CanSelect = false;
				_playerProfile.SetProfilePic(PortraitID)
								.Catch((ex) =>
								{
									Log.Trace($"Failed to set profile pic: {ex.Message}", "PortraitEntryViewModel - Mapping");
									_dialogService.DisplayAlert("Profile Pic Failure",
																"There was a problem changing your profile pic!",
																"Ok",
																false);
								})
								.Done();
			}
		}
	}
}
