/*
 * Runs complete jobs through a shown Form1 the way a user would: options are typed into its
 * controls, buttons are pressed with PerformClick, and message boxes are answered through Answer
 * with their count asserted. Each test builds its inputs in a fresh folder, so filter, tracks and
 * outputs sit side by side, and reads outputs back through the program's own wav reader. Expected
 * samples are computed independently in double precision from the convolution with the synthetic
 * filter and the leveling scale, and must match within two steps.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BellaNex.Properties;
using Xunit;
using static BellaNex.Tests.Helpers;

namespace BellaNex.Tests
{
    /// <summary>
    /// One test a job, through the main window as the program joins it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartFillsTheOptionsFromSettingsAndClosingSavesThem()
        {
            // The stored values are kept and written back at the end, because this test changes
            // the persisted cuttingPoint and resolution.
            string cuttingPoint = Settings.Default.cuttingPoint, resolution = Settings.Default.resolution;
            Settings.Default.cuttingPoint = "1234";
            Form1 form = new Form1();
            form.Show();
            // Showing the form fills the text box from settings.
            Assert.Equal("1234", form.textBoxCuttingPoint.Text);
            form.comboBoxResolution.SelectedItem = "24bit";
            form.Close();

            // Closing the form is what stores the chosen resolution; Reload reads the saved values
            // rather than the in-memory ones.
            Settings.Default.Reload();
            Assert.Equal("1234", Settings.Default.cuttingPoint);
            Assert.Equal("24bit", Settings.Default.resolution);
            Settings.Default.cuttingPoint = cuttingPoint;
            Settings.Default.resolution = resolution;
            Settings.Default.Save();
        }

        [Fact]
        public void TrackListAddsInsertsRefusesListedNamesAndDeletes()
        {
            // A second folder gives the later a.wav a different full path with the same name, so
            // the refusal is by listed name.
            string folder = NewFolder(), other = NewFolder();
            short[] x = Noise(1, 100, 1000);
            using (Form1 form = NewForm(folder, ""))
            {
                Assert.True(form.musicData.Add(WriteWav(Path.Combine(folder, "a.wav"), x, x)));
                Assert.True(form.musicData.Insert(0, WriteWav(Path.Combine(folder, "b.wav"), x, x)));
                string again = WriteWav(Path.Combine(other, "a.wav"), x, x);
                // Adding or inserting a name already listed is refused, each with one message box
                // answered OK.
                Assert.Equal(2, Answer(DialogResult.OK, () =>
                {
                    Assert.False(form.musicData.Add(again));
                    Assert.False(form.musicData.Insert(0, again));
                }));
                // b.wav was inserted at index 0 ahead of a.wav, and neither refusal changed the
                // list.
                Assert.Equal(new[] { "b.wav", "a.wav" }, Names(form));

                // Deleting the selected row leaves only a.wav.
                form.musicListView.Items[0].Selected = true;
                form.buttonDelete.PerformClick();
                Assert.Equal(new[] { "a.wav" }, Names(form));
            }
        }

        static string[] Names(Form1 form)
        {
            string[] names = new string[form.musicListView.Items.Count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = form.musicListView.Items[i].Text;
            }
            return names;
        }

        [Fact]
        public void ConversionAppliesTheFourPathFilterAndLevelsTheTrack()
        {
            string folder = NewFolder();
            // Different seeds for L and R keep the channels apart, so any L leaking into R is
            // visible.
            short[] l = Noise(2, 20000, 12000), r = Noise(3, 20000, 12000);
            using (Form1 form = NewForm(folder, WriteFilter(folder, 0.5)))
            {
                // The name has two dots; only the last extension is replaced, giving
                // 01.intro_BN.wav.
                form.musicData.Add(WriteWav(Path.Combine(folder, "01.intro.wav"), l, r));
                form.comboBoxReQuantizationMode.SelectedItem = "Dither";
                form.comboBoxResolution.SelectedItem = "16bit";
                form.textBoxLevelingFactor.Text = "1.0";
                // The test reads results right after this call, so the whole conversion runs
                // before PerformClick returns.
                form.buttonConvert.PerformClick();

                ListViewItem row = form.musicListView.Items[0];
                // Column 3 holds the status and column 4 the output name; no *_BN.tmp work file
                // may remain.
                Assert.Equal("変換済", row.SubItems[3].Text);
                Assert.Equal("01.intro_BN.wav", row.SubItems[4].Text);
                Assert.Empty(Directory.GetFiles(folder, "*_BN.tmp"));

                // L passes unchanged; R gets half of L ten frames later. The output is the full
                // convolution, leveled so that its peak is full scale less one step.
                int n = l.Length + FilterRows - 1;
                // With 20000 frames, n = 20000 + 16384 - 1 = 36383.
                double[] el = new double[n], er = new double[n];
                double peak = 0;
                for (int i = 0; i < n; i++)
                {
                    el[i] = (i < l.Length) ? l[i] : 0;
                    // Expected R is r[i] plus 0.5 * l[i - 10], each term zero outside its track.
                    er[i] = ((i < r.Length) ? r[i] : 0) + ((i >= 10 && i - 10 < l.Length) ? 0.5 * l[i - 10] : 0);
                    peak = Math.Max(peak, Math.Max(Math.Abs(el[i]), Math.Abs(er[i])));
                }
                int[][] output = ReadWav(Path.Combine(folder, "01.intro_BN.wav"), 16);
                Assert.Equal(n, output[0].Length);
                for (int i = 0; i < n; i++)
                {
                    // Each sample is scaled so the expected peak maps to 32766, with two steps of
                    // room for rounding and dither.
                    Assert.InRange(output[0][i] - el[i] * 32766 / peak, -2, 2);
                    Assert.InRange(output[1][i] - er[i] * 32766 / peak, -2, 2);
                }
                // Column 5 is the output size: the 46-byte header plus 4 bytes a frame, 46 + 36383
                // * 4 = 145578.
                Assert.Equal(Convert.ToString(46 + n * 4), row.SubItems[5].Text);
                // The RIFF size field counts the file less its first 8 bytes.
                Assert.Equal(46 + n * 4 - 8, BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(folder, "01.intro_BN.wav")), 4));
            }
        }

        [Fact]
        public void JoinedTracksShareOneFactorAndTheirLengthsAddUp()
        {
            string folder = NewFolder();
            // Peaks of 20000 and 5000 make a shared factor testable: leveled apart, b would be
            // scaled to its own peak.
            short[] a = Noise(4, 20000, 20000), b = Noise(5, 15000, 5000);
            using (Form1 form = NewForm(folder, WriteFilter(folder, 0)))
            {
                form.musicData.Add(WriteWav(Path.Combine(folder, "a.wav"), a, a));
                form.musicData.Add(WriteWav(Path.Combine(folder, "b.wav"), b, b));
                // Selecting row 0 and pressing the join button marks column 1 Yes, joining it to
                // the next row.
                form.musicListView.Items[0].Selected = true;
                form.buttonJoint.PerformClick();
                Assert.Equal("Yes", form.musicListView.Items[0].SubItems[1].Text);
                // With the joint box checked, level groups follow the joined rows, so a and b form
                // one group even in individual mode.
                form.checkBoxJoint.Checked = true;
                form.comboBoxLevelMode.SelectedItem = "individual";
                form.comboBoxReQuantizationMode.SelectedItem = "Rounding";
                form.comboBoxResolution.SelectedItem = "24bit";
                form.textBoxLevelingFactor.Text = "1.0";

                // The summed tail is Count-1 frames long, so a cutting point of Count is refused.
                form.textBoxCuttingPoint.Text = FilterRows.ToString();
                Assert.Equal(1, Answer(DialogResult.OK, () => form.buttonConvert.PerformClick()));
                // The refusal comes before any output is written.
                Assert.False(File.Exists(Path.Combine(folder, "a_BN.wav")));

                form.textBoxCuttingPoint.Text = "4943";
                form.buttonConvert.PerformClick();

                // Joined, the two files are one convolution of the tracks played in a row, cut
                // at the cutting point past the first track's end.
                int[][] first = ReadWav(Path.Combine(folder, "a_BN.wav"), 24);
                int[][] second = ReadWav(Path.Combine(folder, "b_BN.wav"), 24);
                // The first file ends 4943 frames after a's last frame; together the two files
                // hold 20000 + 15000 frames plus the 16383-frame tail.
                Assert.Equal(a.Length + 4943, first[0].Length);
                Assert.Equal(a.Length + b.Length + FilterRows - 1, first[0].Length + second[0].Length);
                // k maps the shared peak, a's forced 20000, to 8388606, full 24-bit scale less one
                // step; b gets the same k.
                double k = 8388606.0 / 20000;
                for (int i = 0; i < first[0].Length + second[0].Length; i++)
                {
                    // R is read across both files as one stream; with LR at 0 and the same track
                    // on both channels it equals the input scaled by k.
                    int got = (i < first[0].Length) ? first[1][i] : second[1][i - first[0].Length];
                    double x = (i < a.Length) ? a[i] : (i < a.Length + b.Length) ? b[i - a.Length] : 0;
                    Assert.InRange(got - x * k, -2, 2);
                }
            }
        }

        [Fact]
        public void CancelStopsTheRunAndLeavesNoWorkFiles()
        {
            string folder = NewFolder();
            short[] x = Noise(6, 20000, 10000);
            using (Form1 form = NewForm(folder, WriteFilter(folder, 0)))
            {
                form.musicData.Add(WriteWav(Path.Combine(folder, "a.wav"), x, x));
                form.musicData.Add(WriteWav(Path.Combine(folder, "b.wav"), x, x));
                string[] inputs = Directory.GetFiles(folder);
                Array.Sort(inputs);

                // 中止 once the first output file is being written.
                Timer timer = new Timer();
                // The tick can fire only while the conversion processes messages, which this test
                // needs; it clicks cancel once a_BN.wav appears.
                timer.Interval = 1;
                timer.Tick += (s, e) =>
                {
                    if (File.Exists(Path.Combine(folder, "a_BN.wav")))
                    {
                        form.buttonCancel.PerformClick();
                    }
                };
                timer.Start();
                form.buttonConvert.PerformClick();
                timer.Dispose();

                // CancelFlag is static and stays set after the run returns.
                Assert.True(Form1.CancelFlag);
                string[] left = Directory.GetFiles(folder);
                Array.Sort(left);
                // The folder holds just the filter and the two inputs again: the partial output
                // and any work files were removed.
                Assert.Equal(inputs, left);
                Assert.NotEqual("変換済", form.musicListView.Items[0].SubItems[3].Text);

                // A second run after the cancel goes through and converts b.wav in row 1.
                form.buttonConvert.PerformClick();
                Assert.Equal("変換済", form.musicListView.Items[1].SubItems[3].Text);
                Assert.True(File.Exists(Path.Combine(folder, "b_BN.wav")));
            }
        }

        [Fact]
        public void EqBandsReshapeTheFilter()
        {
            string folder = NewFolder();
            // A 1000 Hz tone through the identity filter, so only the EQ band changes the output.
            short[] tone = Tone(20000, 1000, 10000);
            using (Form1 form = NewForm(folder, WriteFilter(folder, 0)))
            {
                form.musicData.Add(WriteWav(Path.Combine(folder, "a.wav"), tone, tone));
                // The row is read as 1000 Hz with Q 1, +6 dB on L and 0 dB on R; +6 dB is about
                // 1.995 in amplitude, so the L to R peak ratio should be near 2.
                form.dataGridViewLR.Rows.Add("1000", "1", "6", "0");
                form.comboBoxReQuantizationMode.SelectedItem = "Rounding";
                form.comboBoxResolution.SelectedItem = "16bit";
                form.buttonConvert.PerformClick();

                int[][] output = ReadWav(Path.Combine(folder, "a_BN.wav"), 16);
                double peakL = 0, peakR = 0;
                for (int i = 0; i < output[0].Length; i++)
                {
                    peakL = Math.Max(peakL, Math.Abs(output[0][i]));
                    peakR = Math.Max(peakR, Math.Abs(output[1][i]));
                }
                Assert.InRange(peakL / peakR, 1.95, 2.05);
            }
        }

        [Fact]
        public void TestSourceLoadsAFileAndTheEmbeddedTone()
        {
            string folder = NewFolder();
            // 65536 * 5 / 2 = 163840 frames a channel.
            short[] x = Noise(7, 65536 * 5 / 2, 30000), y = Noise(8, 65536 * 5 / 2, 30000);
            testSource source = new testSource();
            Assert.True(source.loadData(WriteWav(Path.Combine(folder, "t.wav"), x, y)));
            Assert.Equal(2, source.count);
            // The 163840-frame file loads as count 2, and data[1, 200] and data[1, 201] are L and
            // R of frame 65636, so row 1 holds interleaved samples starting 65536 frames in.
            Assert.Equal(x[65536 + 100], source.data[1, 200]);
            Assert.Equal(y[65536 + 100], source.data[1, 201]);

            // The embedded resource loads as a single row of 131072 samples, matched against the
            // last 262144 bytes of the wav in the source tree.
            Assert.True(source.loadDataFromAssembly("BellaNex.testSource.wav"));
            Assert.Equal(1, source.count);
            // Five levels up from the test output folder reach the folder that holds src.
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/BellaNex/testSource.wav");
            byte[] bytes = File.ReadAllBytes(shipped);
            for (int j = 0; j < 131072; j++)
            {
                Assert.Equal(BitConverter.ToInt16(bytes, bytes.Length - 262144 + 2 * j), source.data[0, j]);
            }
        }
    }
}
