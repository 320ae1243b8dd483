/*
 * Represents a LINQ query as an expression tree paired with a QueryProvider. A root query uses a
 * constant expression holding itself, and a derived query takes any expression whose type is
 * IQueryable<T>. Each enumeration hands the expression to the provider's Execute, and nothing here
 * caches the results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;

namespace Bribevo.Linq
{
	/// <summary>
	/// LINQ式の木使用し、aaadbalaオブジェクトに対してクエリ式に基づく問合せを表現します。
	/// </summary>
	/// <typeparam name="T">作成・操作対象の生データへのアクセスオブジェクトの型</typeparam>
	public class Query<T> : IOrderedQueryable<T>
	{
		private readonly QueryProvider provider;
		private readonly Expression expression;

		public Query(QueryProvider provider)
		{
			Contract.Requires<ArgumentNullException>(provider != null);
			this.provider = provider;
			this.expression = Expression.Constant(this);
		}

		public Query(QueryProvider provider, Expression expression)
		{
			Contract.Requires<ArgumentNullException>(provider != null);
			Contract.Requires<ArgumentNullException>(expression != null);

			// The expression must produce an IQueryable<T>, otherwise ArgumentOutOfRangeException
			// is thrown; for example, an expression of type int is rejected.
			if (!typeof(IQueryable<T>).IsAssignableFrom(expression.Type))
				throw new ArgumentOutOfRangeException("expression");
			this.provider = provider;
			this.expression = expression;
		}

		#region IQueryable<T> Members

		public IEnumerator<T> GetEnumerator()
		{
			// Execute's result must be an IEnumerable<T>, because any other result becomes null
			// after the as cast.
			return Gate.NotNull(this.provider.Execute(this.expression) as IEnumerable<T>).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Gate.NotNull(this.provider.Execute(this.expression) as IEnumerable).GetEnumerator();
		}

		public Type ElementType { get { return typeof(T); } }

		public Expression Expression { get { return this.expression; } }

		public IQueryProvider Provider { get { return this.provider; } }

		#endregion IQueryable<T> Members
	}///Query<T>
}
