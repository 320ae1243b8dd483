/*
 * A typed iterator whose current element can be assigned as well as read.
 */
namespace Bribevo.Iteration
{
	public interface IReWritableIterator<T> : IIterator<T>
	{
		new T Current { get; set; }
	}
}
