/*
 * Loads 16-bit WAV samples into a fixed buffer of up to 30 rows of 128K samples each, from either
 * a file path or an embedded assembly resource. Both loaders read the header first, set count to
 * the number of whole rows, then fill rows in order, so callers should use only the first count
 * rows.
 */
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using WavFileStream;

namespace BellaNex
{
    class testSource
    {
        /// <summary>
        /// Row i holds the samples from i*size to i*size+size-1 of the data; rows past count keep
        /// whatever an earlier load left.
        /// </summary>
        public short[,] data;
        public int count;
        public int size;
        public testSource()
        {
            data = new short[30,128*1024];
            size = 128 * 1024;
        }

        public bool loadData(string path)
        {
            FileStream fs;
            try
            {
                // FileMode.Open throws if the file is missing, and the catch then returns false
                // before count or data change.
                fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
            }
            catch
            {
                MessageBox.Show("testSourceを開けません。");
                return false;
            }
            WavFileReader wave_reader = new WavFileReader(fs);
            wave_reader.LoadHeader();
            // DataSize is in bytes. Dividing by 2 gives 16-bit samples, and dividing by size
            // gives whole blocks. A partial last block is dropped. For example, 1,000,000 bytes is
            // 500,000 samples, which makes 3 blocks.
            count = (int)wave_reader.DataSize / size / 2;
            int i, j;
            try
            {
                for (i = 0; i < count; i++)
                {
                    for (j = 0; j < size; j++)
                    {
                        data[i, j] = wave_reader.ReadInt16();
                    }
                }
            }
            catch 
            {
                wave_reader.Close();
                MessageBox.Show("testSourceの読み込みに失敗しました。");
                return false;
            }
            wave_reader.Close();
            return true;
        }

        /// <summary>
        /// Unlike loadData, this has no exception handling, so any failure propagates, and a normal
        /// return is always true.
        /// </summary>
        public bool loadDataFromAssembly(string name)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // 指定したリソースのStreamを取得
            Stream strm = assembly.GetManifestResourceStream(name);
            WavFileReader wav = new WavFileReader(strm);
            wav.LoadHeader();
            count = (int)wav.DataSize / size / 2;
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    data[i, j] = wav.ReadInt16();
                }
            }
            wav.Close();
            return true;
        }
    }
}
