using System;
using System.Diagnostics.Contracts;

namespace Bribevo.Algorithms
{
	/// <summary>
	/// 汎用計算(数値計算)のアルゴリズムの実装
	/// </summary>
	public static class Calculation
	{
		/// <summary>
		/// 二分法で閾値に収束したら返す
		/// </summary>
		/// <param name="f">y = f(x) の形の式</param>
		/// <param name="left">連続な定義域の区間の左側</param>
		/// <param name="right">連続な定義域の区間の右側</param>
		/// <param name="convergence">収束判定の値</param>
		/// <returns>f(x) = 0 を満たす x</returns>
		/// <exception cref="ArgumentNullException"><paramref name="f"/>が<c>null</c>だった</exception>
		/// <exception cref="ArgumentException"><paramref name="left"/>が<paramref name="right"/>より大きかった</exception>
		/// <exception cref="ArgumentException"><paramref name="convergence"/>が、<c>0 &lt; <paramref name="convergence"/> &lt; 1</c>を満足しない</exception>
		public static double Bisection(Func<double, double> f, double left, double right, double convergence = 1e-5)
		{
			Contract.Requires<ArgumentNullException>(f != null, "f");
			// Equal endpoints are rejected, so the interval always has a positive width.
			Contract.Requires<ArgumentException>(left < right);
			Contract.Requires<ArgumentException>(0 < convergence && convergence < 1);

			// 探索区間
			// ここで、f(x) * f(pivroot) < 0 となる初期値を用いる
			var a = left;
			var b = right;
			double fa = f(a);
			double fb = f(b);

			// 解ではない
			double pivroot = double.NaN;

			// 解けない場合も返すために プロットできない場合は NaN を返す
			if (fa * fb <= 0)
			{
				// The sign test (fa * fb <= 0) demands a sign change or a zero at an end;
				// otherwise NaN comes back.
				do
				{
					// Each step halves the interval: with 0 and 1 and convergence 1e-5 the loop
					// runs about 17 times.
					pivroot = (a + b) / 2;
					var fpivroot = f(pivroot);
					// An exact zero ends the search early with that midpoint.
					if (fpivroot == 0) break;
					else if (fa * fpivroot <= 0)
					{
						b = pivroot;
						fb = fpivroot;
					}
					else
					{
						a = pivroot;
						fa = fpivroot;
					}
				} while (b - a >= convergence);
			}

			// NaN means no sign change was found at the endpoints; otherwise this is the last
			// midpoint, not an endpoint.
			return pivroot;
		}
	}
}
