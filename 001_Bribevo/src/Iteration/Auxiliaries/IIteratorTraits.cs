namespace Bribevo.Iteration.Auxiliaries
{
	/// <summary>
	/// Decides which source values a wrapped iterator visits and what it makes of them.
	/// </summary>
	public interface IIteratorTraits<TSrc, TDst>
	{
		bool Filter(TSrc value);

		TDst Map(TSrc value);
	}
}
