using System;
using System.Linq;
using System.Linq.Expressions;
using System.Diagnostics.Contracts;
using System.Reflection;
using Bribevo.Reflection;

namespace Bribevo.Linq
{
	/// <summary>
	/// クエリープロバイダの基になるクラス
	/// </summary>
	public abstract class QueryProvider : IQueryProvider
	{
		#region abstract メソッド
		/// <summary>
		/// 照会の文章を取得して返す
		/// </summary>
		/// <param name="expression">式木</param>
		/// <returns>照会の文章</returns>
		public abstract string GetQueryText(Expression expression);

		/// <summary>
		/// 照会して結果を返す
		/// </summary>
		/// <param name="expression">式木</param>
		/// <returns>照会して得た結果</returns>
		public abstract object Execute(Expression expression);
		#endregion

		#region IQueryProvider メンバ
		/// <summary>
		/// 列挙型オブジェクトを生成する
		/// </summary>
		/// <typeparam name="TElement">照会結果の要素の型</typeparam>
		/// <param name="expression">式木</param>
		/// <returns>列挙型オブジェクト</returns>
		public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
		{
			// Called without a parameter name, so the exception is raised with no name.
			Gate.RequireNotNull(expression);

			return new Query<TElement>(this, expression);
		}

		/// <summary>
		/// 列挙型オブジェクトを生成する
		/// </summary>
		/// <param name="expression">式木</param>
		/// <returns>列挙型オブジェクト</returns>
		[ContractVerification(false)]
		public IQueryable CreateQuery(Expression expression)
		{
			Gate.RequireNotNull(expression, "expression");
			Type elementType = TypeHelper.GetElementType(expression.Type);
			try
			{
				// MakeGenericType is used because the element type is known only at run time.
				Type queryType = typeof(Query<>).MakeGenericType(elementType);
				return (IQueryable)Activator.CreateInstance(queryType, this, expression);
			}
			catch (TargetInvocationException e)
			{
				// Unwrapping gives callers the constructor's own exception, though its stack trace
				// restarts here.
				throw e.InnerException;
			}
		}

		/// <summary>
		/// 照会して結果を返す
		/// </summary>
		/// <typeparam name="TResult">照会結果の型</typeparam>
		/// <param name="expression">式木</param>
		/// <returns>照会して得た結果</returns>
		TResult IQueryProvider.Execute<TResult>(Expression expression) 
		{
			// The cast throws if Execute returns a value that is not a TResult, and fails on null
			// when TResult is a value type.
			return (TResult)Execute(expression);
		}

		/// <summary>
		/// 照会して結果を返す
		/// </summary>
		/// <param name="expression">式木</param>
		/// <returns>照会して得た結果</returns>
		object IQueryProvider.Execute(Expression expression)
		{
			return Execute(expression);
		}
		#endregion
	}
}
