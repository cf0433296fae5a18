/*
 * Reads and writes the header of PCM WAV files through BinaryReader and BinaryWriter subclasses
 * over a stream the caller supplies. The reader walks the RIFF chunks from offset 0, keeps the fmt
 * fields and the data chunk's size and start offset, and reports each problem in a message box
 * that names FilePath. Check only compares fields that LoadHeader has already filled, so
 * LoadHeader must run first. The writer holds the same fields, set by the caller. WriteHeader
 * rewinds to offset 0 and writes a fixed 46-byte header, taking its sizes from HeaderSize and
 * DataSize.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace WavFileStream
{

    //=========================
    //wavファイル読み込みクラス
    //=========================
    internal class WavFileReader : BinaryReader
    {
        /// <summary>
        /// Used only to build message box texts; nothing here opens a file by this path.
        /// </summary>
        private String FFilePath; //ファイルパス

        //wavFormatEx構造体
        private Int16 FWFormatTag;       // format type
        private Int16 FNChannels;        // number of channels (i.e. mono, stereo...)
        private Int32 FNSamplesPerSec;   // sample rate
        private Int32 FNAveBytesPerSec;  // for buffer estimation
        private Int16 FNBlockAlign;      // block size of data
        private Int16 FWBitsPerSample;   // number of bits per sample of mono data
        private Int16 FCbSize;           // the count in bytes of the size of extra information (after cbSize)

        /// <summary>
        /// LoadHeader sets this to the stream position just after the data chunk's size field, so
        /// it is the offset of the first sample, 44 for a minimal file.
        /// </summary>
        private UInt32 FHeaderSize;   //波形データ前までのヘッダーのサイズ
        private UInt32 FDataSize;     //波形データサイズ
        /// <summary>
        /// Set to the RIFF size field plus 8, because that field leaves out the 8 bytes of the
        /// "RIFF" tag and of itself.
        /// </summary>
        private UInt32 FFileSize;     //ファイルサイズ


        //コンストラクタ

        public WavFileReader(Stream inputstream)
            : base(inputstream)
        {
            // cbSize stays 0 unless the fmt chunk is longer than 16 bytes.
            FCbSize = 0;
        }

        //プロパティ
        public String FilePath
        {
            get { return FFilePath; }
            set { FFilePath = value; }
        }

        public Int16 WFormatTag
        {
            get { return FWFormatTag; }
            set { FWFormatTag = value; }
        }

        public Int16 NChannels
        {
            get { return FNChannels; }
            set { FNChannels = value; }
        }

        public Int32 NSamplesPerSec
        {
            get { return FNSamplesPerSec; }
            set { FNSamplesPerSec = value; }
        }

        public Int32 NAveBytesPerSec
        {
            get { return FNAveBytesPerSec; }
            set { FNAveBytesPerSec = value; }
        }

        public Int16 NBlockAlign
        {
            get { return FNBlockAlign; }
            set { FNBlockAlign = value; }
        }

        public Int16 WBitsPerSample
        {
            get { return FWBitsPerSample; }
            set { FWBitsPerSample = value; }
        }

        public Int16 CbSize
        {
            get { return FCbSize; }
            set { FCbSize = value; }
        }

        public uint HeaderSize
        {
            get { return FHeaderSize; }
            set { FHeaderSize = value; }
        }

        public uint DataSize
        {
            get { return FDataSize; }
            set { FDataSize = value; }
        }

        public uint FileSize
        {
            get { return FFileSize; }
            set { FFileSize = value; }
        }

        //4文字を取得して返す。
        private String NameRead()
        {
            // Each of the four bytes is cast straight to a char, so tags compare byte for byte;
            // any read failure, such as end of stream, yields "", which LoadHeader turns into its
            // corrupt-file path.
            String s = "";
            try
            {
                for (int i = 0; i < 4; i++)
                {
                    s += Convert.ToString((char)ReadByte());
                }
            }
            catch
            {
                return "";
            }

            return s;
        }

        //wavヘッダーを読む関数
        public bool LoadHeader()
        {
            UInt32 u4chunksize;		//サブチャンクサイズを保存
            Boolean manualfmt;
            String name = "";

            // Rewinding makes parsing start at offset 0 wherever the stream was left.
            BaseStream.Seek(0, SeekOrigin.Begin);
            manualfmt = false;
            // A stream that is too short or a failed tag read throws into the catch below and gets
            // the generic corrupt-file message, while a readable but wrong tag returns false with
            // its own message.
            try
            {
                //wavファイルサイズチェック
                if (BaseStream.Length < 46)
                {
                    throw new Exception();
                }
                //RIFF
                name = NameRead();
                if (name == "")
                {
                    throw new Exception();
                }
                if (name != "RIFF")
                {
                    MessageBox.Show(FFilePath + "はRIFFファイルではありません");
                    return false;
                }
                //ファイルサイズ
                FFileSize = ReadUInt32() + 8;

                //WAVE
                name = NameRead();
                if (name == "")
                {
                    throw new Exception();
                }
                if (name != "WAVE")
                {
                    MessageBox.Show(FFilePath + "はwavファイルではありません");
                    return false;
                }
                //fmt_ data読み込み
                while (BaseStream.Position < BaseStream.Length)
                {
                    // Each pass reads one chunk header: a 4-byte tag, then a 32-bit little-endian
                    // size.
                    name = NameRead();
                    if (name == "")
                    {
                        throw new Exception();
                    }
                    u4chunksize = ReadUInt32();


                    //data読み込んだら抜ける
                    if (name == "data")
                    {
                        // Parsing stops at the first data chunk without reading samples, leaving
                        // the position on the first sample byte.
                        FDataSize = u4chunksize;
                        FHeaderSize = (UInt32)(BaseStream.Position); //ヘッダサイズ取得(ここまで)
                        // A fmt chunk must come before data; a data chunk met before any fmt chunk
                        // fails even if fmt follows it.
                        if (!manualfmt)
                        {
                            MessageBox.Show(FFilePath + "にはFmtチャンクがありません。");
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        if (name == "fmt ")
                        {
                            //フォーマットチャックを読む
                            manualfmt = true;
                            // Only format tag 1, plain PCM, is accepted.
                            FWFormatTag = ReadInt16();
                            if (FWFormatTag != 1)
                            {
                                MessageBox.Show(FFilePath + "はPCMオーディオではありません。");
                                return false;
                            }

                            FNChannels = ReadInt16();
                            FNSamplesPerSec = ReadInt32();
                            FNAveBytesPerSec = ReadInt32();
                            FNBlockAlign = ReadInt16();
                            FWBitsPerSample = ReadInt16();

                            // The derived fields must agree: stereo 16-bit at 44100 Hz needs block
                            // align 2*16/8 = 4 and 44100*4 = 176400 bytes per second.
                            if ((FNBlockAlign != FNChannels * FWBitsPerSample / 8) ||
                                 (FNAveBytesPerSec != FNSamplesPerSec * FNBlockAlign))
                            {
                                MessageBox.Show(FFilePath + "のヘッダが異常です。");
                                return false;
                            }


                            // A 16-byte chunk ends after bits per sample; a longer one carries
                            // cbSize, and everything past its 18th byte is skipped, so a 40-byte
                            // chunk reads cbSize and then skips 22 bytes.
                            if (u4chunksize > 16)
                            {
                                FCbSize = ReadInt16();
                            }
                            if (u4chunksize > 18)
                            {
                                BaseStream.Seek(u4chunksize - 18, SeekOrigin.Current);//拡張フォーマットの読み込みはめんどくさいので読み飛ばす
                            }
                        }
                        else
                        {
                            // Skipping by the declared size, plus the pad byte of an odd-sized
                            // chunk, keeps the reader on the next chunk header.
                            BaseStream.Seek(u4chunksize + (u4chunksize & 1), SeekOrigin.Current);//fmt_ data以外のチャンクを読み飛ばす
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("wavファイル" + FFilePath + "が異常です");
                return false;
            }

            // Reached when the chunks run out before a data chunk is found.
            MessageBox.Show("wavファイル" + FFilePath + "が異常です");
            return false;
        }

        //情報の編集をしていいかの判定
        public Boolean Check(Int16 NofChannels, Int32 SamplingRate, Int16 BitsPerSample)
        {
            //PCM以外受け付けない
            if (FWFormatTag != 1)
            {
                // Check returns false with a specific message at the first mismatch against the
                // expected format; every field has a public setter, so the PCM tag and the
                // consistency rules are tested again here.
                MessageBox.Show(FFilePath + "はPCMオーディオではありません");
                return false;
            }

            //チャンネル数
            if (FNChannels != NofChannels)
            {
                MessageBox.Show(FFilePath + "のチャンネル数は" + Convert.ToString(NofChannels) + "ではありません。");
                return false;
            }

            //サンプリング周波数
            if (FNSamplesPerSec != SamplingRate)
            {
                MessageBox.Show(FFilePath + "のサンプリング周波数は" + Convert.ToString(SamplingRate) + "ではありません。");
                return false;
            }

            if (FNAveBytesPerSec != FNSamplesPerSec * FNBlockAlign)
            {
                MessageBox.Show(FFilePath + "のnAveBytesPerSecが不適正です。");
                return false;
            }


            if (FNBlockAlign != FNChannels * FWBitsPerSample / 8)
            {
                MessageBox.Show(FFilePath + "のnBlockAlignが不適正です。");
                return false;
            }

            //ビット深度
            if (FWBitsPerSample != BitsPerSample)
            {
                MessageBox.Show(FFilePath + "は" + Convert.ToString(BitsPerSample) + "オーディオではありません。");
                return false;
            }

            // 44 is the smallest possible data offset: 12 bytes for RIFF and WAVE, 8+16 for the
            // fmt chunk and 8 for the data chunk header.
            if (FHeaderSize < 44)
            {
                MessageBox.Show(FFilePath + "のヘッダーが不適正です。");
                return false;
            }

            // DataSize is unsigned, so only zero fails this test.
            if (FDataSize <= 0)
            {
                MessageBox.Show(FFilePath + "にはデータがありません。");
                return false;
            }
            // The declared RIFF size must cover the header plus the samples; a header of 44 with
            // 1000 data bytes needs FileSize of at least 1044.
            if (FFileSize < FHeaderSize + FDataSize)
            {
                MessageBox.Show(FFilePath + "のファイルサイズが異常です。");
                return false;
            }
            return true;
        }
    }

    //================================
    //wavファイル書き込みクラス
    //================================
    class WavFileWriter : BinaryWriter
    {

        private String FFilePath; //ファイルパス
        //wavFormatEx構造体
        private Int16 FWFormatTag;       // format type
        private Int16 FNChannels;        // number of channels (i.e. mono, stereo...)
        private Int32 FNSamplesPerSec;   // sample rate
        private Int32 FNAveBytesPerSec;  // for buffer estimation
        private Int16 FNBlockAlign;      // block size of data
        private Int16 FWBitsPerSample;   // number of bits per sample of mono data
        private Int16 FCbSize;           // the count in bytes of the size of extra information (after cbSize)

        /// <summary>
        /// WriteHeader uses this only to compute the RIFF size; it does not position the sample
        /// data.
        /// </summary>
        private UInt32 FHeaderSize;   //波形データ前までのヘッダーのサイズ
        private UInt32 FDataSize;     //波形データサイズ

        public WavFileWriter(Stream outputstream)
            : base(outputstream)
        {
            // cbSize is written into the fmt chunk, so it defaults to 0 extra bytes.
            FCbSize = 0;
        }

        //プロパティ
        public String FilePath
        {
            get { return FFilePath; }
            set { FFilePath = value; }
        }

        public Int16 WFormatTag
        {
            get { return FWFormatTag; }
            set { FWFormatTag = value; }
        }

        public Int16 NChannels
        {
            get { return FNChannels; }
            set { FNChannels = value; }
        }

        public Int32 NSamplesPerSec
        {
            get { return FNSamplesPerSec; }
            set { FNSamplesPerSec = value; }
        }

        public Int32 NAveBytesPerSec
        {
            get { return FNAveBytesPerSec; }
            set { FNAveBytesPerSec = value; }
        }

        public Int16 NBlockAlign
        {
            get { return FNBlockAlign; }
            set { FNBlockAlign = value; }
        }

        public Int16 WBitsPerSample
        {
            get { return FWBitsPerSample; }
            set { FWBitsPerSample = value; }
        }

        public Int16 CbSize
        {
            get { return FCbSize; }
            set { FCbSize = value; }
        }

        public uint HeaderSize
        {
            get { return FHeaderSize; }
            set { FHeaderSize = value; }
        }

        public uint DataSize
        {
            get { return FDataSize; }
            set { FDataSize = value; }
        }


        /// <summary>
        /// Each char is written as one byte; a string that is not four characters long is rejected
        /// before anything is written.
        /// </summary>
        private Boolean NameWrite(String s)
        {
            if (s.Length != 4) return false;
            try
            {
                for (int i = 0; i < 4; i++)
                {
                    Write((Byte)(s[i]));
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// BitConverter yields the int's four bytes in machine order; on a little-endian machine
        /// the low three come first, so 0x123456 writes 56 34 12 and drops the top byte.
        /// </summary>
        private Boolean WriteAs24bitData(int data)
        {
            try
            {
                Byte[] b = BitConverter.GetBytes(data);
                this.Write(b, 0, 3);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public Boolean Check(Int16 NofChannels, Int32 SamplingRate, Int16 BitsPerSample)
        {
            // Runs the same tests as the reader's Check except the file size test, and every
            // failure leads to one generic message.
            try
            {
                if (FWFormatTag != 1) { throw new Exception(); }
                if (FNChannels != NofChannels) { throw new Exception(); }
                if (FNSamplesPerSec != SamplingRate) { throw new Exception(); }
                if (FNAveBytesPerSec != FNSamplesPerSec * FNBlockAlign) { throw new Exception(); }
                if (FNBlockAlign != FNChannels * FWBitsPerSample / 8) { throw new Exception(); }
                if (FWBitsPerSample != BitsPerSample) { throw new Exception(); }
                // HeaderSize below 44 or a zero DataSize also fail, so both must be set before
                // calling Check.
                if (FHeaderSize < 44) { throw new Exception(); }
                if (FDataSize <= 0) { throw new Exception(); }
            }
            catch
            {
                MessageBox.Show(FFilePath + "のヘッダー異常です");
                return false;
            }
            return true;
        }

        public Boolean WriteHeader()
        {
            try
            {
                // The header always fills exactly 46 bytes from offset 0, so samples written from
                // offset 46 onward stay clear of it.
                BaseStream.Seek(0, SeekOrigin.Begin);
                //RIFF WAVE
                NameWrite("RIFF");
                // RIFF size is the whole file minus 8: HeaderSize 46 with DataSize 1000 gives
                // 1038.
                Write(FHeaderSize + FDataSize - 8);
                NameWrite("WAVE");

                NameWrite("fmt ");
                // The literal 18 is an int, so it goes out as the 4-byte chunk size; the fmt body
                // is 16 bytes of fields plus the 2-byte cbSize.
                this.Write(18);

                Write(FWFormatTag);
                Write(FNChannels);
                Write(FNSamplesPerSec);
                Write(FNAveBytesPerSec);
                Write(FNBlockAlign);
                Write(FWBitsPerSample);
                Write(FCbSize);


                NameWrite("data");
                // After this size field the position is 46, where the first sample byte belongs.
                Write(FDataSize);
            }
            catch
            {
                MessageBox.Show(FFilePath + "の書き込みに失敗しました");
                return false;
            }
            return true;
        }


    }
}
