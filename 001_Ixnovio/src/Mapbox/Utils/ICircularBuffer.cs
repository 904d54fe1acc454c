/*
 * Adds items and reads them by index, with a Count.
 */
namespace Mapbox.Utils
{
	public interface ICircularBuffer<T> 
	{
		void Add(T item);
		T this[int index]{ get; }
		int Count { get; }
	}
}
