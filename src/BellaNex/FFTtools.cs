using System;

namespace BellaNex
{
    /// <summary>
    /// Radix-2 FFT for two real sequences at once: x goes into the real part and y into the
    /// imaginary part of one complex transform, and the two spectra are split (or joined) by
    /// conjugate symmetry. Lengths are powers of two up to 131072; neither direction scales.
    /// </summary>
    static class FFTtools
    {
        private static double[] wre = new double[65536], wim = new double[65536];

        /// <summary>
        /// 長さnの変換用の回転因子 e^(-2πik/n) (k = 0..n/2-1) を用意する。
        /// </summary>
        public static void Wset(int n)
        {
            for (int k = 0; k < n / 2; k++)
            {
                wre[k] = Math.Cos(2 * Math.PI * k / n);
                wim[k] = -Math.Sin(2 * Math.PI * k / n);
            }
        }

        /// <summary>
        /// x (are) と y (aim) を変換し、Xを(are, aim)、Yを(bre, bim)に返す。
        /// </summary>
        public static void RealFFT(double[] are, double[] aim, double[] bre, double[] bim, int n)
        {
            FFT(are, aim, n, false);
            // Z = X + jY, so X[k] = (Z[k] + conj Z[n-k]) / 2 and Y[k] = (Z[k] - conj Z[n-k]) / 2j.
            bre[0] = aim[0];
            bim[0] = 0;
            aim[0] = 0;
            for (int k = 1; k <= n / 2; k++)
            {
                double zr = are[k], zi = aim[k], cr = are[n - k], ci = aim[n - k];
                are[k] = (zr + cr) / 2;
                aim[k] = (zi - ci) / 2;
                bre[k] = (zi + ci) / 2;
                bim[k] = (cr - zr) / 2;
                are[n - k] = are[k];
                aim[n - k] = -aim[k];
                bre[n - k] = bre[k];
                bim[n - k] = -bim[k];
            }
        }

        /// <summary>
        /// スペクトルX (are, aim) と Y (bre, bim) から x を are に、y を aim に戻す。nで割らない。
        /// </summary>
        public static void RealIFFT(double[] are, double[] aim, double[] bre, double[] bim, int n)
        {
            for (int k = 0; k < n; k++)
            {
                are[k] -= bim[k];
                aim[k] += bre[k];
            }
            FFT(are, aim, n, true);
        }

        /// <summary>
        /// In-place complex FFT; the inverse uses conjugate twiddles and is not scaled.
        /// </summary>
        private static void FFT(double[] re, double[] im, int n, bool inverse)
        {
            double t;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j |= bit;
                if (i < j)
                {
                    t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }

            for (int len = 2; len <= n; len <<= 1)
            {
                int half = len / 2, step = n / len;
                for (int i = 0; i < n; i += len)
                {
                    for (int k = 0; k < half; k++)
                    {
                        double wr = wre[k * step];
                        double wi = inverse ? -wim[k * step] : wim[k * step];
                        int a = i + k, b = a + half;
                        double tr = re[b] * wr - im[b] * wi;
                        double ti = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - tr;
                        im[b] = im[a] - ti;
                        re[a] += tr;
                        im[a] += ti;
                    }
                }
            }
        }
    }
}
