/*
 * Receives each next T value pushed by an observable.
 */
namespace Mapbox.Utils
{
	public interface IObserver<T>
	{
		void OnNext(T next);
	}
}
