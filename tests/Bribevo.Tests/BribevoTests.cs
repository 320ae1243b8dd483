/*
 * xUnit facts that fix the observable behavior of the Bribevo helpers: argument guards, retries,
 * bisection, encodings, collections, iterators and LINQ over them, query providers, reflection,
 * dynamic XML, change notification, dispose handling and message texts. Each fact builds its
 * inputs inline and asserts results and exception types, so the expected values double as worked
 * examples. Nested classes derive from library bases to reach constructors and protected members
 * the tests need. B14 changes the thread's current culture and puts it back in a finally block, so
 * no other fact sees the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Bribevo.Algorithms;
using Bribevo.Automation;
using Bribevo.Auxiliaries;
using Bribevo.Collections;
using Bribevo.Iteration;
using Bribevo.Linq;
using Bribevo.Messages;
using Bribevo.Reflection;
using Bribevo.Text;
using Bribevo.Xml;
using Microsoft.CSharp;
using Xunit;

namespace Bribevo.Tests
{
    public class BribevoTests
    {
        [Fact]
        public void B1_Guards()
        {
            // InRange uses a half-open bound: 4 lies in [0, 5) and passes, while 5 throws
            // IndexOutOfRangeException.
            Gate.InRange(4, 0, 5);
            Assert.Throws<IndexOutOfRangeException>(() => Gate.InRange(5, 0, 5));
            // With a collection, membership is not what counts. 1 passes for the set {1, 2}, but 2
            // fails although the set holds it, as an index below the count of 2 would. 0 fails on
            // an empty list.
            Gate.InRange(1, new HashSet<int> { 1, 2 });
            Assert.Throws<IndexOutOfRangeException>(() => Gate.InRange(2, new HashSet<int> { 1, 2 }));
            Assert.Throws<IndexOutOfRangeException>(() => Gate.InRange(0, new ArrayList()));
            // The two empty inputs fail differently: an empty HashSet gives
            // IndexOutOfRangeException, while an empty ArrayList gives an
            // InvalidOperationException carrying Error.E_NULL_OR_EMPTY.
            Gate.NotEmpty(new HashSet<int> { 1 });
            Assert.Throws<IndexOutOfRangeException>(() => Gate.NotEmpty(new HashSet<int>()));
            Assert.Equal(Error.E_NULL_OR_EMPTY, Assert.Throws<InvalidOperationException>(() => Gate.NotEmpty(new ArrayList())).Message);

            // NotNull hands back its argument for chaining. For null it throws
            // InvalidOperationException, and the next line compares the exact message text, so
            // editing that message breaks the test.
            Assert.Equal("x", "x".NotNull());
            Assert.Equal("引数がnullです。 オブジェクトを確認してください。", Assert.Throws<InvalidOperationException>(() => Gate.NotNull<object>(null)).Message);
            // A factory supplies the exception to throw. A factory that returns null falls back to
            // InvalidOperationException, and a null factory is refused with ArgumentNullException
            // even when the value is not null.
            Assert.Throws<TimeoutException>(() => Gate.NotNull<string>(null, () => new TimeoutException()));
            Assert.Throws<InvalidOperationException>(() => Gate.NotNull<string>(null, () => null));
            Assert.Throws<ArgumentNullException>(() => Gate.NotNull("x", null));

            // Zero counts as positive; only -1 throws.
            Gate.Positive(0);
            Assert.Throws<ArgumentOutOfRangeException>(() => Gate.Positive(-1));
            // RequireNotNull reports the given name as ParamName.
            Assert.Equal("p", Assert.Throws<ArgumentNullException>(() => Gate.RequireNotNull(null, "p")).ParamName);
            Gate.Requires<ArgumentException>(true);
            // Requires throws only on false, as the requested type with the given message as its
            // Message.
            Assert.Equal("bad", Assert.Throws<ArgumentException>(() => Gate.Requires<ArgumentException>(false, "bad")).Message);
            Assert.Throws<FormatException>(() => Gate.Requires<FormatException>(false));
        }

        [Fact]
        public void B2_Retry()
        {
            int calls = 0;
            // The first two calls throw and the third returns calls = 3, which becomes the result;
            // three tries are just enough.
            Assert.Equal(3, Gate.Retry(() => { if (++calls < 3) throw new IOException(); return calls; }, 3));
            calls = 0;
            // When every call throws, the last IOException escapes after exactly the allowed 2
            // attempts.
            Assert.Throws<IOException>(() => Gate.Retry<int>(() => { calls++; throw new IOException(); }, 2));
            Assert.Equal(2, calls);
            // RetryNotNull treats a null result as a failure and ends with
            // InvalidOperationException.
            Assert.Equal("ok", Gate.RetryNotNull(() => "ok", 2));
            Assert.Throws<InvalidOperationException>(() => Gate.RetryNotNull<string>(() => null, 2));
            // Zero tries and a null function are refused before any call.
            Assert.Throws<ArgumentException>(() => Gate.Retry(() => 1, 0));
            Assert.Throws<ArgumentNullException>(() => Gate.Retry<int>(null, 1));
        }

        [Fact]
        public void B3_Bisection()
        {
            // For x*x - 2 on [0, 2] the result converges to the square root of 2, compared to 4
            // decimal places.
            Assert.Equal(Math.Sqrt(2), Calculation.Bisection(x => x * x - 2, 0, 2), 4);
            // The root of x - 1 is exactly 1, the midpoint of [0, 2], so the result is compared
            // exactly.
            Assert.Equal(1.0, Calculation.Bisection(x => x - 1, 0, 2));
            // x*x + 1 has no real root, so the result is NaN rather than an exception.
            Assert.True(double.IsNaN(Calculation.Bisection(x => x * x + 1, -1, 2)));
            // An empty interval [1, 1] and a fourth argument of 1 throw ArgumentException; a null
            // function throws ArgumentNullException.
            Assert.Throws<ArgumentException>(() => Calculation.Bisection(x => x, 1, 1));
            Assert.Throws<ArgumentException>(() => Calculation.Bisection(x => x, 0, 1, 1));
            Assert.Throws<ArgumentNullException>(() => Calculation.Bisection(null, 0, 1));
        }

        [Fact]
        public void B4_ByteEncodings()
        {
            var bytes = new byte[] { 0xFF, 0x01 };
            // The bytes 0xFF 0x01 encode in Base64 as "/wE=", with standard padding.
            Assert.Equal("/wE=", bytes.ToBase64String());
            // 11111 11100 00000 and the last bit padded to 10000
            Assert.Equal(new byte[] { 31, 28, 0, 16 }, bytes.ToNbitValues(5));
            // The 5-bit values above map through A-Z and then 2-7: 31 is '7', 28 is '4', 0 is 'A'
            // and 16 is 'Q'. No '=' padding is added.
            Assert.Equal("74AQ", new string(bytes.ToBase32CharArray()));
            // With 4 bits the values are the nibbles, high one first.
            Assert.Equal(new byte[] { 0xF, 0xF, 0x0, 0x1 }, bytes.ToNbitValues(4));
            // Empty input yields no values, and a width of 9 throws ArgumentOutOfRangeException.
            Assert.Empty(new byte[0].ToNbitValues(3));
            Assert.Throws<ArgumentOutOfRangeException>(() => bytes.ToNbitValues(9));
            Assert.Throws<ArgumentNullException>(() => ((byte[])null).ToBase32CharArray());
        }

        [Fact]
        public void B5_LimitedQueue()
        {
            var q = new LimitedQueue<int>(3);
            // ForceEnqueue returns the item it added, even past the capacity of 3, so its result
            // is not a count.
            for (int i = 1; i <= 5; i++)
                Assert.Equal(i, q.ForceEnqueue(i));
            // Once the queue is full, each new item drops the oldest. After 1 to 5 only 3, 4 and 5
            // remain, and they dequeue in that order.
            Assert.Equal(new[] { 3, 4, 5 }, q);
            Assert.Equal(3, q.Dequeue());
            Assert.Equal(2, q.Count);
            q.Dequeue();
            q.Dequeue();
            // Dequeue on an empty queue throws InvalidOperationException, and a capacity of 0 is
            // refused.
            Assert.Throws<InvalidOperationException>(() => q.Dequeue());
            Assert.Throws<ArgumentOutOfRangeException>(() => new LimitedQueue<int>(0));
        }

        /// <summary>
        /// Makes the serialization constructor callable, so the test can rebuild a collection from
        /// a SerializationInfo.
        /// </summary>
        class Md : MDCollection<int, string, int>
        {
            public Md(SerializationInfo info, StreamingContext context) : base(info, context) { }
        }

        [Fact]
        public void B6_MDCollection()
        {
            // The factory makes the inner dictionary for each new outer key, which is why md[2] is
            // a SortedDictionary after SetValue.
            var md = new MDCollection<int, string, int>(() => new SortedDictionary<string, int>());
            md[1, "a"] = 10;
            md[1, "b"] = 11;
            md.SetValue(2, "a", 20);
            Assert.Equal(11, md[1, "b"]);
            Assert.IsType<SortedDictionary<string, int>>(md[2]);
            // An outer entry set to null is replaced on a two-key write: md[4, "a"] = 1 reads back
            // as 1.
            md[4] = null;
            md[4, "a"] = 1;
            Assert.Equal(1, md[4, "a"]);
            md[1, "a"] = 12;
            Assert.Equal(12, md[1, "a"]);
            // Reads throw KeyNotFoundException both for a missing outer key and for an outer entry
            // that is null.
            Assert.Throws<KeyNotFoundException>(() => md[9, "a"]);
            md[5] = null;
            Assert.Throws<KeyNotFoundException>(() => md[5, "a"]);
            Assert.Throws<ArgumentNullException>(() => new MDCollection<int, string, int>(null));

            // as a formatter does it: GetObjectData, the deserialization constructor, OnDeserialization
            var info = new SerializationInfo(typeof(Md), new FormatterConverter());
            md.GetObjectData(info, default);
            var copy = new Md(info, default);
            copy.OnDeserialization(null);
            Assert.Equal(20, copy[2, "a"]);
            Assert.Equal(11, copy[1, "b"]);
            // The rebuilt copy keeps both entries and the factory, so a new outer key 3 again gets
            // a SortedDictionary.
            copy[3, "x"] = 7;
            Assert.IsType<SortedDictionary<string, int>>(copy[3]);
        }

        [Fact]
        public void B7_CollectionHelpers()
        {
            var user = new { Age = 42, Name = "n" };
            var dict = new Dictionary<string, int>();
            // Add takes the key from the member in the expression: () => user.Age stores 42 under
            // "Age".
            dict.Add(() => user.Age);
            Assert.Equal(42, dict["Age"]);
            // A repeated key throws ArgumentException. An expression with no member, such as () =>
            // 1, throws InvalidOperationException.
            Assert.Throws<ArgumentException>(() => dict.Add(() => user.Age));
            Assert.Throws<InvalidOperationException>(() => dict.Add(() => 1));
            Assert.Throws<ArgumentNullException>(() => ((IDictionary<string, int>)null).Add(() => user.Age));

            var list = new LinkedList<int>(new[] { 5, 6, 7 });
            // IndexOf gives the 0-based position of the node itself, so Last is 2. A node of
            // another list with the same value gives -1, as does null; only a null list throws.
            Assert.Equal(2, list.IndexOf(list.Last));
            Assert.Equal(-1, list.IndexOf(new LinkedListNode<int>(6)));
            Assert.Equal(-1, list.IndexOf(null));
            Assert.Throws<ArgumentNullException>(() => ((LinkedList<int>)null).IndexOf(null));
        }

        [Fact]
        public void B8_Iterators()
        {
            var hello = "hello".AsIterable();
            var b = hello.Begin();
            var e = hello.End();
            // Begin is index 0 and End is one past the last character, so Distance is 5.
            Assert.Equal(5, b.Distance(e));
            // Next and Prior return moved copies: indices 1 to 4 give "ell", and b.Index is still
            // 0 below.
            Assert.Equal("ell", Iterable.ToString(b.Next(), e.Prior()));
            Assert.Equal("hello", new string(Iterable.ToArray(b, e)));
            Assert.Equal("hello", string.Concat(hello.ToEnumerable()));
            // FindIterator stops at the first match, 'l' at index 2. A miss returns an iterator
            // equal to End but a different object.
            Assert.Equal(2, Iterable.FindIterator(b, e, 'l').Index);
            var miss = Iterable.FindIterator(b, e, 'z');
            Assert.True(miss.Equals(e));
            Assert.NotSame(e, miss);
            Assert.Equal(0, b.Index);

            var it = hello.Begin();
            // Trace: the first MoveNext goes from 0 to 1 and returns true, and Advance(3) reaches
            // 4, still in range. The step onto End still answers true; only the step after it
            // answers false.
            Assert.True(hello.MoveNext(it));
            Assert.True(it.Advance(3));
            Assert.True(hello.InRange(it));
            Assert.True(hello.MoveNext(it));
            Assert.False(hello.MoveNext(it));
            // An iterator moved out of range compares equal to null and throws
            // IndexOutOfRangeException on Current.
            Assert.True(it.Equals((IIterator)null));
            Assert.Throws<IndexOutOfRangeException>(() => it.Current);

            var numbers = new List<int> { 1, 2, 3 };
            var li = numbers.AsIterable().Begin();
            li.Current = 10;
            Assert.Equal(10, numbers[0]);
            // Advance(3) from 0 lands on index 3, the end of the three items, and returns false,
            // yet the iterator still moves: Distance back to Begin is -3. Iterators of different
            // lists have no distance, so the result is null.
            Assert.False(li.Advance(3));
            Assert.Equal(-3, li.Distance(numbers.AsIterable().Begin()));
            Assert.Null(li.Distance(new List<int> { 1 }.AsIterable().Begin()));

            var words = new LinkedList<string>(new[] { "a", "b", "c" });
            // A null node stands for End.
            var first = new LinkedListIterator<string>(words, words.First);
            var last = new LinkedListIterator<string>(words, null);
            Assert.Equal(2, first.Distance(new LinkedListIterator<string>(words, words.Last)));
            Assert.Equal(new[] { "a", "b", "c" }, Iterable.ToEnumerable(first, last));
            // first.Next().Next() sits on "c"; its Prior reads "b", and writing Current changes
            // the last node's value.
            var third = first.Next().Next();
            Assert.Equal("b", third.Prior().Current);
            third.Current = "C";
            Assert.Equal("C", words.Last.Value);
            // Advance(2) from the last node passes the end, returns false and leaves the iterator
            // equal to End. End's Current throws InvalidOperationException, not the
            // IndexOutOfRangeException the string iterator gives.
            Assert.False(third.Advance(2));
            Assert.True(third.Equals(last));
            Assert.Throws<InvalidOperationException>(() => last.Current);

            IEqualityComparer<IIterator> comparer = new IteratorEqualityComparer();
            Assert.True(comparer.Equals(hello.Begin(), hello.Begin()));
            Assert.False(comparer.Equals(hello.Begin(), hello.End()));
            // Iterators at the same position compare equal, and null compares equal to End, as
            // with the string iterator above.
            Assert.True(IteratorEqualityComparer.Equals(null, hello.End()));

            Assert.Throws<ArgumentNullException>(() => ((string)null).AsIterable());
            // Position 3 is past "ab", whose End is 2, so it is refused; a node from another list
            // throws ArgumentException.
            Assert.Throws<IndexOutOfRangeException>(() => new StringIterator("ab", 3));
            Assert.Throws<ArgumentException>(() => new LinkedListIterator<string>(new LinkedList<string>(), words.First));
        }

        [Fact]
        public void B9_LinqToIterable()
        {
            var hello = "hello".AsIterable();
            // Select maps each element and keeps the range length of 5.
            var upper = LinqToIterable.Select(hello, c => char.ToUpper(c));
            Assert.Equal("HELLO", new string(Iterable.ToArray(upper.Begin(), upper.End())));
            Assert.Equal(5, upper.Begin().Distance(upper.End()));

            // the first and the last element are rejected
            var where = LinqToIterable.Where(hello, c => c != 'h' && c != 'o');
            Assert.Equal("ell", new string(Iterable.ToArray(where.Begin(), where.End())));
            Assert.True(where.Any());
            var begin = where.Begin();
            // Copy gives an independent iterator: moving the copy leaves begin on 'e'.
            var copy = begin.Copy();
            copy.MoveNext();
            Assert.Equal('e', begin.Current);
            Assert.Equal('l', copy.Current);
            // On the filtered "ell", copy stands on the first 'l'. Advance(1) reaches the second
            // 'l', Advance(2) would pass the end and returns false, and a negative step throws.
            Assert.True(copy.Advance(1));
            Assert.False(copy.Advance(2));
            Assert.Throws<ArgumentOutOfRangeException>(() => copy.Advance(-1));

            var seen = new List<char>();
            // The one-argument overload receives each element in order.
            LinqToIterable.ForEach<char, object>(upper, seen.Add);
            Assert.Equal("HELLO", new string(seen.ToArray()));
            var left = new List<int?>();
            // The two-argument overload receives the current iterator and End. The distances 3, 2,
            // 1 count kept elements, not source positions, which would give 4, 3, 2.
            LinqToIterable.ForEach<char, object>(where, (cur, end) => left.Add(cur.Distance(end)));
            Assert.Equal(new int?[] { 3, 2, 1 }, left);

            bool empty = false;
            var none = LinqToIterable.Where(hello, c => false);
            Assert.False(none.Any());
            // WhenEmpty runs its action only for a range with no elements.
            LinqToIterable.WhenEmpty(none, () => empty = true);
            Assert.True(empty);
            empty = false;
            LinqToIterable.WhenEmpty(where, () => empty = true);
            Assert.False(empty);
            Assert.Throws<ArgumentNullException>(() => LinqToIterable.Select<char, char>(hello, null));
        }

        [Fact]
        public void B10_EnumerableExtensions()
        {
            var xs = new[] { 1, 2, 3, 4, 5 };
            // Pairs are cut from consecutive items, and a short last block is filled with
            // default(int), so 5 pairs with 0.
            Assert.Equal(new[] { Tuple.Create(1, 2), Tuple.Create(3, 4), Tuple.Create(5, 0) }, xs.BlockTie2());
            // Blocks of three are filled with the given 0: 1+2+3 = 6 and 4+5+0 = 9.
            Assert.Equal(new[] { 6, 9 }, xs.BlockSelect((a, b, c) => a + b + c, 0));
            var sums = new List<int>();
            // A ten-wide block is filled with 100: 15 from the items 1 to 5 plus five 100s gives
            // 515.
            xs.BlockForEach((a, b, c, d, e, f, g, h, i, j) => sums.Add(a + b + c + d + e + f + g + h + i + j), 100);
            Assert.Equal(new[] { 515 }, sums);
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, xs.BlockSelect1(x => x.ToString()));

            // The first function handles the first item and the second handles the rest: ""
            // becomes "1", then ",2" is added, and so on. With no items the seed comes back
            // untouched.
            Assert.Equal("1,2,3,4,5", xs.Aggregate("", (acc, x) => acc + x, (acc, x) => acc + "," + x));
            Assert.Equal("", new int[0].Aggregate("", (acc, x) => "head", (acc, x) => "tail"));
            // Cycle repeats its arguments without end, so Take bounds it; calling it with no
            // arguments throws.
            Assert.Equal(new[] { 1, 2, 1, 2, 1 }, EnumerableExtensions.Cycle(1, 2).Take(5));
            // An empty source yields the one produced value, while a non-empty source is returned
            // as the same instance.
            Assert.Equal(new[] { 9 }, new int[0].DefaultIfEmpty(() => 9));
            Assert.Same(xs, xs.DefaultIfEmpty(() => 9));
            int total = 0;
            // ForEach returns its source, so calls chain: 15 from all items plus 5 from the
            // filtered pass gives 20.
            Assert.Same(xs, xs.ForEach(x => total += x));
            xs.Where(x => x > 4).ForEach(x => total += x);
            Assert.Equal(20, total);
            Assert.True(new int[0].IsEmpty());
            Assert.False(((IEnumerable)xs).IsEmpty());
            Assert.True(new[] { 1 }.IsSingle());
            Assert.False(xs.IsSingle());
            Assert.False(((IEnumerable)new int[0]).IsSingle());
            Assert.True(((IEnumerable)new[] { 1 }).IsSingle());
            // Padding fills up to a multiple of the size. Five items become six with a trailing 0,
            // five items at size 5 need no padding, and size 0 throws.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 0 }, xs.Padding(3));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, xs.Where(x => true).Padding(5, -1));
            // Each item is mapped and the first mapped value passing the test is kept: 2, 4, 6, 8
            // gives 8. A null source gives an empty sequence.
            Assert.Equal(new[] { 8 }, xs.SelectFirstAsEnumerable(x => x * 2, y => y > 6));
            Assert.Empty(((int[])null).SelectFirstAsEnumerable(x => x, y => true));
            // With no passing value the default 0 comes back; without a test the result is the
            // first mapped value, 2.
            Assert.Equal(0, xs.SelectFirstOrDefault(x => x, y => y > 9));
            Assert.Equal(2, xs.SelectFirstOrDefault(x => x * 2));
            Assert.Equal(new[] { 7 }, EnumerableExtensions.Single(7));
            // Stringize joins with no separator by default, so a string comes back unchanged;
            // other items are joined by their text.
            Assert.Equal("abc", "abc".Stringize());
            Assert.Equal("a-b", new[] { "a", "b" }.Stringize("-"));
            Assert.Equal("1;2", new[] { 1, 2 }.Stringize(";"));
            Assert.Equal(1, EnumerableExtensions.ToDictionary(new[] { new KeyValuePair<string, int>("a", 1) })["a"]);
            bool called = false;
            new int[0].WhenEmpty(() => called = true);
            Assert.True(called);
            called = false;
            ((IEnumerable)xs).WhenEmpty(() => called = true);
            Assert.False(called);

            Assert.Throws<ArgumentException>(() => EnumerableExtensions.Cycle<int>());
            Assert.Throws<ArgumentNullException>(() => ((int[])null).BlockSelect2((a, b) => a));
            Assert.Throws<ArgumentNullException>(() => xs.BlockForEach3(null));
            Assert.Throws<ArgumentException>(() => xs.Padding(0));
        }

        /// <summary>
        /// Serves Query&lt;int&gt; expressions from an in-memory list.
        /// </summary>
        class ListProvider : QueryProvider
        {
            readonly IQueryable source;

            public ListProvider(IEnumerable<int> items) { source = items.AsQueryable(); }

            public override string GetQueryText(Expression expression) { return expression.ToString(); }

            public override object Execute(Expression expression)
            {
                // The query's root constant is swapped for the list's IQueryable. An enumerable
                // result type becomes a new LINQ to Objects query; anything else, such as Count,
                // is executed to a value.
                var body = new RootSwap(source).Visit(expression);
                return typeof(IEnumerable).IsAssignableFrom(body.Type)
                    ? source.Provider.CreateQuery(body)
                    : source.Provider.Execute(body);
            }

            class RootSwap : ExpressionVisitor
            {
                readonly IQueryable source;
                public RootSwap(IQueryable source) { this.source = source; }
                protected override Expression VisitConstant(ConstantExpression node)
                {
                    // Only a constant holding a Query<int> is treated as the root; every other
                    // constant stays as it is.
                    return node.Value is Query<int> ? Expression.Constant(source) : node;
                }
            }
        }

        [Fact]
        public void B11_QueryProvider()
        {
            var provider = new ListProvider(new[] { 1, 2, 3, 4 });
            var query = new Query<int>(provider);
            // The values 3 and 4 pass x > 2 and come back largest first.
            Assert.Equal(new[] { 4, 3 }, query.Where(x => x > 2).OrderByDescending(x => x));
            Assert.Equal(4, query.Count());
            // The non-generic CreateQuery still yields a Query<int> whose ElementType is int.
            var untyped = ((IQueryProvider)provider).CreateQuery(query.Where(x => x > 3).Expression);
            Assert.IsType<Query<int>>(untyped);
            Assert.Equal(new object[] { 4 }, untyped.Cast<object>().ToArray());
            Assert.Equal(typeof(int), untyped.ElementType);
            // A string constant is not a sequence of int, so it is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => new Query<int>(provider, Expression.Constant("x")));
            Assert.Throws<ArgumentNullException>(() => new Query<int>(null));
            Assert.Throws<ArgumentNullException>(() => provider.CreateQuery<int>(null));
        }

        /// <summary>
        /// Name carries a Description and Age has none, so attribute lookups are tested both ways.
        /// </summary>
        class Sample
        {
            [Description("n")]
            public string Name { get; set; }
            public int Age { get; set; }
        }

        /// <summary>
        /// IntList names no element type itself, so the element type must be found through its base
        /// class.
        /// </summary>
        class IntList : List<int> { }

        [Fact]
        public void B12_Reflection()
        {
            var name = typeof(Sample).GetProperty("Name");
            Assert.Equal("n", name.GetAttribute<DescriptionAttribute>().Single().Description);
            Assert.Empty(typeof(Sample).GetProperty("Age").GetAttribute<DescriptionAttribute>());
            var s = new Sample();
            Assert.Equal("Age", MemberHelper.GetMemberInfo(() => s.Age).Name);
            // The cast to object wraps s.Age in a Convert node, so no plain member access is found
            // and the result is null.
            Assert.Null(MemberHelper.GetMemberInfo(() => (object)s.Age));
            // The same PropertyInfo object comes back, and an unknown name gives null.
            Assert.Same(name, MemberHelper.GetPropertyInfo(typeof(Sample), "Name"));
            Assert.Null(MemberHelper.GetPropertyInfo(typeof(Sample), "Missing"));
            var pid = MemberHelper.GetPropertyInfoDictionary(typeof(Sample));
            // The property dictionary is cached per type.
            Assert.Same(pid, MemberHelper.GetPropertyInfoDictionary(typeof(Sample)));
            Assert.Equal(new[] { "Name" }, pid.FindByA<DescriptionAttribute>(a => a.Description == "n").Select(p => p.Name));
            // SelectWithA passes null for a property that lacks the attribute, which selects Age.
            Assert.Equal(new[] { "Age" }, pid.SelectWithA<DescriptionAttribute>(a => a == null).Select(t => t.Item1.Name));

            Assert.Equal(typeof(IEnumerable<int>), TypeHelper.FindIEnumerableT(typeof(List<int>)));
            // string gives null here, although it implements IEnumerable<char>.
            Assert.Null(TypeHelper.FindIEnumerableT(typeof(string)));
            Assert.Equal(typeof(char), TypeHelper.GetElementType(typeof(char[])));
            // IntList resolves to int through its base, and a type that is not a sequence comes
            // back as itself.
            Assert.Equal(typeof(int), TypeHelper.GetElementType(typeof(IntList)));
            Assert.Equal(typeof(Sample), TypeHelper.GetElementType(typeof(Sample)));
            Assert.Equal(0, TypeHelper.GetDefaultOf(typeof(int)));
            Assert.Null(TypeHelper.GetDefaultOf(typeof(string)));

            // The CodeDOM method keeps the name, type parameter and parameter names of
            // Enumerable.Repeat.
            var method = CodeDomHelper.MethodInfoToCodeDom(typeof(Enumerable).GetMethod("Repeat"));
            Assert.Equal("Repeat", method.Name);
            Assert.Equal("TResult", method.TypeParameters[0].Name);
            Assert.Equal(new[] { "element", "count" }, method.Parameters.Cast<System.CodeDom.CodeParameterDeclarationExpression>().Select(p => p.Name));
            // Type arguments are written with the given provider's C# keywords, next to the
            // generic type's full name.
            Assert.Equal("System.Collections.Generic.Dictionary<string, int>",
                CodeDomHelper.GenericClassNameToString(typeof(Dictionary<string, int>), new CSharpCodeProvider()));

            Assert.Throws<ArgumentNullException>(() => MemberHelper.GetPropertyInfo(null, "x"));
            Assert.Throws<ArgumentException>(() => MemberHelper.GetPropertyInfo(typeof(Sample), ""));
            Assert.Throws<ArgumentNullException>(() => CodeDomHelper.GenericClassNameToString(typeof(int), null));
        }

        [Fact]
        public void B13_CharacterClasses()
        {
            Assert.True('漢'.IsCJKUnifiedIdeographs());
            Assert.False('a'.IsCJKUnifiedIdeographs());
            // Extension A ends at U+4DBF, and U+4DC0 begins the next block.
            Assert.True('\u3400'.IsCJKUnifiedIdeographsExA());
            Assert.True('\u4DBF'.IsCJKUnifiedIdeographsExA());
            Assert.False('\u4DC0'.IsCJKUnifiedIdeographsExA());
            Assert.True('あ'.IsHiragana());
            Assert.False('ア'.IsHiragana());
            Assert.True('ア'.IsKatanaka());
            // U+2028 is a line separator; '\n' is not.
            Assert.True('\u2028'.IsLineSeparator());
            Assert.False('\n'.IsLineSeparator());
            // '~' is unreserved in RFC 3986, while '/' is a reserved delimiter.
            Assert.True('~'.IsRfc3986Unreserved());
            Assert.False('/'.IsRfc3986Unreserved());
        }

        [Fact]
        public void B14_DynamicXml()
        {
            var element = XElement.Parse("<r xmlns='urn:x' id='7'><item>1</item><item>2.5</item><flag>true</flag></r>");
            dynamic root = new DynamicXElement(element);
            // Member names pick children by local name, so the default namespace urn:x need not be
            // given.
            dynamic items = root.item;
            int one = items[0];
            double two;
            var culture = CultureInfo.CurrentCulture;
            // items[1] is read under de-DE, whose decimal separator is a comma, and still gives
            // 2.5, so the text is parsed without regard to culture. The finally block restores the
            // culture for other tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { two = items[1]; } finally { CultureInfo.CurrentCulture = culture; }
            bool flag = root.flag;
            Assert.Equal(1, one);
            Assert.Equal(2.5, two);
            Assert.True(flag);
            // A missing child gives null, Name() gives the expanded name, and All() yields each of
            // the 3 children.
            Assert.Null(root.missing);
            Assert.Equal("{urn:x}r", root.Name());
            Assert.Equal(3, ((IEnumerable<DynamicXElement>)root.All()).Count());
            // Converting to XElement returns the wrapped element itself.
            XElement back = root;
            Assert.Same(element, back);
            string text = root.flag;
            Assert.Equal("true", text);

            // The _ member gives the attributes. Reading one yields its values, assigning writes
            // the value's text, a new name is added at the end, and null removes the attribute.
            // The xmlns declaration counts among them.
            dynamic attrs = root._;
            Assert.Equal(new[] { "7" }, (IEnumerable<string>)attrs.id);
            attrs.id = 8;
            attrs.extra = "e";
            Assert.Equal("8", element.Attribute("id").Value);
            XAttribute[] all = attrs;
            Assert.Equal(new[] { "xmlns", "id", "extra" }, all.Select(a => a.Name.LocalName));
            attrs.extra = null;
            Assert.Null(element.Attribute("extra"));
            Assert.Equal("{urn:x}r.Attributes", attrs.ToString());

            // The text "true" is not an int, so the conversion throws FormatException.
            Assert.Throws<FormatException>(() => { int bad = root.flag; });
            Assert.Throws<ArgumentNullException>(() => new DynamicXElement((XElement)null));
            Assert.Throws<ArgumentNullException>(() => new DynamicXAttributes(null));
        }

        class Person : NotificationObject
        {
            int age;
            /// <summary>
            /// The expression overload raises the event with the property's name, "Age".
            /// </summary>
            public int Age { get { return age; } set { age = value; RaisePropertyChanged(() => Age); } }
            public void Touch(params string[] names) { RaisePropertyChanged(names); }
            public void Raise(string name) { RaisePropertyChanged(name); }
        }

        [Fact]
        public void B15_PropertyChanged()
        {
            var p = new Person();
            var names = new List<string>();
            PropertyChangedEventHandler handler = (s, e) => names.Add(e.PropertyName);
            p.PropertyChanged += handler;
            p.Age = 3;
            p.Touch("A", "B");
            p.Raise("C");
            // Names arrive in raise order, one per name passed; after the handler is removed,
            // nothing more is recorded.
            Assert.Equal(new[] { "Age", "A", "B", "C" }, names);
            p.PropertyChanged -= handler;
            p.Age = 4;
            Assert.Equal(4, names.Count);
            // A null name and a null array are both refused.
            Assert.Throws<ArgumentNullException>(() => p.Raise(null));
            Assert.Throws<ArgumentNullException>(() => p.Touch(null));
        }

        class Resource : DisposableObject
        {
            public int Managed, Unmanaged;
            /// <summary>
            /// Each hook counts its calls, so the test can see that it runs once.
            /// </summary>
            protected override void DisposeManagedResource() { Managed++; }
            protected override void DisposeUnmanagedResource() { Unmanaged++; }
            public void Use() { VerifyNotDisposed(); }
        }

        class Temp : TempAutomationObject
        {
            public Temp(object obj) : base(obj) { }
            public void Use() { VerifyNotDisposed(); }
        }

        [Fact]
        public void B16_DisposePattern()
        {
            var r = new Resource();
            r.Use();
            r.Dispose();
            // A second Dispose runs no hook again, and after disposal any checked use throws
            // ObjectDisposedException.
            r.Dispose();
            Assert.Equal(1, r.Managed);
            Assert.Equal(1, r.Unmanaged);
            Assert.Throws<ObjectDisposedException>(() => r.Use());

            var t = new Temp(new object());
            t.Use();
            Assert.False(t.IsDisposed);
            // Disposing a Temp marks it disposed and clears Object.
            t.Dispose();
            Assert.True(t.IsDisposed);
            Assert.Null(t.Object);
            Assert.Throws<ObjectDisposedException>(() => t.Use());

            var held = new object();
            var d = new Temp(held);
            // Detach hands the held object back and clears Object without marking the wrapper
            // disposed.
            Assert.Same(held, d.Detach());
            Assert.Null(d.Object);
            Assert.False(d.IsDisposed);
        }

        [Fact]
        public void B17_SerializationHelper()
        {
            var info = new SerializationInfo(typeof(object), new FormatterConverter());
            info.AddValue("n", 5);
            info.AddValue("s", "x");
            // GetValue<T> reads a typed value, and InitValue assigns one to an out variable; a
            // missing name throws SerializationException.
            Assert.Equal(5, info.GetValue<int>("n"));
            info.InitValue("s", out string s);
            Assert.Equal("x", s);
            Assert.Throws<SerializationException>(() => info.GetValue<int>("missing"));
        }

        [Fact]
        public void B18_Utilities()
        {
            var it = "ab".AsIterable().Begin();
            // Copy clones the iterator, so moving the copy leaves the original on 'a'.
            var copy = it.Copy();
            copy.MoveNext();
            Assert.Equal('a', it.Current);
            Assert.Equal('b', copy.Current);
            // IsFinite is false for NaN and for both infinities.
            Assert.True(1.5.IsFinite());
            Assert.False(double.NaN.IsFinite());
            Assert.False(double.NegativeInfinity.IsFinite());
            Assert.Throws<ArgumentNullException>(() => Utility.Copy<StringIterator>(null));
        }

        [Fact]
        public void B19_Messages()
        {
            // Every public static string of Error and Info must be non-empty, and a failing
            // property's name becomes the assertion message.
            foreach (var type in new[] { typeof(Error), typeof(Info) })
                foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)))
                    Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name);
            // Two texts are compared exactly, so editing them breaks the test.
            Assert.Equal("ファイルが見つかりません。", Error.E_FILE_NOT_FOUND);
            Assert.Equal("トレースを開始します。", Info.TraceStart);
        }
    }
}
