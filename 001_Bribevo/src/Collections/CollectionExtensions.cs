/*
 * Two collection helpers. One adds a dictionary entry keyed by the name of the member an
 * expression reads. The other finds a node's position in a linked list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;
using Bribevo.Reflection;

namespace Bribevo.Collections {

	public static class CollectionExtensions {

		public static void Add<TValue>(this IDictionary<string, TValue> dictionary, Expression<Func<TValue>> expr) {
			Contract.Requires<ArgumentNullException>(dictionary != null);

			// The key is the accessed member's name: () => item.Count gives "Count", and the
			// compiled expression supplies the value.
			var key = MemberHelper.GetMemberInfo(expr).NotNull().Name;
			var fn = expr.Compile();
			dictionary.Add(key, fn());
		}

		public static int IndexOf<T>(this LinkedList<T> source, LinkedListNode<T> node) {
			Contract.Requires<ArgumentNullException>(source != null);

			// A null node, or a node from another list, gives -1 without walking the list;
			// otherwise the index counts from First.
			if (node != null && ReferenceEquals(node.List, source)) {
				var current = source.First;
				for (int i = 0; i < source.Count; i++) {
					if (ReferenceEquals(current, node)) {
						return i;
					}
					current = current.Next;
				}
			}
			return -1;
		}
	}
}
