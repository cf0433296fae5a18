/*
 * Builds the fixtures the UI tests share: a fresh temp folder per test, a synthetic four-path
 * filter CSV, 16-bit stereo wav inputs from seeded noise or a sine, and a reader that decodes
 * output wavs through the program's own WavFileReader. Answer runs a UI action while a forms timer
 * closes each modal dialog it opens with a chosen result and counts them, so tests can drive and
 * assert message boxes without a user. NewForm shows Form1 first and then writes the folder and
 * filter paths into its text boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WavFileStream;
using Xunit;

// The forms, Form1.CancelFlag and the settings are shared: run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BellaNex.Tests
{
    static class Helpers
    {
        /// <summary>
        /// Row count of a filter CSV that loads; output lengths in the tests are input frames plus
        /// FilterRows minus one.
        /// </summary>
        public const int FilterRows = 16384;

        public static string NewFolder()
        {
            // The GUID in N format is 32 hex digits, so calls do not collide and each test starts
            // with an empty folder.
            string path = Path.Combine(Path.GetTempPath(), "bellanex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A filter CSV whose LL and RR are 1 at row 0, with LR = lr at row 10; all else 0.
        /// </summary>
        public static string WriteFilter(string folder, double lr, int rows = FilterRows)
        {
            string path = Path.Combine(folder, "filter.csv");
            using (StreamWriter w = new StreamWriter(path))
            {
                for (int i = 0; i < rows; i++)
                {
                    // Columns are index, LL, LR, a column left at 0, then RR; {1} is written twice
                    // so LL and RR match. Row 10 with lr 0.5 writes "10,0,0.5,0,0".
                    w.WriteLine("{0},{1},{2},0,{1}", i, i == 0 ? 1 : 0, i == 10 ? lr : 0);
                }
            }
            return path;
        }

        /// <summary>
        /// Interleaves l[i] and r[i] per frame; the frame count comes from l, so r must be at least
        /// as long.
        /// </summary>
        public static string WriteWav(string path, short[] l, short[] r, int rate = 44100)
        {
            using (WavFileWriter w = new WavFileWriter(File.Create(path)))
            {
                // Format tag 1 is PCM; two 16-bit channels make 4 bytes per frame, giving block
                // align 4 and rate * 4 bytes per second, e.g. 176400 at 44100 Hz.
                w.WFormatTag = 1;
                w.NChannels = 2;
                w.NSamplesPerSec = rate;
                w.NAveBytesPerSec = rate * 4;
                w.NBlockAlign = 4;
                w.WBitsPerSample = 16;
                w.HeaderSize = 46;
                // Frames times 4, e.g. 100 frames give 400 bytes.
                w.DataSize = (uint)(l.Length * 4);
                w.WriteHeader();
                for (int i = 0; i < l.Length; i++)
                {
                    w.Write(l[i]);
                    w.Write(r[i]);
                }
            }
            return path;
        }

        public static short[] Noise(int seed, int frames, int amplitude)
        {
            // The same seed gives the same samples on every run, so expected values are
            // reproducible.
            Random rand = new Random(seed);
            short[] x = new short[frames];
            for (int i = 0; i < frames; i++)
            {
                // Next excludes its upper bound, hence amplitude + 1 to include +amplitude.
                x[i] = (short)rand.Next(-amplitude, amplitude + 1);
            }
            // Forcing the middle frame to +amplitude makes the track's peak known exactly, which
            // the leveling checks rely on.
            x[frames / 2] = (short)amplitude;
            return x;
        }

        public static short[] Tone(int frames, double freq, int amplitude)
        {
            short[] x = new short[frames];
            for (int i = 0; i < frames; i++)
            {
                // The sample rate is fixed at 44100 here; 1000 Hz gives about 44.1 samples per
                // period.
                x[i] = (short)Math.Round(amplitude * Math.Sin(2 * Math.PI * freq * i / 44100));
            }
            return x;
        }

        /// <summary>
        /// Reads an output wav through the program's own reader: [0] is L, [1] is R.
        /// </summary>
        public static int[][] ReadWav(string path, int bits)
        {
            using (WavFileReader r = new WavFileReader(File.OpenRead(path)))
            {
                // The header must load and pass Check for 2 channels, 44100 and the expected bit
                // depth.
                Assert.True(r.LoadHeader());
                Assert.True(r.Check(2, 44100, (short)bits));
                // bits / 4 is the bytes per stereo frame: 4 at 16 bits, 6 at 24 bits; a 6000-byte
                // data chunk at 24 bits is 1000 frames.
                int frames = (int)r.DataSize / (bits / 4);
                int[][] data = { new int[frames], new int[frames] };
                for (int i = 0; i < frames; i++)
                {
                    for (int c = 0; c < 2; c++)
                    {
                        // A 24-bit sample is its low 16 bits read unsigned OR the signed high byte
                        // shifted up 16, which sign-extends: bytes FE FF FF give 0xFFFE | (-1 <<
                        // 16) = -2.
                        data[c][i] = (bits == 16) ? r.ReadInt16() : (r.ReadUInt16() | (r.ReadSByte() << 16));
                    }
                }
                return data;
            }
        }

        /// <summary>
        /// Runs action while a timer answers every message box it opens with result; returns how
        /// many were answered.
        /// </summary>
        public static int Answer(DialogResult result, Action action)
        {
            int answered = 0;
            // A forms timer ticks on the UI thread, so it fires only while action is pumping
            // messages, as inside a modal message box loop.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                // The open forms are copied first because setting DialogResult closes a modal form
                // and changes the collection.
                foreach (Form f in new List<Form>(Application.OpenForms.Cast<Form>()))
                {
                    // Only modal forms are answered, so the shown main window is left open.
                    if (f.Modal)
                    {
                        f.DialogResult = result;
                        answered++;
                    }
                }
            };
            timer.Start();
            action();
            // Dialogs opened after action returns are no longer answered.
            timer.Dispose();
            return answered;
        }

        /// <summary>
        /// The main window, shown, with its output folder and filter set.
        /// </summary>
        public static Form1 NewForm(string folder, string filter)
        {
            Form1 form = new Form1();
            form.Show();
            form.textBoxFolder.Text = folder;
            form.textBoxFilter.Text = filter;
            return form;
        }
    }
}
