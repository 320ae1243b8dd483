/*
 * Implements INotifyPropertyChanged so that derived classes can report property changes. All three
 * RaisePropertyChanged overloads end in the virtual string overload: the params overload calls it
 * once per name, and the expression overload first turns the lambda into a member name through
 * MemberHelper. Subscribers live in one delegate field that add and remove update without locks
 * through compare-and-swap loops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using Bribevo.Reflection;
using System.Diagnostics.Contracts;

namespace Bribevo.Auxiliaries
{
	/// <summary>
	/// プロパティが変更されたことを通知するための実装補助
	/// </summary>
	public class NotificationObject : INotifyPropertyChanged
	{
		/// <summary>
		/// 各プロパティが変更されたらイベントを呼び出すためのインスタンス
		/// </summary>
		private PropertyChangedEventHandler _propertyChanged;

		#region メソッド
		/// <summary>
		/// <see cref="PropertyChanged"/> を通じて 指定したプロパティが変更されたことを通知する。
		/// </summary>
		/// <param name="propertyName">プロパティの名前</param>
		/// <exception cref="ArgumentNullException"><paramref name="propertyName"/>が<c>null</c>でした</exception>
		protected virtual void RaisePropertyChanged(string propertyName)
		{
			Contract.Requires<ArgumentNullException>(propertyName != null, "propertyName");

			// Copying the field to a local means that a handler removed on another thread after
			// the null check cannot turn the call into a null dereference.
			var handler = _propertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// 引数で渡した複数のプロパティの変更を通知する
		/// </summary>
		/// <param name="propertyNames">変更した複数のプロパティの名前</param>
		protected void RaisePropertyChanged(params string[] propertyNames)
		{
			Contract.Requires<ArgumentNullException>(propertyNames != null, "propertyNames");

			// Names are raised in array order, so an empty array raises nothing.
			Array.ForEach(propertyNames, RaisePropertyChanged);
		}

		/// <summary>
		/// 引数で渡した複数のプロパティの変更を通知する
		/// </summary>
		/// <typeparam name="T">引数で渡すラムダ式の型</typeparam>
		/// <param name="propertyExpression">変更するプロパティを表すラムダ式</param>
		/// <exception cref="ArgumentNullException"><paramref name="propertyExpression"/>が<c>null</c>だった</exception>
		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			Contract.Requires<ArgumentNullException>(propertyExpression != null, "propertyExpression");

			var memberInfo = MemberHelper.GetMemberInfo(propertyExpression);
			// If the expression does not resolve to a member, nothing is raised and no error is
			// reported.
			if (memberInfo != null)
			{
				RaisePropertyChanged(memberInfo.Name);
			}
		}
		#endregion

		#region INotifyPropertyChanged メンバ
		/// <summary>
		/// このインスタンスのパブリック/プロテクテッド プロパティの値が変更されると発生する。
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				// The combined delegate is stored only if _propertyChanged still holds the value
				// that was read; otherwise handler3 receives the newer value and the loop retries
				// with it.
				for (PropertyChangedEventHandler handler1 = _propertyChanged, handler2, handler3 = null; ; handler1 = handler3)
				{
					handler2 = handler1;
					handler3 = Interlocked.CompareExchange<PropertyChangedEventHandler>(
						ref _propertyChanged,
						(PropertyChangedEventHandler)Delegate.Combine(handler2, value),
						handler2);

					// コンテキストスイッチで最新から変わっていたら、やり直しになる
					if (handler3 == handler1)
					{
						break;
					}
				}
			}
			remove
			{
				// This is the same retry loop as add, using Delegate.Remove; removing a handler
				// that was never added leaves the list unchanged.
				for (PropertyChangedEventHandler handler1 = _propertyChanged, handler2, handler3 = null; ; handler1 = handler3)
				{
					handler2 = handler1;
					handler3 = Interlocked.CompareExchange<PropertyChangedEventHandler>(
						ref _propertyChanged,
						(PropertyChangedEventHandler)Delegate.Remove(handler2, value),
						handler2);

					// コンテキストスイッチで最新から変わっていたら、やり直しになる
					if (handler3 == handler1)
					{
						break;
					}
				}
			}
		}
		#endregion
	}
}
