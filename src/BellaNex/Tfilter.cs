/*
 * Reads four-column filter data from a comma-separated file and turns it into frequency-domain
 * arrays for a left (FL) and a right (FR) group, using FFTtools transforms. Load fills the public
 * FL/FR arrays directly, zero-padded to twice the tap count, while loadToOrg fills the private org
 * arrays at the tap count. compSBN multiplies the org spectra by FilterTools responses and
 * inverse-transforms the result into one channel's public arrays. FFTcompedSBN then re-transforms
 * that channel with the same padding Load uses. Count is shared by every method, so each reload
 * changes the size the others work with.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BellaNex
{
    class Tfilter
    {
        /// <summary>
        /// Number of lines read by the last load. After a failed load it keeps the partial count.
        /// The only sizes accepted are 16384, 32768 and 65536.
        /// </summary>
        public int Count = 0;
        public string filterPath;

        public bool Load(string path)
        {
            Count = 0;
            filterPath = path;
            FileStream fs;
            StreamReader sr;
            string line;
            string[] words;
            char[] separator = { ',' };

            try
            {
                fs = new FileStream(filterPath, FileMode.Open);
                sr = new StreamReader(fs);
            }
            catch
            {
                MessageBox.Show("SBNフィルタを開けません");
                return false;
            }

            try
            {
                line = sr.ReadLine();
                while (line != null)
                {
                    words = line.Split(separator);
                    // Each line must start with its own zero-based index, so a gap, repeat or
                    // reorder throws. A short line or a non-number also throws, and all of these
                    // are caught and reported as bad data.
                    if (Convert.ToInt32(words[0]) != Count) throw new Exception();
                    FLLre[Count] = Convert.ToDouble(words[1]);
                    FLRre[Count] = Convert.ToDouble(words[2]);
                    FRLre[Count] = Convert.ToDouble(words[3]);
                    FRRre[Count] = Convert.ToDouble(words[4]);
                    Count++;
                    line = sr.ReadLine();
                }
            }
            catch
            {
                MessageBox.Show("SBNフィルタのデータが異常です");
                sr.Close();
                return false;
            }

            // Size is checked only after every line is read; for example, 20000 lines parse fine
            // but are rejected here.
            if (Count != 65536 && Count != 32768 && Count != 16384)
            {
                MessageBox.Show("SBNフィルタのサイズは16k,32k,64kのいずれかでなければなりません。");
                sr.Close();
                return false;
            }

            // Moves the first column into the upper half of FLLre and the second into the upper
            // half of FLLim, zeroing both lower halves. With Count 16384, tap 0 lands at index
            // 16384 and indices 0..16383 become 0. Copying upward never overwrites an unread tap,
            // since i + Count is never below Count.
            for (int i = 0; i < Count; i++)
            {
                FLLre[i + Count] = FLLre[i];
                FLLre[i] = 0;
                FLLim[i + Count] = FLRre[i];
                FLLim[i] = 0;
            }

            // Each transform in this class is preceded by Wset with that same length, since Load
            // uses Count * 2 while loadToOrg and compSBN use Count.
            FFTtools.Wset(Count * 2);
            FFTtools.RealFFT(FLLre, FLLim, FLRre, FLRim, Count * 2);

            // Same packing for the right group: FRL goes into FRLre's upper half and FRR into
            // FRLim's upper half.
            for (int i = 0; i < Count; i++)
            {
                FRLre[i + Count] = FRLre[i];
                FRLre[i] = 0;
                FRLim[i + Count] = FRRre[i];
                FRLim[i] = 0;
            }

            FFTtools.Wset(Count * 2);
            FFTtools.RealFFT(FRLre, FRLim, FRRre, FRRim, Count * 2);

            sr.Close();
            return true;
        }

        /// <summary>
        /// Sized 131072, twice the largest allowed Count, to hold the zero-padded Count * 2
        /// buffers.
        /// </summary>
        public double[] FLLre = new double[131072];
        public double[] FLLim = new double[131072];
        public double[] FLRre = new double[131072];
        public double[] FLRim = new double[131072];

        public double[] FRLre = new double[131072];
        public double[] FRLim = new double[131072];
        public double[] FRRre = new double[131072];
        public double[] FRRim = new double[131072];

        /// <summary>
        /// Sized 65536, the largest allowed Count. A file with more lines overflows them and is
        /// reported as bad data.
        /// </summary>
        private double[] orgFLLre = new double[65536];
        private double[] orgFLLim = new double[65536];
        private double[] orgFLRre = new double[65536];
        private double[] orgFLRim = new double[65536];

        private double[] orgFRLre = new double[65536];
        private double[] orgFRLim = new double[65536];
        private double[] orgFRRre = new double[65536];
        private double[] orgFRRim = new double[65536];

        /// <summary>
        /// Reads the same format as Load but stores columns one to four in orgFLLre, orgFLLim,
        /// orgFRLre and orgFRLim. It then transforms at length Count with no zero padding. compSBN
        /// reads these arrays and Count, so this load must succeed first.
        /// </summary>
        public bool loadToOrg(string path)
        {
            Count = 0;
            filterPath = path;
            FileStream fs;
            StreamReader sr;
            string line;
            string[] words;
            char[] separator = { ',' };

            try
            {
                fs = new FileStream(filterPath, FileMode.Open);
                sr = new StreamReader(fs);
            }
            catch
            {
                MessageBox.Show("SBNフィルタを開けません");
                return false;
            }

            try
            {
                line = sr.ReadLine();
                while (line!=null)
                {
                    words = line.Split(separator);
                    if (Convert.ToInt32(words[0]) != Count) throw new Exception();
                    orgFLLre[Count] = Convert.ToDouble(words[1]);
                    orgFLLim[Count] = Convert.ToDouble(words[2]);
                    orgFRLre[Count] = Convert.ToDouble(words[3]);
                    orgFRLim[Count] = Convert.ToDouble(words[4]);
                    Count++;
                    line = sr.ReadLine();
                }
            }
            catch
            {
                MessageBox.Show("SBNフィルタのデータが異常です");
                sr.Close();
                return false;
            }

            if (Count != 65536 && Count != 32768 && Count != 16384)
            {
                MessageBox.Show("SBNフィルタのサイズは16k,32k,64kのいずれかでなければなりません。");
                sr.Close();
                return false;
            }

            FFTtools.Wset(Count);
            FFTtools.RealFFT(orgFLLre, orgFLLim, orgFLRre, orgFLRim, Count);
            FFTtools.RealFFT(orgFRLre, orgFRLim, orgFRRre, orgFRRim, Count);
            
            sr.Close();
            return true;
        }


        /// <summary>
        /// Channel "L" selects the FL group, and any other string selects the FR group.
        /// </summary>
        public void compSBN(T_PRdata[] PRdataL, T_PRdata[] PRdataR, T_PRdata[] PRdataGEQ, int PRcountLR, int PRcountGEQ, string channel, double fclk)
        {
            double[] are, aim, bre, bim, cre, cim, dre, dim;
            if (channel == "L")
            {
                are = orgFLLre;
                aim = orgFLLim;
                bre = orgFLRre;
                bim = orgFLRim;
                cre = FLLre;
                cim = FLLim;
                dre = FLRre;
                dim = FLRim;
            }
            else
            {
                are = orgFRLre;
                aim = orgFRLim;
                bre = orgFRRre;
                bim = orgFRRim;
                cre = FRLre;
                cim = FRLim;
                dre = FRRre;
                dim = FRRim;
            }

            // Bin 0 is only scaled by 1 / Count, with no response applied.
            cre[0] = are[0] / Count;
            cim[0] = aim[0] / Count;
            dre[0] = bre[0] / Count;
            dim[0] = bim[0] / Count;

            double re, im, wre, wim, tre;
            // Bin i stands for frequency fclk * i / Count; with fclk 48000 and Count 32768, i 1 is
            // about 1.465 Hz. Each result is also written conjugated at Count - i (i 1 mirrors to
            // 32767), so bins above Count / 2 mirror those below.
            for (int i = 1; i < Count / 2; i++)
            {
                /*偶特性合成*/
                re = FilterTools.PEre(PRdataL, PRcountLR, (fclk * i) / Count);
                im = FilterTools.PEim(PRdataL, PRcountLR, (fclk * i) / Count);
                wre = FilterTools.PEre(PRdataR, PRcountLR, (fclk * i) / Count);
                wim = FilterTools.PEim(PRdataR, PRcountLR, (fclk * i) / Count);

                // Complex product of the org spectrum and the PRdataL response, scaled by 1 /
                // Count. The d pair does the same with PRdataR.
                cre[i] = (are[i] * re - aim[i] * im) / Count;
                cim[i] = (aim[i] * re + are[i] * im) / Count;
                cre[Count - i] = cre[i];
                cim[Count - i] = -cim[i];
                dre[i] = (bre[i] * wre - bim[i] * wim) / Count;
                dim[i] = (bim[i] * wre + bre[i] * wim) / Count;
                dre[Count - i] = dre[i];
                dim[Count - i] = -dim[i];

                /*奇特性合成*/
                re = FilterTools.PEre(PRdataGEQ, PRcountGEQ, (fclk * i) / Count);
                im = FilterTools.PEim(PRdataGEQ, PRcountGEQ, (fclk * i) / Count);

                // tre keeps the old real part, because cre[i] is overwritten before cim[i] needs
                // it in this product with the PRdataGEQ response.
                tre = cre[i];
                cre[i] = cre[i] * re - cim[i] * im;
                cim[i] = cim[i] * re + tre * im;
                cre[Count - i] = cre[i];
                cim[Count - i] = -cim[i];
                tre = dre[i];
                dre[i] = dre[i] * re - dim[i] * im;
                dim[i] = dim[i] * re + tre * im;
                dre[Count - i] = dre[i];
                dim[Count - i] = -dim[i];
            }

            /*ナイキスト周波数における値*/
            re = FilterTools.PEre(PRdataL, PRcountLR, fclk / 2) * FilterTools.PEre(PRdataGEQ, PRcountGEQ, fclk / 2);
            wre = FilterTools.PEre(PRdataR, PRcountLR, fclk / 2) * FilterTools.PEre(PRdataGEQ, PRcountGEQ, fclk / 2);

            cre[Count / 2] = are[Count / 2] * re / Count;
            cim[Count / 2] = 0;
            dre[Count / 2] = bre[Count / 2] * wre / Count;
            dim[Count / 2] = 0;


            // RealIFFT writes into the selected public arrays, which FFTcompedSBN then reads.
            FFTtools.Wset(Count);
            FFTtools.RealIFFT(cre, cim, dre, dim, Count);
        }

        /*補間後のインパルスを直接FFTし、隣接に代入する*/
        public void FFTcompedSBN(string channel)
        {
            // Moves the first Count entries of the selected re and im arrays into their upper
            // halves and zeros the lower halves. It then transforms at Count * 2 with the b pair
            // as the other arrays, the same zero-padded layout Load uses before its transform.
            double[] are, aim, bre, bim;
            if (channel == "L")
            {
                are = FLLre;
                aim = FLLim;
                bre = FLRre;
                bim = FLRim;
            }
            else
            {
                are = FRLre;
                aim = FRLim;
                bre = FRRre;
                bim = FRRim;
            }

            for (int i = 0; i < Count; i++)
            {
                are[Count + i] = are[i];
                are[i] = 0;
                aim[Count + i] = aim[i];
                aim[i] = 0;
            }

            FFTtools.Wset(Count * 2);
            FFTtools.RealFFT(are, aim, bre, bim, Count * 2);
        }

    }
}
