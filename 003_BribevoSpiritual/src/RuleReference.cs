using System;
using System.Collections.Generic;

using Bribevo.Auxiliaries;
using Bribevo.Spiritual.Auxiliaries;

namespace Bribevo.Spiritual
{
	/// <summary>
	/// 構文解析器
	/// </summary>
	/// <typeparam name="T">構文解析の入力に使われるトークン</typeparam>
	/// <typeparam name="A">トークン・アクションが実装すべきインターフェース</typeparam>
	public sealed class RuleReference<T, A> : IRule<T, A>
		where T : IEquatable<T>
		where A : class
	{
		/// <summary>
		/// OR(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator |(RuleReference<T, A> left, IRule<T, A> right)
		{
			// RuleGet is a delegate to Invoke, which reads the referenced rule at parse time, so
			// the reference can be assigned after this expression is built.
			return new RuleHolder<T, A>(RuleExpression.Or(left.RuleGet, right.Rule));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(RuleReference<T, A> left, T right)
		{
			return new RuleHolder<T, A>(RuleExpression.Or(left.RuleGet, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(RuleReference<T, A> left, IEnumerable<T> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Or(left.RuleGet, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(T left, RuleReference<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Or(Rules<T, A>._Eq(left), right.RuleGet));
		}
		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(IEnumerable<T> left, RuleReference<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Or(Rules<T, A>._Eq(left), right.RuleGet));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator &(RuleReference<T, A> left, IRule<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(left.RuleGet, right.Rule));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(RuleReference<T, A> left, T right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(left.RuleGet, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(RuleReference<T, A> left, IEnumerable<T> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(left.RuleGet, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(T left, RuleReference<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(Rules<T, A>._Eq(left), right.RuleGet));
		}
		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(IEnumerable<T> left, RuleReference<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(Rules<T, A>._Eq(left), right.RuleGet));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator %(RuleReference<T, A> left, IRule<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.RuleGet, right.Rule));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(RuleReference<T, A> left, T right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.RuleGet, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(RuleReference<T, A> left, IEnumerable<T> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.RuleGet, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(T left, RuleReference<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(Rules<T, A>._Eq(left), right.RuleGet));
		}
		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(IEnumerable<T> left, RuleReference<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(Rules<T, A>._Eq(left), right.RuleGet));
		}

		/// <summary>
		/// RuleReferenceのコンストラクタ
		/// </summary>
		public RuleReference()
		{
			// Starts out as Epsilon so a reference used before being assigned still has a rule to
			// run instead of null.
			Rule = Rules<T, A>.Epsilon;
		}

		/// <summary>
		/// 構文解析する
		/// </summary>
		private RuleResult<T> Invoke(Bribevo.Iteration.IBidirectionalIterator<T> it, RuleContext<T, A> context, Rules<T, A>.SkipFunc skip)
		{
			// The rule field is read on every parse, not when the reference is combined; this late
			// lookup is what allows recursive grammars.
			return Rule.Rule.Invoke(it, context, skip);
		}

		/// <summary>
		/// Ruleプロパティが返す、RuleFunc型を取得する
		/// </summary>
		private Bribevo.Spiritual.Rules<T, A>.RuleFunc RuleGet
		{
			// Operators and indexers use this delegate, never rule's function directly, so they
			// follow later assignments to Rule.
			get { return Invoke; }
		}

		/// <summary>
		/// ruleフィールドの内容を構文解析に利用する
		/// </summary>
		public IRule<T, A> Rule
		{
			get
			{
				return rule;
			}
			set
			{
				// Assigning this after building expressions that use the reference is the expected
				// way to close a recursive rule.
				rule = value;
			}
		}

		// IRule<T, A>型のフィールド
		private IRule<T, A> rule;

		// IRuleインターフェースのRuleプロパティが返す、RuleFunc型で、ruleフィールド内のルールによって構文解析するメソッドへのポインタ
		Bribevo.Spiritual.Rules<T, A>.RuleFunc IRule<T, A>.Rule
		{
			// Explicit interface property: code that sees this only as IRule also gets the
			// late-bound Invoke, so another rule's operator passing this as an operand still
			// tracks Rule.
			get { return Invoke; }
		}

		/// <summary>
		/// 構文解析後に実行するアクションを登録する
		/// </summary>
		public RuleHolder<T, A> this[Action<A> action]
		{
			get
			{
				// The action wraps the late-bound delegate, so it follows whatever rule the
				// reference holds when parsing happens.
				return new RuleHolder<T, A>(RuleExpression.Act(RuleGet, action));
			}
		}

		/// <summary>
		/// 構文解析後に実行するアクションを登録する
		/// </summary>
		/// <remarks>
		/// 実行するアクションに、構文解析途中のTokenを渡します。
		/// </remarks>
		public RuleHolder<T, A> this[Action<A, T> action]
		{
			get
			{
				return new RuleHolder<T, A>(RuleExpression.Act(RuleGet, action));
			}
		}
	}
}
