namespace Bribevo.Iteration
{
	/// <summary>
	/// A range from Begin to End; End marks the stop and is never read.
	/// </summary>
	public interface IIterable<out TIterator>
		where TIterator : IIterator
	{
		TIterator Begin();

		TIterator End();
	}
}
