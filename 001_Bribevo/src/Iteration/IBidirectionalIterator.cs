/*
 * Adds a backward step to iterators, in untyped and typed forms.
 */
namespace Bribevo.Iteration
{
	public interface IBidirectionalIterator : IIterator
	{
		void MovePrev();
	}

	public interface IBidirectionalIterator<T> : IIterator<T>, IBidirectionalIterator
	{
	}
}
