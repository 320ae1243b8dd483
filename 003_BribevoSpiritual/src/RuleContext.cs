/*
 * Carries the input's bounds and a caller argument through a parse. The constructor stores the
 * Copy() results of first and last, and Last stays null when no end is given. RebindArg builds a
 * context over the same bounds with a new argument, which NumberParserInfo uses to pass its format
 * info.
 */
using System;
using System.Diagnostics.Contracts;
using Iteration = Bribevo.Iteration;


namespace Bribevo.Spiritual
{
	public sealed class RuleContext<T, A>
		where T : IEquatable<T>
		where A : class
	{
		public readonly Iteration::IBidirectionalIterator<T> First;
		public readonly Iteration::IBidirectionalIterator<T> Last;
		public readonly A Argument;


		public RuleContext(Iteration::IBidirectionalIterator<T> first, Iteration::IBidirectionalIterator<T> last, A arg)
		{
			Contract.Requires<ArgumentNullException>(first != null, "first", "first != null");

			this.First = first.Copy();
			if(last != null)
				this.Last = last.Copy();
			this.Argument = arg;
		}


		public RuleContext<T, NA> RebindArg<NA>(NA arg)
			where NA : class
		{
			return new RuleContext<T, NA>(First, Last, arg);
		}
	}
}
