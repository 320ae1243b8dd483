/*
 * Wraps a parser rule function so a grammar can be written with C# operators. Each of |, & and %
 * reads the Rule delegates of its two operands, passes them to RuleExpression.Or, And or Pipe, and
 * wraps the result in a new RuleHolder; neither operand is changed. Overloads with a token or a
 * token sequence on either side first turn it into a rule with Rules<T, A>._Eq, so literals can
 * stand next to rules. The indexers attach an action through RuleExpression.Act and also return a
 * new holder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using Bribevo.Iteration;

using Bribevo.Spiritual.Auxiliaries;

namespace Bribevo.Spiritual
{
	/// <summary>
	/// 式のホルダー
	/// </summary>
	/// <typeparam name="T">構文解析において対象となるトークンの型</typeparam>
	/// <typeparam name="A">アクションの実装インターフェース</typeparam>
	public sealed class RuleHolder<T, A> : IRule<T, A>
		where T : IEquatable<T>
		where A : class
	{
		#region Operators

		/// <summary>
		/// OR(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator |(RuleHolder<T, A> left, IRule<T, A> right)
		{
			// Both delegates are read at this moment, so reassigning a holder's Rule afterwards
			// does not change this result. An IRule whose Rule getter defers its lookup, as
			// RuleReference's does, keeps that late binding inside the combined rule.
			return new RuleHolder<T, A>(RuleExpression.Or(left.Rule, right.Rule));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(RuleHolder<T, A> left, T right)
		{
			// C# needs one operand of a user-defined operator to be the declaring type, so two
			// bare tokens never reach these overloads. With char tokens, 'a' | 'b' is the built-in
			// integer or, so at least one side must already be a rule.
			return new RuleHolder<T, A>(RuleExpression.Or(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(RuleHolder<T, A> left, IEnumerable<T> right)
		{
			// With char tokens a string lands here, since string implements IEnumerable<char>.
			return new RuleHolder<T, A>(RuleExpression.Or(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(T left, RuleHolder<T, A> right)
		{
			// This mirrors the overload above for a token on the left: the token's rule becomes
			// the first argument to RuleExpression.Or, so the operands keep their written order.
			return new RuleHolder<T, A>(RuleExpression.Or(Rules<T, A>._Eq(left), right.Rule));
		}
		/// <summary>
		/// OR(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator |(IEnumerable<T> left, RuleHolder<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Or(Rules<T, A>._Eq(left), right.Rule));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator &(RuleHolder<T, A> left, IRule<T, A> right)
		{
			// C# gives % higher precedence than &, and & higher than |, so a | b & c % d groups as
			// a | (b & (c % d)). Each level associates to the left, so a & b & c builds And(And(a,
			// b), c).
			return new RuleHolder<T, A>(RuleExpression.And(left.Rule, right.Rule));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(RuleHolder<T, A> left, T right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(RuleHolder<T, A> left, IEnumerable<T> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(T left, RuleHolder<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(Rules<T, A>._Eq(left), right.Rule));
		}
		/// <summary>
		/// AND(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator &(IEnumerable<T> left, RuleHolder<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.And(Rules<T, A>._Eq(left), right.Rule));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		public static RuleHolder<T, A> operator %(RuleHolder<T, A> left, IRule<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.Rule, right.Rule));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(RuleHolder<T, A> left, T right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(RuleHolder<T, A> left, IEnumerable<T> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(left.Rule, Rules<T, A>._Eq(right)));
		}

		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(T left, RuleHolder<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(Rules<T, A>._Eq(left), right.Rule));
		}
		/// <summary>
		/// PIPE(左結合)
		/// </summary>
		[CLSCompliant(false)]
		public static RuleHolder<T, A> operator %(IEnumerable<T> left, RuleHolder<T, A> right)
		{
			return new RuleHolder<T, A>(RuleExpression.Pipe(Rules<T, A>._Eq(left), right.Rule));
		}

		#endregion

		/// <summary>
		/// 与えられた式を、この型のメンバとして保持できるようにインスタンスを設定する
		/// </summary>
		/// <param name="rule">構文解析の式</param>
		public RuleHolder(Rules<T, A>.RuleFunc rule)
		{
			// The non-null precondition is declared through Code Contracts and reported as
			// ArgumentNullException.
			Contract.Requires<ArgumentNullException>(rule != null, "rule != null");
			Rule = rule;
		}

		/// <summary>
		/// この式のゲッタとセッタ
		/// </summary>
		public Rules<T, A>.RuleFunc Rule
		{
			// Reassigning this affects later operators and indexers used on this holder, not rules
			// already built from it.
			get;
			set;
		}

		/// <summary>
		/// 任意のアクションを指定して、新しくインスタンスを返す
		/// </summary>
		public RuleHolder<T, A> this[Action<A> action]
		{
			get
			{
				// Each use wraps the current Rule and returns a new holder, so holder[a1][a2]
				// nests one Act inside another while holder itself keeps its unwrapped rule.
				return new RuleHolder<T, A>(RuleExpression.Act(Rule, action));
			}
		}

		/// <summary>
		/// 任意のアクションを指定して、新しくインスタンスを返す
		/// </summary>
		/// <remarks>
		/// アクションに、直前の語を渡します。
		/// </remarks>
		public RuleHolder<T, A> this[Action<A, T> action]
		{
			get
			{
				return new RuleHolder<T, A>(RuleExpression.Act(Rule, action));
			}
		}
	}
}
