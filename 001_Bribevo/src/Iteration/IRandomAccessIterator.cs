/*
 * A typed bidirectional iterator that also reports its position as an index.
 */
namespace Bribevo.Iteration
{
	public interface IRandomAccessIterator<T> : IBidirectionalIterator<T>
	{
		int Index { get; }
	}
}
