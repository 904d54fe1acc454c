/*
 * Acts as a MonoBehaviour base for a screen-level view model that holds an array of child view
 * models. Every change replaces the array through the abstract ActiveViews setter. AddView and
 * RemoveView copy the current array into a list, change it and assign a new array. A property
 * notice raised before any listener subscribes is retried each frame by a coroutine. OnEnable
 * announces ActiveViews.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.UI
{
	public abstract class MainViewModel : MonoBehaviour, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public abstract ViewModel[] ActiveViews{get; set;}
		
		
		public void SetActiveViews(params ViewModel[] views)
		{
			ActiveViews = views;
		}

		/// <summary>
		/// Removing a view that is absent still reassigns a copy of the same array.
		/// </summary>
		public void RemoveView(ViewModel view)
		{
            var existingViews = new System.Collections.Generic.List<ViewModel>();
            existingViews.AddRange(ActiveViews);

            if (existingViews.Contains(view))
            {
                existingViews.Remove(view);
            }
            SetActiveViews(existingViews.ToArray());
		}

        /// <summary>
        /// A view already present is not added twice, but the setter still receives a fresh array.
        /// </summary>
        public void AddView(ViewModel view)
        {
            var existingViews = new System.Collections.Generic.List<ViewModel>();
            existingViews.AddRange(ActiveViews);

            if (!existingViews.Contains(view))
            {
                existingViews.Add(view);
            }

            SetActiveViews(existingViews.ToArray());
        }

        public void RemoveAllViews()
        {
            // Uses an empty array, not null, because AddView and RemoveView copy ActiveViews with
            // AddRange.
            SetActiveViews(new ViewModel[]{});
        }
	
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
			else
			{
				//If the PropertyChanged event is not established yet, it will post properties when it is ready
				base.StartCoroutine(WaitAndUpdateProperty(propertyName));
			}
		}

		/// <summary>
		/// Yields one frame per pass until a listener exists, then re-raises the notice, which now
		/// reaches it.
		/// </summary>
		private IEnumerator WaitAndUpdateProperty(string propertyName)
		{
			while (PropertyChanged == null)
			{
				yield return null;
			}

			OnPropertyChanged(propertyName);
		}

		#region MonoBehaviour

		private void OnEnable()
		{
			// Re-announces ActiveViews each time the component is enabled, so bound views refresh.
			OnPropertyChanged("ActiveViews");
		}
		#endregion //ends MonoBehaviour
	}
}
