/*
 * Supplies character rules on top of the generic Rules combinators: line-boundary tests, literal
 * strings, digit runs with optional group separators, hex digits, and number rules that pair a
 * matcher with a converter turning the matched text into an int or a double. Rules are delegates
 * over a bidirectional char iterator and a context whose First and Last bound the input.
 */
using System;
using System.Linq;
using Bribevo.Spiritual.Auxiliaries;
using Bribevo.Iteration;
using Bribevo.Linq;
using Bribevo.Text;
using S = System.Diagnostics.Contracts.__ContractsRuntime;
namespace Bribevo.Spiritual
{
    public class CharRules<A> : Rules<char, A>
        where A : class
    {
        /// <summary>
        /// Zero-width: never advances or skips; holds at the end of input, on '\r' or '\n', or on
        /// any character IsLineSeparator accepts, so in "ab\r\n" it holds at the '\r', at the '\n'
        /// and at the end.
        /// </summary>
        public static readonly RuleHolder<char, A> EndOfLine = new RuleHolder<char, A>((i, c, s) =>
        {
            if (i.Equals(c.Last)) return _True(i);
            var ch = i.Current;
            switch (ch)
            {
                case '\n':
                case '\r':
                    return _True(i);
                default:
                    return ch.IsLineSeparator() ? _True(i) : _False(i);
            }
        });

        /// <summary>
        /// Tests the character before the current position, not the current one; the first position
        /// has no predecessor, so the rule always holds there.
        /// </summary>
        public static readonly RuleHolder<char, A> StartOfLine = new RuleHolder<char, A>((i, c, s) =>
        {
            if (i.Equals(c.First)) return _True(i);
            var ch = i.Prior().Current;
            switch (ch)
            {
                case '\n':
                case '\r':
                    return _True(i);
                default:
                    return ch.IsLineSeparator() ? _True(i) : _False(i);
            }
        });

        /// <summary>
        /// A string is an IEnumerable&lt;char&gt;, so the sequence overload of _Eq applies and
        /// matches the characters in order.
        /// </summary>
        public static ValueConvertibleRule<string, char, A> Eq(string value)
        {
            return new ValueConvertibleRule<string, char, A>(_Eq(value), x => x.Stringize());
        }

        public static RuleHolder<char, A> Digits(int min = 1, int max = -1)
        {
            return While(char.IsDigit, min, max);
        }

        public static RuleHolder<char, A> IntegralDigits(string numberGroupSeparator = ",", int min = 1, int max = -1)
        {
            S.Requires<ArgumentNullException>(numberGroupSeparator != null, "numberGroupSeparator", "numberGroupSeparator != null");
            S.Requires<ArgumentOutOfRangeException>(0 <= min, null, "0 <= min");
            S.Requires<ArgumentOutOfRangeException>(max == -1 || min <= max, null, "max == -1 || min <= max");
            // Only digits add to count, so "1,234" with "," gives a count of 4 and ends after the
            // '4'; groups may hold any number of digits.
            return new RuleHolder<char, A>((i, c, s) =>
            {
                i = s(i, c);
                bool matched = false;
                int count = 0;
                while (!i.Equals(c.Last))
                {
                    var ch = i.Current;
                    if (char.IsDigit(ch))
                    {
                        i.MoveNext();
                        matched = true;
                        ++count;
                    }
                    else if (!matched) break;
                    else
                    {
                        // Matching on a copy leaves i at the separator when the separator is absent
                        // or no digit follows it, so the loop ends without consuming it.
                        var sep = _SeqEq(Utility.Copy(i), c.Last, numberGroupSeparator);
                        // Stops before the separator when it is absent, ends the input, or is not
                        // followed by a digit: "12,x" matches only "12".
                        if (!sep.Match || sep.Iterator.Equals(c.Last) || !char.IsDigit(sep.Iterator.Current)) break;
                        matched = false;
                        i = sep.Iterator;
                    }
                }
                // Bounds are checked against the total after the whole run is scanned, so a run
                // longer than max fails instead of being cut short.
                matched &= min <= count;
                if (max != -1) matched &= count <= max;
                return _Result(i, matched);
            });
        }

        /// <summary>
        /// The default max of 10 goes to While's bounded form, which stops after max characters and
        /// still succeeds, leaving any further hex digits unread.
        /// </summary>
        public static RuleHolder<char, A> HexDigits(int min = 1, int max = 10)
        {
            S.Requires<ArgumentOutOfRangeException>(0 <= min, null, "0 <= min");
            S.Requires<ArgumentOutOfRangeException>(max == -1 || min <= max, null, "max == -1 || min <= max");
            return While(c => '0' <= c && c <= '9'
                || 'A' <= c && c <= 'F' || 'a' <= c && c <= 'f', min, max);
        }

        public static ValueConvertibleRule<T, char, A> Number<T>(
            NumberParserInfo info, Func<string, NumberParserInfo, T> conv)
        {
            S.Requires<ArgumentNullException>(info != null, "info", "info != null");
            // conv receives the matched text along with the same info the matcher was built from.
            var rule = info.MakeNumberParser<A>();
            return new ValueConvertibleRule<T, char, A>(rule, x => conv(x.Stringize(), info));
        }

        /// <summary>
        /// Text that matches but lies outside int's range makes int.Parse throw OverflowException
        /// when the value is converted.
        /// </summary>
        public static readonly ValueConvertibleRule<int, char, A> Int32 =
            Number(NumberParserInfo.Integer, (x, i) =>
                int.Parse(x, i.Styles, i.FormatInfo));

        public static readonly ValueConvertibleRule<double, char, A> Double =
            Number(NumberParserInfo.Real, (x, i) => 
                double.Parse(x, i.Styles, i.FormatInfo));
    }
}
