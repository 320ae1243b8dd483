/*
 * Pairs a parser rule function with a converter from a token sequence to a value of type V, so
 * that actions can be given that value. The indexers wrap the rule through RuleExpression.Act and
 * return a new wrapper with the same converter, so value actions can still be attached afterwards.
 * The operators pass the Rule delegate to RuleExpression.Or, And or Pipe, turning tokens and token
 * sequences into rules with Rules<T, A>._Eq, and return a plain RuleHolder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

using Bribevo.Spiritual.Auxiliaries;

namespace Bribevo.Spiritual
{
	/// <summary>
	/// 式の値変換ラッパー
	/// </summary>
	/// <typeparam name="V">変換先の値の型</typeparam>
	/// <typeparam name="T">トークンが実装すべきインターフェース</typeparam>
	/// <typeparam name="A">アクションが実装されるべきインターフェース</typeparam>
	public sealed class ValueConvertibleRule<V, T, A> : IRule<T, A>
		where T : IEquatable<T>
		where A : class
	{
		/// <summary>
		/// 引数に式を、変換関数に入力した語群を代表する値を算出する変換関数に指定して新規インスタンスを得る
		/// </summary>
		/// <param name="rule">式</param>
		/// <param name="conv">変換関数</param>
		public ValueConvertibleRule(IRule<T, A> rule, Func<IEnumerable<T>, V> conv) {
			// Both arguments are declared non-null through Code Contracts and reported as
			// ArgumentNullException.
			Contract.Requires<ArgumentNullException>(rule != null, "rule != null");
			Contract.Requires<ArgumentNullException>(conv != null, "conv != null");

			// Only the delegate is kept, and it is read once here. A RuleHolder whose Rule is
			// reassigned later is not followed, but a RuleReference's Rule getter returns a method
			// that looks up its target on each parse, so that case stays late-bound.
			Rule = rule.Rule;
			Converter = conv;
		}

		/// <summary>
		/// 引数にRule型を、変換関数に入力した語群を代表する値を算出する変換関数に指定して新規インスタンスを得る
		/// </summary>
		/// <param name="rule">Rule型</param>
		/// <param name="conv">変換関数</param>
		internal ValueConvertibleRule(Rules<T, A>.RuleFunc rule, Func<IEnumerable<T>, V> conv)
		{
			// The indexers use this constructor to pass on a rule and converter they already hold.
			// Unlike the public constructor, it declares no preconditions.
			Rule = rule;
			Converter = conv;
		}

		/// <summary>
		/// この値のゲッタとセッタ
		/// </summary>
		/// <remarks>
		/// この値は、ParseContext.Valueを介してアクションに通知されます。
		/// </remarks>
		public Func<IEnumerable<T>, V> Converter
		{
			// The setter is private, so the converter is fixed after construction; each wrapper
			// made by the indexers receives this same converter.
			get;
			private set;
		}

		/// <summary>
		/// この式のゲッタとセッタ
		/// </summary>
		public Rules<T, A>.RuleFunc Rule
		{
			// Reassigning this changes what later indexers and operators on this instance use, not
			// rules already built from it.
			get;
			set;
		}

		/// <summary>
		/// 任意のアクションを指定して、新しくインスタンスを返す
		/// </summary>
		public ValueConvertibleRule<V, T, A> this[Action<A> action]
		{
			get
			{
				// The plain action ignores the value, yet the converter is carried into the new
				// wrapper so a value action can still be chained, as in r[a][b] where b takes V.
				var rule = RuleExpression.Act(Rule,
					action);

				return new ValueConvertibleRule<V, T, A>(rule, Converter);
			}
		}

		/// <summary>
		/// 任意のアクションを指定して、新しくインスタンスを返す
		/// </summary>
		public ValueConvertibleRule<V, T, A> this[Action<A, V> action]
		{
			get
			{
				// Within this class, this is the only place the converter is handed to a rule
				// function. Because it also stays on the result, r[b1][b2] stacks two value
				// actions over the same converter.
				var rule = RuleExpression.Act(Rule, action, Converter);	// 値を渡すアクションを

				return new ValueConvertibleRule<V, T, A>(rule, Converter);
			}
		}

		#region Operators

		/// <summary>
		/// OR(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator |(ValueConvertibleRule<V, T, A> left, IRule<T, A> right)
		{
			// The result is a RuleHolder that holds only the combined delegate, so the converter
			// is dropped and no Action<A, V> can be attached afterwards. Actions already wrapped
			// into Rule carry over, so value actions must be attached before combining.
			return new RuleHolder<T, A>(RuleExpression.Or(left.Rule, right.Rule));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(ValueConvertibleRule<V, T, A> left, T right)
		{
			return new RuleHolder<T, A>(RuleExpression.Or(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(ValueConvertibleRule<V, T, A> left, IEnumerable<T> right)
		{
			// With char tokens a string lands here, since string implements IEnumerable<char>.
			return new RuleHolder<T, A>(RuleExpression.Or(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(T left, ValueConvertibleRule<V, T, A> right)
		{
			// This lets a token lead the expression: the token's rule is the first argument, so
			// the operands keep their written order.
			return new RuleHolder<T, A>(RuleExpression.Or(Rules<T, A>._Eq(left), right.Rule));
		}
		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(IEnumerable<T> left, ValueConvertibleRule<V, T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Or(Rules<T, A>._Eq(left), right.Rule));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator &(ValueConvertibleRule<V, T, A> left, IRule<T, A> right)
		{
			// C# gives % higher precedence than &, and & higher than |, so v & t % u groups as v &
			// (t % u), and each level associates to the left.
			return new RuleHolder<T, A>(RuleExpression.And(left.Rule, right.Rule));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(ValueConvertibleRule<V, T, A> left, T right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(ValueConvertibleRule<V, T, A> left, IEnumerable<T> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(T left, ValueConvertibleRule<V, T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(Rules<T, A>._Eq(left), right.Rule));
		}
		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(IEnumerable<T> left, ValueConvertibleRule<V, T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(Rules<T, A>._Eq(left), right.Rule));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator %(ValueConvertibleRule<V, T, A> left, IRule<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.Rule, right.Rule));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(ValueConvertibleRule<V, T, A> left, T right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(ValueConvertibleRule<V, T, A> left, IEnumerable<T> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(T left, ValueConvertibleRule<V, T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(Rules<T, A>._Eq(left), right.Rule));
		}
		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(IEnumerable<T> left, ValueConvertibleRule<V, T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(Rules<T, A>._Eq(left), right.Rule));
		}

		#endregion
	}
}
