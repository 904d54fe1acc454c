using System;
using System.ComponentModel;
using RSG;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.UI
{
	/// <summary>
	/// A bindable value that a promise fills: it shows its default until the first promise
	/// resolves, and OnPropertyChanged asks the promise again.
	/// </summary>
	[Binding]
	public class NotifyPromise<T> : INotifyPropertyChanged
	{
		private readonly Func<IPromise<T>> _getPromise;
		private readonly Action<Exception> _onRejected;
		private T _result;

		public event PropertyChangedEventHandler PropertyChanged;

		public NotifyPromise(T defaultResult, Func<IPromise<T>> getPromise, Action<Exception> onRejected = null)
		{
			_result = defaultResult;
			_getPromise = getPromise;
			_onRejected = onRejected;
			OnPropertyChanged();
		}

		[Binding]
		public T NotifyPromiseResult
		{
			get { return _result; }
			set
			{
				_result = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(NotifyPromiseResult)));
			}
		}

		/// <summary>
		/// Asks the promise again and resolves with the new result once it is stored.
		/// </summary>
		public IPromise<T> GetResult()
		{
			return _getPromise().Then(result =>
			{
				NotifyPromiseResult = result;
				return result;
			});
		}

		public void OnPropertyChanged()
		{
			GetResult().Catch(ex =>
			{
				if (_onRejected != null)
					_onRejected(ex);
			});
		}
	}
}
