/*
 * Builds character parsers that read numbers in the layout given by a NumberStyles value and a
 * NumberFormatInfo. Outside the hex case, MakeNumberParser nests the parts: DigitsBody reads the
 * digits, fraction and exponent, CurrencyOrSign puts them in a currency layout or a sign,
 * RealSymbol adds the infinity and NaN symbols, and Whitespace pads the outside. Flags and symbols
 * are read when a parser is built, so later changes to Styles or FormatInfo do not change the
 * symbols a built parser matches.
 */
using System;
using System.Globalization;
using System.Diagnostics.Contracts;

namespace Bribevo.Spiritual.Auxiliaries
{
	public class NumberParserInfo
	{
		public NumberFormatInfo FormatInfo
		{
			get {
				return formatInfo;
			}
			set {
				Contract.Requires<ArgumentNullException>(value != null, "NumberFormatInfo", "value != null");

				formatInfo = value;
			}
		}

		public NumberStyles Styles
		{
			get {
				return styles;
			}
			set {
				styles = value;
			}
		}


		private NumberStyles   styles;
		private NumberFormatInfo formatInfo;


		/// <summary>
		/// These shared instances can be changed through Styles and FormatInfo, so a change made
		/// through one is seen by every later MakeNumberParser call on it.
		/// </summary>
		public static readonly NumberParserInfo	Integer   = new NumberParserInfo(NumberStyles.Integer);
		public static readonly NumberParserInfo HexNumber = new NumberParserInfo(NumberStyles.HexNumber);
		public static readonly NumberParserInfo Real      = new NumberParserInfo(NumberStyles.Float);


		public NumberParserInfo(NumberStyles styles)
		{
			this.styles   = styles;
			this.formatInfo = NumberFormatInfo.InvariantInfo.Copy();
		}

		public NumberParserInfo(NumberStyles styles, NumberFormatInfo info)
		{
			Contract.Requires<ArgumentNullException>(info != null, "info", "info != null");

			this.styles   = styles;
			this.formatInfo = info;
		}


		/// <summary>
		/// Wraps a number in the currency layouts chosen by CurrencyNegativePattern and
		/// CurrencyPositivePattern; the bare or signed number is left to Sign, so a trailing sign is
		/// still read.
		/// </summary>
		RuleHolder<char, NumberFormatInfo> Currency(RuleHolder<char, NumberFormatInfo> n)
		{
			if(Styles.HasFlag(NumberStyles.AllowCurrencySymbol)) {
				string mn = FormatInfo.NegativeSign;
				string s  = FormatInfo.CurrencySymbol;

				RuleHolder<char, NumberFormatInfo> neg;

				// With symbol "$" and negative sign "-", pattern 1 reads "-$" then the number, and
				// pattern 8 reads "-", the number, then " $". A pattern outside 0 to 15 gives
				// Fail, which leaves only the positive layout.
				switch(FormatInfo.CurrencyNegativePattern) {
				case 0:  neg = ('(' + s) % n % ')'; break;
				case 1:  neg = (mn + s) % n; break;
				case 2:  neg = (s + mn) % n; break;
				case 3:  neg = s % n % mn; break;
				case 4:  neg = '(' % n % (s + ')'); break;
				case 5:  neg = mn % n % s; break;
				case 6:  neg = n % (mn + s); break;
				case 7:  neg = n % (s + mn); break;
				case 8:  neg = mn % n % (' ' + s); break;
				case 9:  neg = (mn + s + ' ') % n; break;
				case 10: neg = n % (' ' + s + mn); break;
				case 11: neg = (s + ' ') % n % mn; break;
				case 12: neg = (s + ' ' + mn) % n; break;
				case 13: neg = n % (mn + ' ' + s); break;
				case 14: neg = ('(' + s + ' ') % n % ')'; break;
				case 15: neg = '(' % n % (' ' + s + ')'); break;
				default: neg = Rules<char, NumberFormatInfo>.Fail; break;
				}

				RuleHolder<char, NumberFormatInfo> pos;

				switch(FormatInfo.CurrencyPositivePattern) {
				case 0:  pos = s % n; break;
				case 1:  pos = n % s; break;
				case 2:  pos = (s + ' ') % n; break;
				case 3:  pos = n % (' ' + s); break;
				default: pos = Rules<char, NumberFormatInfo>.Fail; break;
				}

				// Choices are tried left to right, so the negative layout wins over the positive
				// one.
				return neg | pos;
			} else
				return Rules<char, NumberFormatInfo>.Fail;
		}

		RuleHolder<char, NumberFormatInfo> DigitsBody()
		{
			// With AllowThousands the integral part is read by IntegralDigits given
			// NumberGroupSeparator; otherwise it is read by plain Digits.
			var body = Styles.HasFlag(NumberStyles.AllowThousands)
				   ? CharRules<NumberFormatInfo>.IntegralDigits(FormatInfo.NumberGroupSeparator, 1, -1)
				   : CharRules<NumberFormatInfo>.Digits(1, -1);

			if(Styles.HasFlag(NumberStyles.AllowDecimalPoint)) {
				var point = CharRules<NumberFormatInfo>.Eq(FormatInfo.NumberDecimalSeparator);
				var fraction = point % CharRules<NumberFormatInfo>.Digits(1, -1);

				// The fraction is optional, but a separator with no digit after it fails the whole
				// fraction, so "1." matches only "1" and leaves the separator unconsumed.
				body %= fraction.ZeroOrOne();
			}

			if(Styles.HasFlag(NumberStyles.AllowExponent)) {
				var e = Rules<char, NumberFormatInfo>.Case('e', 'E');
				// The exponent's sign goes through Sign, so it follows the number's sign flags:
				// under Real, whose Float style allows a leading sign, "1.5e-3" is read whole,
				// while without AllowLeadingSign only "1.5" matches.
				var exponent = e % Sign(CharRules<NumberFormatInfo>.Digits(1, -1));

				body %= exponent.ZeroOrOne();
			}

			return body;
		}


		RuleHolder<char, NumberFormatInfo> CurrencyOrSign(RuleHolder<char, NumberFormatInfo> n)
		{
			// The currency layouts are tried first; with AllowCurrencySymbol unset Currency is
			// Fail, and only Sign's forms remain.
			return Currency(n) | Sign(n);
		}


		public RuleHolder<char, A> MakeNumberParser<A>()
			where A : class
		{
			// The hex branch reads only hex digits between optional white space, so signs,
			// currency, separators and infinity symbols are never accepted under
			// AllowHexSpecifier.
			var parser = Styles.HasFlag(NumberStyles.AllowHexSpecifier) ? Whitespace(CharRules<NumberFormatInfo>.HexDigits(1, 10)).Rule
			           :                                                  Whitespace(RealSymbol(CurrencyOrSign(DigitsBody()))).Rule;


			// The returned rule ignores the caller's skip function and runs with NoSkip, so a
			// grammar's skipper cannot skip inside a number. The context keeps its range, but its
			// argument becomes FormatInfo.
			return new RuleHolder<char, A>(delegate(Iteration.IBidirectionalIterator<char> i, RuleContext<char, A> c, Rules<char, A>.SkipFunc s) {
				var numberContext = c.RebindArg<NumberFormatInfo>(FormatInfo);

				return parser(i, numberContext, Rules<char, NumberFormatInfo>.NoSkip);
			});
		}



		RuleHolder<char, NumberFormatInfo> RealSymbol(RuleHolder<char, NumberFormatInfo> expr)
		{
			// The infinity and NaN symbols join only when both the decimal point and the exponent
			// are allowed, as in Real, and they are tried after the numeric form.
			if(Styles.HasFlag(NumberStyles.AllowDecimalPoint) && Styles.HasFlag(NumberStyles.AllowExponent)) {
				expr |= FormatInfo.PositiveInfinitySymbol;
				expr |= FormatInfo.NegativeInfinitySymbol;
				expr |= FormatInfo.NaNSymbol;
			}

			return expr;
		}


		RuleHolder<char, NumberFormatInfo> Sign(RuleHolder<char, NumberFormatInfo> expr)
		{
			var sign = (CharRules<NumberFormatInfo>.Eq(FormatInfo.PositiveSign) | FormatInfo.NegativeSign).ZeroOrOne();

			if(Styles.HasFlag(NumberStyles.AllowLeadingSign))
				expr = sign % expr;
				
			if(Styles.HasFlag(NumberStyles.AllowTrailingSign))
				expr %= sign;

			if(Styles.HasFlag(NumberStyles.AllowParentheses))
				expr = '(' % expr % ')' | expr;

			return expr;
		}


		RuleHolder<char, NumberFormatInfo> Whitespace(RuleHolder<char, NumberFormatInfo> expr)
		{
			var white = Rules<char, NumberFormatInfo>.While(x => {
				switch(x) {
				case '\t':
				case '\n':
				case '\v':
				case '\f':
				case '\r':
				case ' ' : return true;
				default : return false;
				}
			}, 0);

			if(Styles.HasFlag(NumberStyles.AllowLeadingWhite))
				expr = white % expr;

			if(Styles.HasFlag(NumberStyles.AllowTrailingWhite))
				expr %= white;

			return expr;
		}
	}
}
