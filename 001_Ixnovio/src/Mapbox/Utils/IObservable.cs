/*
 * Registers and removes observers of T values.
 */
namespace Mapbox.Utils
{
	public interface IObservable<T>
	{
		void Subscribe(IObserver<T> observer);
		void Unsubscribe(IObserver<T> observer);
	}
}
