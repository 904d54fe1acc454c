/*
 * Attaches the edit arrows under a chosen transform and tells UnityWeld bindings whether they are
 * visible. Awake records the original parent. SetParent moves the arrows onto a target, and hiding
 * sends them back to that original parent.
 */
using System.ComponentModel;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
	[Binding]
	public class EditArrowsViewModel : MonoBehaviour, INotifyPropertyChanged
	{
		private Transform _startParent;
		private bool _isShowing = true;

		[Binding]
		public bool IsShowing
		{
			// Visible only while the flag is set and the arrows hang under a parent other than the
			// scene root.
			get { return _isShowing && transform.parent != null && transform.parent != transform.root; }
			set 
			{
				_isShowing = value;
				OnPropertyChanged("IsShowing");
				if(!_isShowing) transform.SetParent(_startParent);
			}
		}

		public void SetParent(Transform newParent)
		{
			// Resetting the scale under the start parent means the default world-preserving
			// SetParent carries that size onto the new parent.
			transform.SetParent(_startParent);
			transform.localScale = new Vector3(1,1,1);
			transform.SetParent(newParent);
			transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 90));
			transform.localPosition = Vector3.zero;

			OnPropertyChanged("IsShowing");
		}

		void Awake()
		{
			_startParent = transform.parent;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if(handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
