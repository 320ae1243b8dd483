/*
 * Exercises a parser-combinator library whose rules run over a token type with an action context.
 * In rule expressions, % sequences rules, | tries alternatives and & needs both sides to match;
 * indexers attach actions, and ZeroOrMore, OneOrMore and ZeroOrOne repeat a rule. A run takes an
 * iterable source, a context and an optional skipper, and returns a result with a match flag and
 * an end iterator. Log and Numbers are the contexts that actions fill, and Stop reads the index
 * where a run ended. Grammer subclasses bundle a rule with a skipper, and ExpressionBuilder turns
 * a grammar's actions into a stack of expression trees.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using Bribevo.Iteration;
using Bribevo.Spiritual;
using Bribevo.Spiritual.Appendix;
using Bribevo.Spiritual.Auxiliaries;
using Xunit;
using R = Bribevo.Spiritual.Rules<char, Bribevo.Tests.Log>;
using C = Bribevo.Spiritual.CharRules<Bribevo.Tests.Log>;
using N = Bribevo.Spiritual.CharRules<Bribevo.Tests.Numbers>;

namespace Bribevo.Tests
{
    /// <summary>
    /// Action context that records strings in the order the rule actions fire.
    /// </summary>
    public class Log
    {
        public readonly List<string> Items = new List<string>();
    }

    /// <summary>
    /// Action context that sorts parsed values into integer, real and other lists.
    /// </summary>
    public class Numbers
    {
        public readonly List<int> Ints = new List<int>();
        public readonly List<double> Reals = new List<double>();
        public readonly List<object> Others = new List<object>();
    }

    public class SpiritualTests
    {
        /// <summary>
        /// Gives the index where a run ended by treating its result iterator as random-access.
        /// </summary>
        static int Stop<T>(RuleResult<T> r) where T : IEquatable<T>
        {
            return ((IRandomAccessIterator<T>)r.Iterator).Index;
        }

        [Fact]
        public void P1_TokenRules()
        {
            var log = new Log();
            // An action with (a, t) gets the context and the matched token; an action with (a)
            // gets only the context.
            var sign = R.Case('+', '-')[(a, t) => a.Items.Add("sign " + t)];
            var digit = R.If(char.IsDigit)[(a, t) => a.Items.Add("digit " + t)];
            // Actions fire in match order: sign, then each digit, then number. The whitespace
            // skipper passed to Run drops the spaces before each token.
            var number = (sign.ZeroOrOne() % digit.OneOrMore())[a => a.Items.Add("number")];
            var r = (number % R.EndOfSource).Run(" - 1 2".AsIterable(), log, R.SkipIf(char.IsWhiteSpace));
            Assert.True(r.Match);
            Assert.Equal(new[] { "sign -", "digit 1", "digit 2", "number" }, log.Items);

            // a failed repetition leaves the last success where it was
            Assert.Equal(2, Stop(R.Eq("ab").ZeroOrMore().Run("aba".AsIterable(), log)));
            // On "aba", "ab" matches at 0 and the next try fails at index 2, so the position stays
            // at 2.
            Assert.Equal(2, Stop(R.Eq("ab").OneOrMore().Run("aba".AsIterable(), log)));
            Assert.False(R.Eq("ab").OneOrMore().Run("ba".AsIterable(), log).Match);
            // ZeroOrOne succeeds without consuming anything when the token differs.
            Assert.Equal(0, Stop(R.Eq('x').ZeroOrOne().Run("y".AsIterable(), log)));

            // Fail | x falls through to x, Any & Eq checks both sides on the same token, and Any
            // fails on an empty source.
            Assert.True((R.Fail | R.Eq('x')).Run("x".AsIterable(), log).Match);
            Assert.True((R.Any & R.Eq('x')).Run("x".AsIterable(), log).Match);
            Assert.False((R.Any & R.Eq('y')).Run("x".AsIterable(), log).Match);
            Assert.False(R.Any.Run("".AsIterable(), log).Match);
            Assert.Equal(0, Stop(R.Epsilon.Run("x".AsIterable(), log)));
            // While(pred, min, max) takes at most max tokens, so 3 of the five digits; "1a" has
            // fewer digits than min 2 and fails; min 0 matches without consuming.
            Assert.Equal(3, Stop(R.While(char.IsDigit, 2, 3).Run("12345".AsIterable(), log)));
            Assert.False(R.While(char.IsDigit, 2).Run("1a".AsIterable(), log).Match);
            Assert.True(R.While(char.IsDigit, 0).Run("a".AsIterable(), log).Match);
            // Plain chars become rules inside operator expressions; here 'a' is followed by "bc".
            Assert.True(('a' % R.Eq("bc") | 'x').Run("abc".AsIterable(), log).Match);

            // Calling Rule directly needs a start iterator, the context and a skipper. Matching
            // "ab" ends exactly at context.Last.
            var context = R.CreateContext("ab".AsIterable(), log);
            var manual = (R.Eq('a') % 'b').Rule(context.First.Copy(), context, R.NoSkip);
            Assert.True(manual.Match);
            Assert.True(manual.Iterator.Equals(context.Last));

            // min above max, a null predicate, a null holder, a null rule and a null source each
            // throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => R.While(char.IsDigit, 3, 2));
            Assert.Throws<ArgumentNullException>(() => R.If(null));
            Assert.Throws<ArgumentNullException>(() => new RuleHolder<char, Log>(null));
            Assert.Throws<ArgumentNullException>(() => ((IRule<char, Log>)null).Run("a".AsIterable(), log));
            Assert.Throws<ArgumentNullException>(() => R.Eq('a').Run(null, log));
        }

        [Fact]
        public void P2_CharRules()
        {
            var log = new Log();
            // StartOfLine and EndOfLine consume nothing. In "ab" neither holds after 'a', while in
            // "a\nb" Any consumes the newline between the two lines.
            Assert.False((C.Eq('a') % C.StartOfLine).Run("ab".AsIterable(), log).Match);
            Assert.True((C.StartOfLine % 'a' % C.EndOfLine % C.Any % C.StartOfLine % 'b' % C.EndOfLine).Run("a\nb".AsIterable(), log).Match);
            Assert.False((C.Eq('a') % C.EndOfLine).Run("ab".AsIterable(), log).Match);
            // Eq on a string passes the matched text to the action.
            Assert.Equal(2, Stop(C.Eq("ab")[(a, v) => a.Items.Add(v)].Run("abc".AsIterable(), log)));
            Assert.Equal(new[] { "ab" }, log.Items);
            Assert.Equal(3, Stop(C.Digits().Run("123x".AsIterable(), log)));
            // A trailing comma without digits is left unconsumed: "12," stops at 2 and "1,234,"
            // stops at 5.
            Assert.Equal(2, Stop(C.IntegralDigits().Run("12,".AsIterable(), log)));
            Assert.Equal(5, Stop(C.IntegralDigits().Run("1,234,".AsIterable(), log)));
            Assert.False(C.IntegralDigits(",", 5).Run("1,234".AsIterable(), log).Match);
            // The skipper drops the spaces before tokens, but the trailing space is not consumed,
            // so the match ends at 7, right after "1,000".
            Assert.Equal(7, Stop(('=' % C.IntegralDigits()).Run("= 1,000 ".AsIterable(), log, C.SkipIf(char.IsWhiteSpace))));
            Assert.Equal(10, Stop(C.HexDigits().Run("0123456789AB".AsIterable(), log)));
            Assert.False(C.HexDigits().Run("g".AsIterable(), log).Match);

            Assert.Throws<ArgumentNullException>(() => C.IntegralDigits(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => C.HexDigits(-1));
        }

        [Fact]
        public void P3_NumbersAndValues()
        {
            var nums = new Numbers();
            var end = N.Eq(',') | N.EndOfSource;
            // An item counts as an integer only if Int32 is followed by a comma or the end and
            // passes the filter that rejects 345; otherwise real takes it. Traced: 12 and 7 go to
            // Ints, while 345, -6.5 and 2.5e1 (25) go to Reals.
            var integer = (N.Int32 % end) & N.Int32.Filter(v => v != 345)[(a, v) => a.Ints.Add(v)];
            var real = N.Double[(a, v) => a.Reals.Add(v)];
            var item = integer | real;
            var list = item % (N.Eq(',') % item).ZeroOrMore() % N.EndOfSource;
            Assert.True(list.Run("12, 345, -6.5,7, 2.5e1".AsIterable(), nums).Match);
            Assert.Equal(new[] { 12, 7 }, nums.Ints);
            Assert.Equal(new[] { 345, -6.5, 25 }, nums.Reals);
            Assert.False(N.Int32.Run("x1".AsIterable(), nums).Match);

            // Number takes a NumberParserInfo and a converter that receives the matched text and
            // that info. This gives "1,234.5" as 1234.5m, hex "1F" as 31 and the parenthesised
            // currency text as -12.5m.
            var grouped = N.Number(new NumberParserInfo(NumberStyles.Number), (s, i) => decimal.Parse(s, i.Styles, i.FormatInfo));
            var hex = N.Number(NumberParserInfo.HexNumber, (s, i) => int.Parse(s, i.Styles, i.FormatInfo));
            var money = N.Number(new NumberParserInfo(NumberStyles.Currency), (s, i) => decimal.Parse(s, i.Styles, i.FormatInfo));
            Assert.True(grouped[(a, v) => a.Others.Add(v)].Run("1,234.5".AsIterable(), nums).Match);
            Assert.True(hex[(a, v) => a.Others.Add(v)].Run("1F".AsIterable(), nums).Match);
            Assert.True(money[(a, v) => a.Others.Add(v)].Run("(¤12.5)".AsIterable(), nums).Match);
            // ToConvertible with a selector maps the matched text, here to its length, 4.
            Assert.True(N.Digits().ToConvertible(s => s.Length)[(a, v) => a.Others.Add(v)].Run("4321".AsIterable(), nums).Match);
            Assert.Equal(new object[] { 1234.5m, 31, -12.5m, 4 }, nums.Others);
            // Grouped and currency parsing both take the trailing minus, stopping at 3.
            Assert.Equal(3, Stop(grouped.Run("12-".AsIterable(), nums)));
            Assert.Equal(3, Stop(money.Run("12-".AsIterable(), nums)));
            IEnumerable<char> lazy = null;
            // With an IEnumerable<char> selector, the action receives the matched chars, which
            // still read "12" after the run.
            var digits = N.Digits().ToConvertible((IEnumerable<char> s) => s)[(a, v) => lazy = v];
            Assert.True((digits % N.Eq('x')).Run("12x".AsIterable(), nums).Match);
            Assert.Equal("12", string.Concat(lazy));
            var text = N.Digits().ToConvertible();
            // ToConvertible with no selector on an already converted rule returns the same
            // instance.
            Assert.Same(text, text.ToConvertible());

            Assert.Throws<ArgumentNullException>(() => N.Int32.Filter(null));
            Assert.Throws<ArgumentNullException>(() => N.Number<int>(null, (s, i) => 0));
        }

        [Fact]
        public void P4_RecursiveRules()
        {
            var log = new Log();
            // NewRule makes a reference that group can use before it is defined; until Rule is
            // assigned, the run fails.
            var nested = R.NewRule();
            var group = (R.Eq('(') % nested % ')')[a => a.Items.Add("group")];
            var all = nested % R.EndOfSource;
            Assert.True(all.Run("(x)".AsIterable(), log).Match == false);
            // Once assigned, "(()())" matches, with the outer group and both inner groups logged,
            // three in all; the unbalanced "(()" fails.
            nested.Rule = group.ZeroOrMore();
            Assert.True(all.Run("(()())".AsIterable(), log).Match);
            Assert.Equal(3, log.Items.Count);
            Assert.False(all.Run("(()".AsIterable(), log).Match);
            Assert.Throws<ArgumentNullException>(() => ((RuleReference<char, Log>)null).OneOrMore());
        }

        /// <summary>
        /// Sets Rule and Skipper in the constructor, and Run uses both. This grammar reads integers
        /// joined by '+', with whitespace skipped.
        /// </summary>
        class SumGrammer : CharGrammer<Log>
        {
            public SumGrammer()
            {
                var number = Int32[(a, v) => a.Items.Add(v.ToString())];
                Rule = number % (Eq('+') % number).ZeroOrMore() % EndOfSource;
                Skipper = SkipIf(char.IsWhiteSpace);
            }
        }

        /// <summary>
        /// Works on int tokens: it needs a 1 first, then values above 1, with zeros skipped.
        /// </summary>
        class TokenGrammer : Grammer<int, Log>
        {
            public TokenGrammer()
            {
                Rule = Eq(1) % While(x => x > 1)[a => a.Items.Add("tail")] % EndOfSource;
                Skipper = SkipIf(x => x == 0);
            }
        }

        [Fact]
        public void P5_Grammers()
        {
            var log = new Log();
            Assert.True(new SumGrammer().Run("1 + 2 +3 ".AsIterable(), log).Match);
            Assert.Equal(new[] { "1", "2", "3" }, log.Items);
            Assert.False(new SumGrammer().Run("1 + ".AsIterable(), log).Match);
            // Zeros are skipped, leaving 1, 2, 3, which match; 2, 1 fails because it does not
            // start with 1.
            Assert.True(new TokenGrammer().Run(new List<int> { 0, 1, 0, 2, 3 }.AsIterable(), log).Match);
            Assert.False(new TokenGrammer().Run(new List<int> { 2, 1 }.AsIterable(), log).Match);
            Assert.Throws<ArgumentNullException>(() => ((IGrammer<char, Log>)null).Run("1".AsIterable(), log));
        }

        /// <summary>
        /// Constants push onto the builder's stack, and each operator action runs after its right
        /// operand, combining the top two entries. Building term below expr gives * and /
        /// precedence over + and -.
        /// </summary>
        class CalcGrammer : CharGrammer<ExpressionBuilder>
        {
            public CalcGrammer()
            {
                var expr = NewRule();
                var factor = Int32[(b, v) => b.Constant(v)] | '(' % expr % ')';
                var term = factor % (('*' % factor)[b => b.Multiply()] | ('/' % factor)[b => b.Divide()]).ZeroOrMore();
                expr.Rule = term % (('+' % term)[b => b.Add()] | ('-' % term)[b => b.Subtract()]).ZeroOrMore();
                Rule = expr % EndOfSource;
                Skipper = SkipIf(char.IsWhiteSpace);
            }
        }

        [Fact]
        public void P6_ExpressionBuilder()
        {
            var builder = new ExpressionBuilder();
            // 1 + 2*3 - (8-2)/3 = 1 + 6 - 2 = 5.
            Assert.True(new CalcGrammer().Run("1+2*3 - (8 - 2) / 3".AsIterable(), builder).Match);
            Assert.Equal(5, Expression.Lambda<Func<int>>(builder.Pop()).Compile()());

            // Pushing x, then 4, then Negate leaves -4 on top; Assign combines x and -4 into x =
            // -4.
            var x = Expression.Variable(typeof(int), "x");
            builder.Push(x);
            builder.Constant(4);
            builder.Negate();
            builder.Assign();
            var assign = builder.Pop();
            // x < -3 is -4 < -3, true; AndAlso true stays true; Not makes it false.
            builder.Push(x);
            builder.Constant(-3);
            builder.LessThan();
            builder.Constant(true);
            builder.AndAlso();
            builder.Not();
            Assert.Equal(typeof(bool), builder.Current.Type);
            var test = Expression.Lambda<Func<bool>>(Expression.Block(new[] { x }, assign, builder.Pop())).Compile();
            Assert.False(test());

            // 1 plus the array length 2 gives 3, plus element [1], which is 6, gives 9.
            builder.Constant(1);
            builder.ArrayLength(Expression.Constant(new[] { 5, 6 }));
            builder.Add();
            builder.ArrayIndex(Expression.Constant(new[] { 5, 6 }), Expression.Constant(1));
            builder.Add();
            Assert.Equal(9, Expression.Lambda<Func<int>>(builder.Pop()).Compile()());
            // Rethrow and Throw each push a Throw node, popped here in reverse order.
            builder.Rethrow();
            builder.Throw(Expression.Constant(new Exception()));
            Assert.Equal(ExpressionType.Throw, builder.Pop().NodeType);
            Assert.Equal(ExpressionType.Throw, builder.Pop().NodeType);

            // Add on an empty stack throws. After Subtract fails with a single operand, Pop also
            // throws, so the 1 is no longer on the stack.
            Assert.Throws<InvalidOperationException>(() => builder.Add());
            builder.Constant(1);
            Assert.Throws<InvalidOperationException>(() => builder.Subtract());
            Assert.Throws<InvalidOperationException>(() => builder.Pop());
        }
    }
}
