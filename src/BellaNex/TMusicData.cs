/*
 * Drives a per-track wav conversion over the rows of a ListView whose eight text columns hold file
 * name, a column 1 that TLevelGroup tests for "Yes", size, status, output name, output size, peak
 * and full path. CheckMusicData validates the list and output folder. Convolution writes a track
 * as interleaved float frames to a _BN.tmp file in that folder, Joint can merge one track's filter
 * tail into the next track's temp, and ReQuantization turns a temp into a 16- or 24-bit _BN.wav
 * and deletes the temp. Long loops refresh the status and peak columns, pump messages and poll
 * Form1.CancelFlag. The FFT and noise-shaping buffers are instance fields reused by both stages,
 * so calls on one instance must not overlap.
 */
using System;
using System.IO;
using System.Windows.Forms;
using WavFileStream;

namespace BellaNex
{
    internal class TMusicData
    {
        /// <summary>
        /// Order of the error-feedback filter: NoiseShaping feeds back the M previous quantization
        /// errors through AL/AR[1..M].
        /// </summary>
        private const int M = 16;
        /// <summary>
        /// Requantization block of 256 frames; the noise-shaping analysis window spans twice this,
        /// and SetPtq requires 2*blkSize to be a multiple of 128.
        /// </summary>
        private const int blkSize = 0x100;

        private ListView musicList;
        private TextBox fileFolderPath;

        /// <summary>
        /// Keeps references to the caller's controls; every method reads and writes them directly,
        /// including the folder path typed in the text box.
        /// </summary>
        public TMusicData(ListView listName, TextBox textBoxName)
        {
            musicList = listName;
            fileFolderPath = textBoxName;
        }

        /// <summary>
        /// Appends a row for path s. It fails with a message box if any row's path has the same
        /// file name, even from another folder, since the temp and output files are named from the
        /// file name alone and two such rows would collide.
        /// </summary>
        public bool Add(string s)
        {
            // Column layout shared by all methods: 0 file name, 2 size in bytes, 3 status, 7 full
            // path; 4, 5 and 6 start as "-" and are filled by the conversion steps.
            string[] line = new string[8];
            int i;

            line[0] = Path.GetFileName(s);
            line[1] = "-";
            // FileInfo.Length throws FileNotFoundException if s does not exist, so a missing file
            // fails here before the duplicate check.
            FileInfo f = new FileInfo(s);
            line[2] = Convert.ToString(f.Length);
            line[3] = "未変換";
            line[4] = "-";
            line[5] = "-";
            line[6] = "-";
            line[7] = s;

            for (i = 0; i < musicList.Items.Count; i++)
            {
                if (Path.GetFileName(s) == Path.GetFileName(musicList.Items[i].SubItems[7].Text))
                {
                    MessageBox.Show(Path.GetFileName(s) + "はすでにリストに登録されています");
                    return false;
                }
            }

            musicList.Items.Add(new System.Windows.Forms.ListViewItem(line));
            return true;
        }

        /// <summary>
        /// Same as Add but places the row at index, shifting later rows down; index must lie in
        /// 0..Count as ListView.Items.Insert requires.
        /// </summary>
        public bool Insert(int index, string s)
        {
            string[] line = new string[8];
            int i;

            line[0] = Path.GetFileName(s);
            line[1] = "-";
            FileInfo f = new FileInfo(s);
            line[2] = Convert.ToString(f.Length);
            line[3] = "未変換";
            line[4] = "-";
            line[5] = "-";
            line[6] = "-";
            line[7] = s;

            for (i = 0; i < musicList.Items.Count; i++)
            {
                if (Path.GetFileName(s) == Path.GetFileName(musicList.Items[i].SubItems[7].Text))
                {
                    MessageBox.Show(Path.GetFileName(s) + "はすでにリストに登録されています");
                    return false;
                }
            }

            musicList.Items.Insert(index, new System.Windows.Forms.ListViewItem(line));
            return true;
        }

        /// <summary>
        /// Validates before a conversion run, stopping at the first problem with a message box and
        /// false. Rows already carrying the final status that ReQuantization sets may be removed on
        /// request. Every other row must exist, must have no _BN.wav or _BN.tmp in the output
        /// folder, and must open as a wav whose header passes LoadHeader and Check.
        /// </summary>
        public bool CheckMusicData()
        {
            int i;
            WavFileReader sbnMusic;

            /* 作業フォルダのチェック */
            if (!Directory.Exists(fileFolderPath.Text))
            {
                MessageBox.Show("変換済ファイルフォルダの名前が正しくありません。");
                return false;
            }

            /* wavリストの確認 */
            if (musicList.Items.Count == 0)
            {
                MessageBox.Show("リストにwavファイルが登録されていません。");
                return false;
            }
            for (i = 0; i < musicList.Items.Count; i++)
            {
                string newWavPath, dummyPath;

                /* 指定したファイルがあることの確認 */
                if (!File.Exists(musicList.Items[i].SubItems[7].Text))
                {
                    MessageBox.Show(musicList.Items[i].SubItems[0].Text + "は存在しません。");
                    return false;
                }

                /* 変換済みフラグの確認 */
                if (musicList.Items[i].SubItems[3].Text == "変換済")
                {
                    if (MessageBox.Show(musicList.Items[i].SubItems[0].Text + "は変換済です。リストから削除しますか？", "変換済ファイルが残っているので変換動作に入れません。",
                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // Removing shifts the next row into slot i, so i is decremented to examine
                        // that row on the next pass.
                        musicList.Items.Remove(musicList.Items[i]);
                        i--;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    /* 変換後のファイルがすでに存在していないことの確認 */
                    newWavPath = Path.GetFileNameWithoutExtension(musicList.Items[i].SubItems[7].Text) + "_BN.wav";
                    dummyPath = Path.GetFileNameWithoutExtension(musicList.Items[i].SubItems[7].Text) + "_BN.tmp";
                    if (File.Exists(fileFolderPath.Text + "\\" + newWavPath) || File.Exists(fileFolderPath.Text + "\\" + dummyPath))
                    {
                        MessageBox.Show("変換したデータを格納するファイルを作成できません。");
                        return false;
                    }

                    /* ファイルのオープンとサンプリグビットなどの確認 */
                    System.IO.FileStream fs;
                    try
                    {
                        // FileMode.Open throws if the file is gone or locked; the catch turns
                        // that, or a reader constructor failure, into a message and false.
                        fs = new System.IO.FileStream(musicList.Items[i].SubItems[7].Text, System.IO.FileMode.Open);
                        sbnMusic = new WavFileReader(fs);
                    }
                    catch
                    {
                        MessageBox.Show(musicList.Items[i].SubItems[0].Text + "を開けません");
                        return false;
                    }
                    sbnMusic.FilePath = musicList.Items[i].SubItems[7].Text;

                    if (!sbnMusic.LoadHeader())
                    {
                        sbnMusic.Close();
                        return false;
                    }
                    // The values 2, 44100 and 16 match the 4-byte stereo 16-bit frames Convolution
                    // reads and the 44100 rate ReQuantization writes into the output header.
                    if (!sbnMusic.Check(2, 44100, 16))
                    {
                        sbnMusic.Close();
                        return false;
                    }
                    // The reader is closed before the next row so the source is not held open when
                    // Convolution reopens it.
                    sbnMusic.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Overlap-save convolution of one track with the 2x2 filter (L-&gt;L, R-&gt;L, L-&gt;R,
        /// R-&gt;R paths) in blocks of Count frames, using an FFT of size 2*Count. Output is
        /// interleaved float L/R in _BN.tmp; the peak absolute value is shown in column 6. Returns
        /// false if cancelled, leaving the partial temp file.
        /// </summary>
        public bool Convolution(int itemIndex, Tfilter sbnFilter)
        {
            int blkNum, restNum;
            string origWavPath;

            double maxValue = 0;

            /* 変換元ファイルを開く */
            origWavPath = musicList.Items[itemIndex].SubItems[7].Text;
            // Opened without a try: this assumes CheckMusicData has passed for the row, and open
            // failures here throw.
            System.IO.FileStream origFs = new System.IO.FileStream(origWavPath, System.IO.FileMode.Open);
            WavFileReader sbnMusic = new WavFileReader(origFs);
            sbnMusic.LoadHeader();

            /* 変換後のファイルを開く */
            System.IO.FileStream newFs = new System.IO.FileStream(fileFolderPath.Text + "\\" +
                    Path.GetFileNameWithoutExtension(origWavPath) + "_BN.tmp", System.IO.FileMode.Create);
            BinaryWriter Sbn = new BinaryWriter(newFs);

            /* 操作情報の取得 */
            blkNum = (int)(sbnMusic.DataSize / 4 / (uint)sbnFilter.Count) + 1;  // filterCount分もやるのでデータ数を多くしておく。
            restNum = (int)(sbnMusic.DataSize / 4 % (uint)sbnFilter.Count);

            // Each block consumes Count frames of 4 bytes, so progressUnit blocks cover about 1
            // MiB of source, and the shown total is DataSize >> 20 plus one.
            int progressUnit = (1 << 20) / sbnFilter.Count / 4;  // プログレスメータ更新数がだいたい1%ごとになるように。
            
            /* FFTの初期化 */
            FFTtools.Wset(sbnFilter.Count * 2);

            /* 中間データバッファのクリア */
            for (int i = 0; i < sbnFilter.Count; i++)
            {
                ExOrgL[i] = 0;
                ExOrgR[i] = 0;
            }

            /* たたみ込み演算 */
            for (int i = 0; i <= blkNum; i++)
            {
                int dataNum;

                // Cancellation is checked only here, once per progressUnit blocks; on cancel both
                // files are closed and the partial temp stays on disk.
                if (i % progressUnit == 0)
                {
                    musicList.Items[itemIndex].SubItems[3].Text = Convert.ToString(i / progressUnit);
                    musicList.Items[itemIndex].SubItems[3].Text = musicList.Items[itemIndex].SubItems[3].Text + "/" + Convert.ToString((sbnMusic.DataSize >> 20) + 1);
                    musicList.Items[itemIndex].SubItems[6].Text = Convert.ToString((float)maxValue);
                    Application.DoEvents();
                    if (Form1.CancelFlag)
                    {
                        sbnMusic.Close();
                        Sbn.Close();
                        return false;
                    }
                }

                if (i == (blkNum - 1))
                {
                    dataNum = restNum;
                }
                else if (i == blkNum)
                {
                    dataNum = 0;
                }
                else
                {
                    dataNum = sbnFilter.Count;
                }

                for (int j = 0; j < dataNum; j++)
                {
                    OrgL[j] = sbnMusic.ReadInt16();
                    OrgR[j] = sbnMusic.ReadInt16();
                }
                // Short blocks are zero-padded to Count so the transform always sees full halves.
                for (int j = dataNum; j < sbnFilter.Count; j++)
                {
                    OrgL[j] = 0;
                    OrgR[j] = 0;
                }

                // Overlap-save input: previous block in the lower half and current block in the
                // upper half, with left packed into Lre and right into Lim.
                for (int j = 0; j < sbnFilter.Count; j++)
                {
                    Lre[j] = ExOrgL[j];
                    Lim[j] = ExOrgR[j];
                    Lre[sbnFilter.Count + j] = OrgL[j];
                    Lim[sbnFilter.Count + j] = OrgR[j];
                }
                FFTtools.RealFFT(Lre, Lim, Rre, Rim, sbnFilter.Count * 2);
                // Per bin, left out = L*FLL + R*FRL and right out = R*FRR + L*FLR as complex
                // products, with L = Lre + i*Lim and R = Rre + i*Rim. The results are staged in
                // buf1..buf4 so all four inputs are read before any is overwritten.
                for (int j = 0; j < sbnFilter.Count * 2; j++)
                {
                    double buf1, buf2, buf3, buf4;
                    buf1 = Lre[j] * sbnFilter.FLLre[j] - Lim[j] * sbnFilter.FLLim[j] + Rre[j] * sbnFilter.FRLre[j] - Rim[j] * sbnFilter.FRLim[j];
                    buf2 = Lre[j] * sbnFilter.FLLim[j] + Lim[j] * sbnFilter.FLLre[j] + Rre[j] * sbnFilter.FRLim[j] + Rim[j] * sbnFilter.FRLre[j];
                    buf3 = Rre[j] * sbnFilter.FRRre[j] - Rim[j] * sbnFilter.FRRim[j] + Lre[j] * sbnFilter.FLRre[j] - Lim[j] * sbnFilter.FLRim[j];
                    buf4 = Rre[j] * sbnFilter.FRRim[j] + Rim[j] * sbnFilter.FRRre[j] + Lre[j] * sbnFilter.FLRim[j] + Lim[j] * sbnFilter.FLRre[j];
                    Lre[j] = buf1;
                    Lim[j] = buf2;
                    Rre[j] = buf3;
                    Rim[j] = buf4;
                }
                FFTtools.RealIFFT(Lre, Lim, Rre, Rim, sbnFilter.Count * 2);

                // Full passes write Count frames and the last pass writes restNum, so the file
                // gets frames + Count frames: 3*4096 + 1808 = 14096 for 10000 input frames.
                if (i == blkNum)
                {
                    dataNum = restNum;
                }
                else
                {
                    dataNum = sbnFilter.Count;
                }
                // Lre[j] and Lim[j] are written as the left and right floats of each output frame.
                for (uint j = 0; j < dataNum; j++)
                {
                    Sbn.Write((float)Lre[j]);
                    Sbn.Write((float)Lim[j]);

                    // Peak absolute value over both channels before any scaling, shown in column
                    // 6.
                    if (maxValue < Math.Abs(Lre[j]))
                    {
                        maxValue = Math.Abs(Lre[j]);
                    }
                    if (maxValue < Math.Abs(Lim[j]))
                    {
                        maxValue = Math.Abs(Lim[j]);
                    }
                }

                // The current block becomes the next pass's lower half; this is skipped on the
                // final pass since nothing follows.
                if (i != blkNum)
                {
                    for (int j = 0; j < sbnFilter.Count; j++)
                    {
                        ExOrgL[j] = OrgL[j];
                        ExOrgR[j] = OrgR[j];
                    }
                }
            }
            // Dropping one 8-byte frame leaves frames + Count - 1, the track plus the Count-1
            // frame tail Joint expects at the end of each temp; 14096 becomes 14095.
            newFs.SetLength(newFs.Length - 8);

            sbnMusic.Close();
            Sbn.Close();
            musicList.Items[itemIndex].SubItems[3].Text = "仮変換済";
            musicList.Items[itemIndex].SubItems[6].Text = Convert.ToString((float)maxValue);
            musicList.Update();

            return true;
        }

        /// <summary>
        /// Converts the float temp of row itemIndex to the final wav. Each sample is multiplied by
        /// factor, quantized to an integer by the method named in mode (any unlisted string means
        /// noise shaping with dither), and written as 3 bytes when resolution is 24 and as a short
        /// otherwise. Frames pass through a 512-frame window advanced 256 frames per block, so
        /// output frame k comes from input frame k and the output has as many frames as the temp.
        /// Returns false on a bad block size or on cancel, leaving both files.
        /// </summary>
        public bool ReQuantization(int itemIndex, double factor, string mode, int resolution)
        {
            int blkNum, restNum;
            BinaryReader sbnMusic;

            WavFileWriter finalSbnMusic;
            string tmpPath;
            int maxValue = 0;

            /* 再量子化精度の設定 */
            if (!SetPtq(Ptq, blkSize))
            {
                return false;
            }
            ReqWset(512);

            /* パスの作成 */
            tmpPath = fileFolderPath.Text + "\\" + Path.GetFileNameWithoutExtension(musicList.Items[itemIndex].SubItems[7].Text);

            /* 中間ファイルオープン */
            System.IO.FileStream fs = new System.IO.FileStream(tmpPath + "_BN.tmp", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None, 0x100000);
            sbnMusic = new BinaryReader(fs);

            /* 最終wavファイルをオープンし、WavFileWriterを初期化する */
            System.IO.FileStream fsFinal = new System.IO.FileStream(tmpPath + "_BN.wav", System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None, 0x100000);
            finalSbnMusic = new WavFileWriter(fsFinal);
            finalSbnMusic.FilePath = fsFinal.Name;
            finalSbnMusic.WFormatTag = 1;
            finalSbnMusic.NChannels = 2;
            finalSbnMusic.NSamplesPerSec = 44100;
            finalSbnMusic.NAveBytesPerSec = 44100 * resolution / 8 * 2;
            finalSbnMusic.NBlockAlign = (Int16)(resolution / 8 * 2);
            finalSbnMusic.WBitsPerSample = (Int16)resolution;
            finalSbnMusic.CbSize = 0;
            finalSbnMusic.HeaderSize = 46;
            // Temp frames are 8 bytes and output frames resolution/4 bytes, hence
            // fs.Length*resolution/32; an 8,000,000-byte temp gives 4,000,000 data bytes at 16
            // bits.
            finalSbnMusic.DataSize = (uint)(fs.Length * resolution / 32);
            finalSbnMusic.WriteHeader();

            /* 再量子化処理ここから */
            Random rand = new Random();

            /* 演算開始時に使用するデータセット */
            int dataNum;
            // Pre-fill: up to 128 frames go into RealData[384..511] and zeros into [256..383]. The
            // shift at the start of the first pass moves them to [128..255] and [0..127], so the
            // first output window, starting at 128, begins with frame 0. The zeroed EL[256..383]
            // likewise become an empty error history.
            if ((fs.Length / 8) < 128)
            {
                dataNum = (int)fs.Length / 8;
            }
            else
            {
                dataNum = 128;
            }

            int i;
            for (i = 0; i < dataNum; i++)
            {
                RealDataL[i + blkSize] = 0;
                RealDataR[i + blkSize] = 0;
                RealDataL[i + blkSize + 128] = sbnMusic.ReadSingle() * factor;
                RealDataR[i + blkSize + 128] = sbnMusic.ReadSingle() * factor;
                EL[i + blkSize] = 0;
                ER[i + blkSize] = 0;
            }
            for (i = dataNum; i < 128; i++)
            {
                RealDataL[i + blkSize] = 0;
                RealDataR[i + blkSize] = 0;
                RealDataL[i + blkSize + 128] = 0;
                RealDataR[i + blkSize + 128] = 0;
                EL[i + blkSize] = 0;
                ER[i + blkSize] = 0;
            }

            /* ブロック数と残りデータ数の計算 */
            if (dataNum < 128)
            {
                restNum = 128 + dataNum;
                blkNum = -1;
            }
            else
            {
                restNum = (int)(fs.Length / 8 - 128) % blkSize;
                blkNum = (int)(fs.Length / 8 - 128) / blkSize;
            }

            // 1024 blocks of 256 frames of 8 bytes make 2 MiB of temp, matching fs.Length >> 21 in
            // the shown total.
            int progressUnit = 1024;  // プログレスメータ更新数がだいたい1%ごとになるように。

            /* 再量子化処理ループ */
            for (i = 0; i < blkNum + 2; i++)
            {
                int j;

                if ((i % progressUnit) == 0)
                {
                    musicList.Items[itemIndex].SubItems[3].Text = Convert.ToString(i / progressUnit);
                    musicList.Items[itemIndex].SubItems[3].Text += "/" + Convert.ToString((fs.Length >> 21) + 1);
                    musicList.Items[itemIndex].SubItems[6].Text = maxValue.ToString();
                    Application.DoEvents();
                }
                // Unlike in Convolution, cancel is tested on every block, not only at progress
                // updates.
                if (Form1.CancelFlag)
                {
                    sbnMusic.Close();
                    finalSbnMusic.Close();
                    return false;
                }

                /* 前のブロックからのデータを移動 */
                for (j = 0; j < blkSize; j++)
                {
                    RealDataL[j] = RealDataL[j + blkSize];
                    RealDataR[j] = RealDataR[j + blkSize];
                }
                for (j = 0; j < 128; j++)
                {
                    EL[j] = EL[j + blkSize];
                    ER[j] = ER[j + blkSize];
                }

                /* データセット取得 */
                if (i < blkNum)
                {
                    dataNum = blkSize;
                }
                else if (i == blkNum)
                {
                    dataNum = restNum;
                }
                else
                {
                    dataNum = 0;
                }
                for (j = 0; j < dataNum; j++)
                {
                    RealDataL[j + blkSize] = sbnMusic.ReadSingle() * factor;
                    RealDataR[j + blkSize] = sbnMusic.ReadSingle() * factor;
                }
                for (j = dataNum; j < blkSize; j++)
                {
                    RealDataL[j + blkSize] = 0;
                    RealDataR[j + blkSize] = 0;
                }

                switch (mode)
                {
                    case "Rounding":
                        Rounding(blkSize);
                        break;
                    case "Dither":
                        Dither(blkSize, rand);
                        break;
                    case "NoiseShaping":
                        NoiseShaping(blkSize, rand, false);
                        break;
                    default:
                        NoiseShaping(blkSize, rand, true);
                        break;
                }

                /* 記録データ数の取得 */
                if (i < blkNum)
                {
                    dataNum = blkSize;
                }
                else if (i == blkNum)
                {
                    if (restNum > 128)
                    {
                        dataNum = blkSize;
                    }
                    else
                    {
                        dataNum = 128 + restNum;
                    }
                }
                else
                {
                    if (restNum > 128)
                    {
                        dataNum = restNum - 128;
                    }
                    else
                    {
                        dataNum = 0;
                    }
                }

                for (j = 0; j < dataNum; j++)
                {
                    // maxValue is the integer peak of the quantized samples, shown in column 6.
                    if (maxValue < Math.Abs(ReqL[j]))
                    {
                        maxValue = Math.Abs(ReqL[j]);
                    }
                    if (maxValue < Math.Abs(ReqR[j]))
                    {
                        maxValue = Math.Abs(ReqR[j]);
                    }

                    if (resolution == 24)
                    {
                        byte[] byteData;
                        // BitConverter gives the int's four bytes in machine order; on
                        // little-endian hardware the first three are the low 24 bits in the
                        // little-endian order wav uses.
                        byteData = System.BitConverter.GetBytes(ReqL[j]);
                        finalSbnMusic.Write(byteData, 0, 3);
                        byteData = System.BitConverter.GetBytes(ReqR[j]);
                        finalSbnMusic.Write(byteData, 0, 3);
                    }
                    else
                    {
                        finalSbnMusic.Write((short)ReqL[j]);
                        finalSbnMusic.Write((short)ReqR[j]);
                    }
                }
            }

            /* 終了処理 */
            musicList.Items[itemIndex].SubItems[5].Text = Convert.ToString(finalSbnMusic.HeaderSize + finalSbnMusic.DataSize);

            sbnMusic.Close();
            finalSbnMusic.Close();
            // The path is rebuilt from the same folder and base name, so this deletes the temp
            // read above, after both streams are closed.
            File.Delete(fileFolderPath.Text + "\\" + Path.GetFileName(tmpPath) + "_BN.tmp");
            musicList.Items[itemIndex].SubItems[3].Text = "変換済";
            musicList.Items[itemIndex].SubItems[4].Text = Path.GetFileName(tmpPath) + "_BN.wav";
            musicList.Items[itemIndex].SubItems[6].Text = maxValue.ToString();
            musicList.Update();

            return true;
        }

        /// <summary>
        /// Joins track itemIndex to the next one: the last Count-1 frames of this temp file (the
        /// filter tail) are added to the first Count-1 frames of the next. The first cutPoint
        /// summed frames stay at the end of this file and the rest start the next file, whose data
        /// is shifted back by cutPoint frames. cutPoint must lie in 0..Count-1.
        /// </summary>
        public bool Joint(int itemIndex, int cutPoint, Tfilter sbnFilter)
        {
            // These buffers bound Count-1 at 0x10000 frames.
            float[] tailDataL = new float[0x10000];
            float[] tailDataR = new float[0x10000];
            string tmpPath, nextTmpPath;

            // The last row has no next track to receive the tail.
            if (itemIndex == musicList.Items.Count - 1)
            {
                MessageBox.Show("最終ファイルのため連続化できません");
                return false;
            }
            if ((cutPoint >= sbnFilter.Count) || (cutPoint < 0))
            {
                MessageBox.Show("連続化切断位置が不適正です");
                return false;
            }

            musicList.Items[itemIndex].SubItems[3].Text = "連続化中";
            musicList.Items[itemIndex + 1].SubItems[3].Text = "連続化中";
            musicList.Update();

            /* ファイルの書き出し */
            tmpPath = fileFolderPath.Text + "\\" + Path.GetFileNameWithoutExtension(musicList.Items[itemIndex].SubItems[7].Text) + "_BN.tmp";
            nextTmpPath = fileFolderPath.Text + "\\" + Path.GetFileNameWithoutExtension(musicList.Items[itemIndex + 1].SubItems[7].Text) + "_BN.tmp";

            /* データを取得して足し算 */
            System.IO.FileStream fs;
            System.IO.FileStream nextFs;
            fs = new System.IO.FileStream(tmpPath, System.IO.FileMode.Open);
            BinaryReader sbnMusic = new BinaryReader(fs);

            // The tail is the last Count-1 frames, 8 bytes each, left by Convolution's final
            // truncation.
            fs.Seek(-(sbnFilter.Count - 1) * 8, System.IO.SeekOrigin.End);

            int i;
            for (i = 0; i < (sbnFilter.Count - 1); i++)
            {
                tailDataL[i] = sbnMusic.ReadSingle();
                tailDataR[i] = sbnMusic.ReadSingle();
            }
            sbnMusic.Close();

            nextFs = new System.IO.FileStream(nextTmpPath, System.IO.FileMode.Open);
            sbnMusic = new BinaryReader(nextFs);

            // The tail overlaps the start of the next track, so the two are summed sample by
            // sample.
            for (i = 0; i < (sbnFilter.Count - 1); i++)
            {
                tailDataL[i] = tailDataL[i] + sbnMusic.ReadSingle();
                tailDataR[i] = tailDataR[i] + sbnMusic.ReadSingle();
            }
            sbnMusic.Close();

            /* データを書き込み */
            fs = new System.IO.FileStream(tmpPath, System.IO.FileMode.Open);
            BinaryWriter sbnMusicW = new BinaryWriter(fs);

            // Example with Count 4096 and cutPoint 1000: 1000 summed frames overwrite the start of
            // the tail, and the file is cut 3095 frames shorter; the next file's first 3095 frames
            // become the remaining sums.
            fs.Seek(-(sbnFilter.Count - 1) * 8, System.IO.SeekOrigin.End);

            for (i = 0; i < cutPoint; i++)
            {
                sbnMusicW.Write(tailDataL[i]);
                sbnMusicW.Write(tailDataR[i]);
            }
            fs.SetLength(fs.Length - (sbnFilter.Count - 1 - cutPoint) * 8);

            sbnMusicW.Close();

            nextFs = new System.IO.FileStream(nextTmpPath, System.IO.FileMode.Open);
            sbnMusicW = new BinaryWriter(nextFs);

            for (i = 0; i < (sbnFilter.Count - 1 - cutPoint); i++)
            {
                sbnMusicW.Write(tailDataL[cutPoint + i]);
                sbnMusicW.Write(tailDataR[cutPoint + i]);
            }

            // Compaction: each chunk is read from cutPoint frames ahead of the write position and
            // written cutPoint*8 bytes back, so the unsummed data after the first Count-1 frames
            // follows the new sums without a gap. The final SetLength drops the duplicated last
            // cutPoint frames.
            byte[] buf = new byte[0x100000];
            int bufSize = 0x100000;
            nextFs.Seek(cutPoint * 8, System.IO.SeekOrigin.Current);
            int readNum;
            while (nextFs.Position != nextFs.Length)
            {
                readNum = nextFs.Read(buf, 0, bufSize);
                nextFs.Seek(-readNum - cutPoint * 8, System.IO.SeekOrigin.Current);
                nextFs.Write(buf, 0, readNum);
                nextFs.Seek(cutPoint * 8, System.IO.SeekOrigin.Current);
            }
            nextFs.SetLength(nextFs.Length - cutPoint * 8);
            /* ここまで */

            sbnMusicW.Close();

            /* 終了処理 */
            musicList.Items[itemIndex].SubItems[3].Text = "連続化済";
            musicList.Items[itemIndex + 1].SubItems[3].Text = "連続化済";
            musicList.Update();

            return true;
        }

        /*****************************************
         *            下請けプロシージャ
         *****************************************/

        private bool SetPtq(double[] ptq, int blkSize)
        {
            double[] SetPointPtq = new double[]
            {-3.4, -6.4, -7.6, -8.2, -9.2, -10.6, -12.6, -14.2,
            -15.8, -16.6, -17.4, -17.3, -16.9, -16.0, -14.4, -13.0,
            -11.2, -9.2, -7.0, -5.2, -3.6, -2.0, -0.6, 0.4,
            1.0, 1.2, 1.4, 1.2, 1.0, 0.8, 0.2, -0.4,
            -1.0, -1.4, -1.8, -2.2, -2.1, -1.8, -1.2, -0.1,
            1.4, 2.8, 4.4, 5.8, 6.9, 7.6, 8.1, 8.5,
            9.0, 9.3, 9.6, 9.7, 10.0, 10.2, 10.4, 10.6,
            10.8, 10.9, 11.1, 11.2, 11.3, 11.4, 11.5, 11.6,
            11.6};

            /* blkSize check */
            if (((blkSize * 2) % 128) != 0)
            {
                MessageBox.Show("再量子化のブロックサイズが不適正です");
                return false;
            }

            // blkSize/rangeNum is always 64, so rangeIndex+1 never exceeds 64, the table's last
            // index.
            int rangeNum = blkSize * 2 / 128;
            int i;
            for (i = 0; i < blkSize; i++)
            {
                int rangeIndex = i / rangeNum;
                ptq[i] = Math.Pow(10, (SetPointPtq[rangeIndex] +
                    (SetPointPtq[rangeIndex + 1] - SetPointPtq[rangeIndex]) * (i % rangeNum) / rangeNum) / 10);
            }
            // The middle bin blkSize takes the last point directly.
            ptq[blkSize] = Math.Pow(10, SetPointPtq[64] / 10);
            for (i = (blkSize + 1); i < (blkSize * 2); i++)
            {
                ptq[i] = ptq[blkSize * 2 - i];
            }
            return true;
        }

        /// <summary>
        /// Quantizes the 256 frames at RealData[128..383]; Convert.ToInt32 rounds to nearest with
        /// halves to even and throws OverflowException outside the int range.
        /// </summary>
        private void Rounding(int blkSize)
        {
            int i;
            for (i = 0; i < blkSize; i++)
            {
                ReqL[i] = Convert.ToInt32(RealDataL[i + blkSize / 2]);
                ReqR[i] = Convert.ToInt32(RealDataR[i + blkSize / 2]);
            }
        }

        /// <summary>
        /// Adds noise before rounding. u = 2r-1 is uniform on [-1,1), and 1-sqrt(1-u) or
        /// -1+sqrt(1+u) reshapes it to a triangular density on (-1,1) peaking at 0: u = 0.75 gives
        /// 0.5 and u = -0.75 gives -0.5. Left and right use independent draws.
        /// </summary>
        private void Dither(int blkSize, Random rand)
        {
            int i;
            double noise;
            for (i = 0; i < blkSize; i++)
            {
                noise = (2 * rand.NextDouble()) - 1;
                if (noise > 0)
                {
                    noise = 1 - Math.Sqrt(1 - noise);
                }
                else
                {
                    noise = -1 + Math.Sqrt(1 + noise);
                }
                ReqL[i] = Convert.ToInt32(RealDataL[i + blkSize / 2] + noise);
                noise = (2 * rand.NextDouble()) - 1;
                if (noise > 0)
                {
                    noise = 1 - Math.Sqrt(1 - noise);
                }
                else
                {
                    noise = -1 + Math.Sqrt(1 + noise);
                }
                ReqR[i] = Convert.ToInt32(RealDataR[i + blkSize / 2] + noise);
            }
        }

        /// <summary>
        /// Derives feedback coefficients from the 512-frame window, then quantizes
        /// RealData[128..383] after adding the weighted sum of the previous M errors; with Dmode
        /// true it also adds the same triangular noise as Dither.
        /// </summary>
        private void NoiseShaping(int blkSize, Random rand, bool Dmode)
        {
            double d, e, noise;
            int i;
            int j;

            // GetErrFeedbackFilter works in place on Lre/Lim, so the window is copied there first,
            // overwriting the arrays Convolution also uses.
            for (i = 0; i < (blkSize * 2); i++)
            {
                Lre[i] = RealDataL[i];
                Lim[i] = RealDataR[i];
            }
            GetErrFeedbackFilter(blkSize);

            for (i = 0; i < blkSize; i++)
            {
                d = RealDataL[i + blkSize / 2];
                e = RealDataR[i + blkSize / 2];
                // For i below 16 the history reaches down to EL[112..127], the previous block's
                // last errors moved there by ReQuantization.
                for (j = 1; j <= M; j++)
                {
                    d = d + AL[j] * EL[i + blkSize / 2 - j];
                    e = e + AR[j] * ER[i + blkSize / 2 - j];
                }
                if (Dmode == true)
                {
                    noise = (2 * rand.NextDouble()) - 1;
                    if (noise > 0)
                    {
                        noise = 1 - Math.Sqrt(1 - noise);
                    }
                    else
                    {
                        noise = -1 + Math.Sqrt(1 + noise);
                    }
                    ReqL[i] = Convert.ToInt32(d + noise);

                    noise = (2 * rand.NextDouble()) - 1;
                    if (noise > 0)
                    {
                        noise = 1 - Math.Sqrt(1 - noise);
                    }
                    else
                    {
                        noise = -1 + Math.Sqrt(1 + noise);
                    }
                    ReqR[i] = Convert.ToInt32(e + noise);
                }
                else
                {
                    ReqL[i] = Convert.ToInt32(d);
                    ReqR[i] = Convert.ToInt32(e);
                }
                // Each error is the quantized value minus the value before quantization, feedback
                // included. It is stored at 128+i so the last 128 land in 256..383 for the next
                // shift.
                EL[blkSize / 2 + i] = ReqL[i] - d;
                ER[blkSize / 2 + i] = ReqR[i] - e;
            }
        }

        /// <summary>
        /// Computes AL[1..M] and AR[1..M]. Both channels are windowed and transformed together as
        /// one complex signal, then split into two spectra. Each power spectrum is blended with Ptq
        /// and inverted, and the inverse transform of that gives autocorrelation lags 0..M. The
        /// M-by-M Toeplitz system sum R[|i-j|]a[j] = -R[i] is then solved by Gaussian elimination
        /// without pivoting and back substitution.
        /// </summary>
        private void GetErrFeedbackFilter(int blkSize)
        {
            // With blkSize 256 the denominator is 1 + 1e-6*2^48, about 2.8e8, so the parameter is
            // about 3.6e-9; it weights the measured power, and 1 minus it weights Ptq.
            double errReductionParam = 1 / (1 + 1e-6 * blkSize * blkSize * 4 * Math.Pow(2, 30));   /* 誤差低減パラメータ*/
            int i;
            double w;

            for (i = 0; i < (blkSize * 2); i++)
            {
                // Hann-type window w = 0.5-0.5cos(2*pi*i/(N-1)) with N = 512, zero at both ends.
                w = 0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (blkSize * 2 - 1));
                Lre[i] = Lre[i] * w;
                Lim[i] = Lim[i] * w;
            }

            ReqFFT(blkSize * 2);
            // Unpacking: with Z the transform of left + i*right, left bins are
            // (Z[k]+conj(Z[N-k]))/2 and right bins are (Z[k]-conj(Z[N-k]))/(2i). Bin 0 is real for
            // both, so left DC stays in Lre[0] and right DC moves from Lim[0] to Rre[0].
            Rre[0] = Lim[0];
            Lim[0] = 0;
            Rim[0] = 0;
            for (i = 1; i <= blkSize; i++)
            {
                Rre[i] = (Lim[i] + Lim[blkSize * 2 - i]) / 2;
                Rim[i] = -(Lre[i] - Lre[blkSize * 2 - i]) / 2;
                Lre[i] = (Lre[i] + Lre[blkSize * 2 - i]) / 2;
                Lim[i] = (Lim[i] - Lim[blkSize * 2 - i]) / 2;
            }
            // Upper bins are conjugate mirrors, as for any real signal.
            for (i = blkSize + 1; i < (blkSize * 2); i++)
            {
                Lre[i] = Lre[blkSize * 2 - i];
                Lim[i] = -Lim[blkSize * 2 - i];
                Rre[i] = Rre[blkSize * 2 - i];
                Rim[i] = -Rim[blkSize * 2 - i];
            }
            // Lre and Lim now hold the left and right inverse weighted powers, both real and even,
            // so one inverse transform of Lre + i*Lim returns each channel's autocorrelation in
            // the real and imaginary parts.
            for (i = 0; i <= blkSize; i++)
            {
                Lre[i] = 1 / (errReductionParam * (Lre[i] * Lre[i] + Lim[i] * Lim[i]) + (1 - errReductionParam) * Ptq[i]);
                Lim[i] = 1 / (errReductionParam * (Rre[i] * Rre[i] + Rim[i] * Rim[i]) + (1 - errReductionParam) * Ptq[i]);
            }
            for (i = blkSize + 1; i < (blkSize * 2); i++)
            {
                Lre[i] = Lre[blkSize * 2 - i];
                Lim[i] = Lim[blkSize * 2 - i];
            }
            // A negative size selects conjugate twiddles; the 1/N scaling is applied by hand
            // below, and only to lags 0..M.
            ReqFFT(-blkSize * 2);
            for (i = 0; i <= M; i++)
            {
                Lre[i] = Lre[i] / blkSize / 2;
                Lim[i] = Lim[i] / blkSize / 2;
            }

            // Builds R[i,j] = r[|i-j|] and the right side -r[i] for i, j in 1..M.
            for (i = 1; i <= M; i++)
            {
                int j;
                rLvec[i] = -Lre[i];
                rRvec[i] = -Lim[i];
                for (j = 1; j <= M; j++)
                {
                    rLmat[i, j] = Lre[Math.Abs(i - j)];
                    rRmat[i, j] = Lim[Math.Abs(i - j)];
                }
            }
            // Forward elimination divides each pivot row by its diagonal, sets the diagonal to 1
            // and clears the column below it.
            for (i = 1; i <= (M - 1); i++)
            {
                int j;
                for (j = i + 1; j <= M; j++)
                {
                    rLmat[i, j] = rLmat[i, j] / rLmat[i, i];
                    rRmat[i, j] = rRmat[i, j] / rRmat[i, i];
                }
                rLvec[i] = rLvec[i] / rLmat[i, i];
                rRvec[i] = rRvec[i] / rRmat[i, i];
                rLmat[i, i] = 1;
                rRmat[i, i] = 1;
                for (j = i + 1; j <= M; j++)
                {
                    int k;
                    for (k = i + 1; k <= M; k++)
                    {
                        rLmat[j, k] = rLmat[j, k] - rLmat[j, i] * rLmat[i, k];
                        rRmat[j, k] = rRmat[j, k] - rRmat[j, i] * rRmat[i, k];
                    }
                    rLvec[j] = rLvec[j] - rLmat[j, i] * rLvec[i];
                    rRvec[j] = rRvec[j] - rRmat[j, i] * rRvec[i];
                    rLmat[j, i] = 0;
                    rRmat[j, i] = 0;
                }
            }

            // rLmat[M,M] is never normalized, so the last unknown divides by it; the earlier ones
            // rely on the unit diagonal.
            AL[M] = rLvec[M] / rLmat[M, M];
            AR[M] = rRvec[M] / rRmat[M, M];
            for (i = M - 1; i > 0; i--)
            {
                int j;
                AL[i] = rLvec[i];
                AR[i] = rRvec[i];
                for (j = i + 1; j <= M; j++)
                {
                    AL[i] = AL[i] - rLmat[i, j] * AL[j];
                    AR[i] = AR[i] - rRmat[i, j] * AR[j];
                }
            }
        }

        /// <summary>
        /// Stores the cos and sin of -2*pi*i/np for i &lt; |np|/2, the twiddles ReqFFT indexes;
        /// ReQuantization fills it for 512 points.
        /// </summary>
        public void ReqWset(int np)
        {
            double ARG;
            int i;
            int np_abs = Math.Abs(np);

            ARG = -2 * Math.PI / np;
            for (i = 0; i < (np_abs >> 1); i++)
            {
                wre[i] = Math.Cos(ARG * i);
                wim[i] = Math.Sin(ARG * i);
            }
        }

        /// <summary>
        /// In-place radix-2 decimation-in-frequency FFT of Lre/Lim of length |np|, a power of two
        /// that must match the size last given to ReqWset. Each stage forms sums in the lower half
        /// of every group and twiddled differences in the upper half, and a bit-reversal pass then
        /// restores natural order. Negative np conjugates the twiddles for an unscaled inverse.
        /// </summary>
        public void ReqFFT(int np)
        {
            int np_abs;
            int n, size;
            int lmax;
            int i, j, k, l;
            double t_re, t_im, wt_im;

            np_abs = Math.Abs(np);
            lmax = np_abs / 2;
            size = 1;
            while (size < np_abs)
            {
                n = lmax * 2;
                for (i = 0; i < np_abs; i += n)
                {
                    j = 0;
                    for (k = i; k < (i + lmax); k++)
                    {
                        l = k + lmax;
                        t_re = Lre[k];
                        t_im = Lim[k];
                        Lre[k] = t_re + Lre[l];
                        Lim[k] = t_im + Lim[l];
                        t_re = t_re - Lre[l];
                        t_im = t_im - Lim[l];
                        if (np < 0)
                            wt_im = -wim[j];
                        else
                            wt_im = wim[j];

                        Lre[l] = t_re * wre[j] - t_im * wt_im;
                        Lim[l] = t_im * wre[j] + t_re * wt_im;
                        // The twiddle stride doubles each stage as groups halve, so j*size keeps
                        // using the table's N/2-entry spacing.
                        j = j + size;
                    }
                }
                size = size * 2;
                lmax = lmax / 2;
            }

            // j is k with its log2(N) bits reversed; swapping only when k < j exchanges each pair
            // once, so for N = 8, k = 1 (001) swaps with 4 (100).
            for (k = 0; k < np_abs; k++)
            {
                i = k;
                j = 0;
                for (l = 1; l < np_abs; l = l << 1)
                {
                    j = (j << 1) | (i & 0x0001);
                    i = i >> 1;
                }

                if (k < j)
                {
                    t_re = Lre[k];
                    t_im = Lim[k];
                    Lre[k] = Lre[j];
                    Lim[k] = Lim[j];
                    Lre[j] = t_re;
                    Lim[j] = t_im;
                }
            }
        }

        /// <summary>
        /// Shared scratch: Convolution uses Lre..Rim for transforms of 2*Count points and ExOrg/Org
        /// for Count frames, which limits Count to 0x10000; noise shaping reuses Lre..Rim for 512
        /// points.
        /// </summary>
        double[] Lre = new double[0x20000], Lim = new double[0x20000];
        double[] Rre = new double[0x20000], Rim = new double[0x20000];
        short[] ExOrgL = new short[0x10000], ExOrgR = new short[0x10000];
        short[] OrgL = new short[0x10000], OrgR = new short[0x10000];
        double[] Ptq = new double[2048];
        /// <summary>
        /// AL, AR, rLmat, rRmat, rLvec and rRvec are used at indices 1..M only.
        /// </summary>
        double[] AR = new double[513], AL = new double[513];
        double[] RealDataL = new double[2048];
        double[] RealDataR = new double[2048];
        double[] EL = new double[1536];
        double[] ER = new double[1536];
        int[] ReqL = new int[1024];
        int[] ReqR = new int[1024];

        /// <summary>
        /// Twiddles for ReqFFT, filled by ReqWset.
        /// </summary>
        double[] wre = new double[0x10000], wim = new double[0x10000];
        double[,] rLmat = new double[513, 513], rRmat = new double[513, 513];
        double[] rLvec = new double[513], rRvec = new double[513];
    }
}
