using System;

namespace BellaNex
{
    /// <summary>
    /// Response of a chain of parametric (peaking) EQ bands. Each band is
    /// H(s) = (s² + s·(A/Q)·ω0 + ω0²) / (s² + s·ω0/(A·Q) + ω0²), A = 10^(gain/40), ω0 = 2π·freq,
    /// taken at s = j·2πf; the bands' responses multiply, and no band gives 1.
    /// </summary>
    static class FilterTools
    {
        /// <summary>
        /// 先頭count個のバンドの合成特性の実部 (周波数f Hz)
        /// </summary>
        public static double PEre(T_PRdata[] data, int count, double f)
        {
            double re, im;
            PE(data, count, f, out re, out im);
            return re;
        }

        /// <summary>
        /// 先頭count個のバンドの合成特性の虚部 (周波数f Hz)
        /// </summary>
        public static double PEim(T_PRdata[] data, int count, double f)
        {
            double re, im;
            PE(data, count, f, out re, out im);
            return im;
        }

        private static void PE(T_PRdata[] data, int count, double f, out double re, out double im)
        {
            double w = 2 * Math.PI * f;
            re = 1;
            im = 0;
            for (int i = 0; i < count; i++)
            {
                double A = Math.Pow(10, data[i].gain / 40);
                double w0 = 2 * Math.PI * data[i].freq;
                // At s = jw: numerator (w0² - w²) + j·w·w0·A/Q, denominator (w0² - w²) + j·w·w0/(A·Q).
                double nr = w0 * w0 - w * w;
                double ni = w * w0 * A / data[i].Q;
                double di = w * w0 / (A * data[i].Q);
                double d = nr * nr + di * di;
                double hr = (nr * nr + ni * di) / d;
                double hi = (ni * nr - nr * di) / d;
                double t = re * hr - im * hi;
                im = re * hi + im * hr;
                re = t;
            }
        }
    }
}
