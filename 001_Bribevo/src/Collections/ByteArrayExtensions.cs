using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;

namespace Bribevo.Collections
{
	/// <summary>
	/// バイト列の拡張機能を提供する静的クラスです。
	/// </summary>
	public static class ByteArrayExtensions
	{
		/// <summary>
		/// バイト列をBase64文字列に変換します。
		/// </summary>
		/// <param name="source">文字列に変換するバイト列</param>
		/// <returns>変換した文字列</returns>
		public static string ToBase64String(this byte[] source)
		{
			return Convert.ToBase64String(source);
		}

		/// <summary>
		/// Base32文字表
		/// </summary>
		public static readonly char[] Base32Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ23456789".ToCharArray();

		/// <summary>
		/// バイト列をBase32の文字値に変換します。
		/// </summary>
		/// <param name="source">文字値に変換するバイト列</param>
		/// <returns>変換した文字値</returns>
		public static char[] ToBase32CharArray(this byte[] source)
		{
			// Each byte is split into 5-bit groups, and each group indexes the character table.
			return source.ToNbitValues(5).Select(x => Base32Chars[x]).ToArray();
		}
		
		/// <summary>
		/// バイト列をnビットづつの値に変換します。
		/// </summary>
		/// <param name="source">値に変換するバイト列</param>
		/// <param name="n">変換数(1～8)</param>
		/// <returns>変換したバイト列</returns>
		public static IEnumerable<byte> ToNbitValues(this byte[] source, int n)
		{
			Contract.Requires<ArgumentOutOfRangeException>(0 < n && n <= 8);
			Contract.Requires<ArgumentNullException>(source != null);

			return ToNbitValuesIterator(source, n);
		}

		private static IEnumerable<byte> ToNbitValuesIterator(byte[] source, int n)
		{
			if (0 < source.Length)
			{
				int length = source.Length;
				// For 2 bytes and n=5, there are 16 bits: count=3 full groups and rest=1 leftover
				// bit.
				int count = (length * 8) / n;
				int rest = (length * 8) % n;
				// i is the bit offset of a group. With n=5 and i=5, bitIndex is 5, the shift is
				// 16-5-5=6, and the mask is 0x1f.
				for (int i = 0; i < count * n; i += n)
				{
					int arrayIndex = i / 8;
					int bitIndex = i % 8;
					// current byte and the following one as a 16 bit window
					int word = source[arrayIndex] << 8;
					// For the last byte the low half of the window stays zero, so groups must not
					// reach past the array.
					if (arrayIndex + 1 < length)
						word |= source[arrayIndex + 1];
					yield return (byte)((word >> (16 - bitIndex - n)) & (0xff >> (8 - n)));
				}
				if (0 < rest)
				{
					// remaining low bits, padded with zeros
					byte bitMask = (byte)(0xff >> (8 - rest));
					// The leftover low bits are shifted left to fill an n-bit value. With rest=1
					// and n=5, the last bit becomes bit 4.
					yield return (byte)((source[source.Length - 1] & bitMask) << (n - rest));
				}
			}
		}
	}///byteArrayExtensions
}
