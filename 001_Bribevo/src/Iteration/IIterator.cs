using System;

namespace Bribevo.Iteration
{
	/// <summary>
	/// A position in a container; it can be read, moved forward and compared with another one.
	/// </summary>
	public interface IIterator : ICloneable
	{
		object Current { get; }

		bool InRange { get; }

		void MoveNext();

		int? Distance(IIterator other);

		bool Equals(IIterator other);
	}

	public interface IIterator<T> : IIterator
	{
		new T Current { get; }

		int? Bias { get; }

		bool Advance(int diff);

		object Container { get; }
	}
}
