/*
 * Tests the building blocks that jobs rest on without running a conversion: how level groups form
 * from the mode and the joined rows, how the filter loader and track check refuse bad input, how
 * an EQ band changes only the L to L transfer near its frequency, and how the main window refuses
 * options that are not numbers. Message boxes are answered through Helpers.Answer, and each
 * refusal must raise exactly one.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static BellaNex.Tests.Helpers;

namespace BellaNex.Tests
{
    /// <summary>
    /// The rules, branches and refusals that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void LevelGroupsFollowTheModeAndTheJoinedRows()
        {
            ListView list = new ListView();
            // Column 1 is the joint column; rows 0, 2 and 3 are marked Yes.
            foreach (string joint in new[] { "Yes", "-", "Yes", "Yes" })
            {
                list.Items.Add(new ListViewItem(new[] { "x", joint }));
            }
            // total makes one group of all rows; individual without jointFlag makes one per row;
            // with jointFlag a Yes row joins the next, so rows 0-1 and 2-3, and the Yes on the
            // last row has no row to join.
            Assert.Equal(new[] { "0-3" }, Groups(list, false, "total"));
            Assert.Equal(new[] { "0-0", "1-1", "2-2", "3-3" }, Groups(list, false, "individual"));
            Assert.Equal(new[] { "0-1", "2-3" }, Groups(list, true, "individual"));
            // MakeItems returns false for the mode spelled Total, here with jointFlag set.
            Assert.False(new TLevelGroup().MakeItems(list, true, "Total"));
        }

        static string[] Groups(ListView list, bool jointFlag, string mode)
        {
            TLevelGroup group = new TLevelGroup();
            Assert.True(group.MakeItems(list, jointFlag, mode));
            // Each group is written FirstIndex-LastIndex, e.g. 0-3 for one group over four rows.
            return group.Items.ConvertAll(g => g.FirstIndex + "-" + g.LastIndex).ToArray();
        }

        [Fact]
        public void FilterLoadRefusesMissingMalformedAndWrongSizedFiles()
        {
            string folder = NewFolder();
            string malformed = Path.Combine(folder, "bad.csv");
            // The index column jumps from 0 to 2.
            File.WriteAllLines(malformed, new[] { "0,1,0,0,1", "2,0,0,0,0" });
            foreach (string path in new[] { Path.Combine(folder, "none.csv"), malformed, WriteFilter(folder, 0, 1000) })
            {
                // A missing file, the malformed one and a 1000-row file each make Load return
                // false after one message box.
                Assert.Equal(1, Answer(DialogResult.OK, () => Assert.False(new Tfilter().Load(path))));
            }
        }

        [Fact]
        public void CompensationChangesOnlyTheBandedPathNearTheBand()
        {
            // LR is 0.5 at row 10, so the L to R path is not zero and must come through unchanged.
            string path = WriteFilter(NewFolder(), 0.5);
            Tfilter plain = new Tfilter(), comped = new Tfilter();
            Assert.True(plain.Load(path));
            // comped is loaded with loadToOrg before the compensation calls; plain, loaded with
            // Load, is the reference.
            Assert.True(comped.loadToOrg(path));
            T_PRdata[] l = { new T_PRdata { freq = 1000, gain = 6, Q = 1 } };
            T_PRdata[] r = { new T_PRdata { freq = 1000, gain = 0, Q = 1 } };
            foreach (string channel in new[] { "L", "R" })
            {
                // Each channel is compensated and then transformed, in that order.
                comped.compSBN(l, r, new T_PRdata[0], 1, 0, channel, 44100);
                comped.FFTcompedSBN(channel);
            }

            // Bins of the doubled transform that fall on the compensation's own bins, next to
            // 1000 Hz and far above it.
            int n = 2 * FilterRows;
            // 1000 * 16384 / 44100 is 371.5, rounded to 372 and doubled to 744 in the 32768-point
            // transform; far is 2 * 5461 = 10922, about 14.7 kHz.
            int bin = 2 * (int)Math.Round(1000.0 * FilterRows / 44100), far = 2 * (FilterRows / 3);
            // L to L rises 6 dB at the band and stays within 0.05 dB far from it.
            Assert.InRange(Gain(comped, plain, bin), 5.95, 6.05);
            Assert.InRange(Gain(comped, plain, far), -0.05, 0.05);
            // With an R gain of 0, the LR and RR paths must match plain to 1e-9 at every bin.
            for (int k = 0; k < n; k++)
            {
                Assert.InRange(comped.FLRre[k] - plain.FLRre[k], -1e-9, 1e-9);
                Assert.InRange(comped.FLRim[k] - plain.FLRim[k], -1e-9, 1e-9);
                Assert.InRange(comped.FRRre[k] - plain.FRRre[k], -1e-9, 1e-9);
                Assert.InRange(comped.FRRim[k] - plain.FRRim[k], -1e-9, 1e-9);
            }
        }

        /// <summary>
        /// How much stronger, in dB, the L to L path of a is than that of b at bin k.
        /// </summary>
        static double Gain(Tfilter a, Tfilter b, int k)
        {
            // Ratio of squared magnitudes, so a magnitude ratio of 2 gives about 6.02 dB.
            return 10 * Math.Log10((a.FLLre[k] * a.FLLre[k] + a.FLLim[k] * a.FLLim[k]) / (b.FLLre[k] * b.FLLre[k] + b.FLLim[k] * b.FLLim[k]));
        }

        [Fact]
        public void CheckMusicDataRefusesWhatCannotBeConverted()
        {
            string folder = NewFolder(), output = NewFolder();
            short[] x = Noise(9, 100, 1000);
            ListView list = new ListView();
            TextBox box = new TextBox();
            // TMusicData works on a bare ListView and TextBox; box holds the output folder.
            TMusicData music = new TMusicData(list, box);
            Func<DialogResult, bool> check = answer =>
            {
                bool result = true;
                Assert.Equal(1, Answer(answer, () => result = music.CheckMusicData()));
                return result;
            };

            // A folder that does not exist is refused, then an existing one with no tracks listed.
            box.Text = Path.Combine(output, "none");
            Assert.False(check(DialogResult.OK));
            box.Text = output;
            Assert.False(check(DialogResult.OK));

            // A listed file deleted from disk is refused.
            music.Add(WriteWav(Path.Combine(folder, "gone.wav"), x, x));
            File.Delete(Path.Combine(folder, "gone.wav"));
            Assert.False(check(DialogResult.OK));
            list.Items.Clear();

            music.Add(WriteWav(Path.Combine(folder, "a.wav"), x, x));
            // An a_BN.wav already in the output folder is refused, even an empty one.
            File.WriteAllText(Path.Combine(output, "a_BN.wav"), "");
            Assert.False(check(DialogResult.OK));
            File.Delete(Path.Combine(output, "a_BN.wav"));

            // A 22050 Hz track is refused; RemoveAt(1) then drops it, leaving a.wav.
            music.Add(WriteWav(Path.Combine(folder, "slow.wav"), x, x, 22050));
            Assert.False(check(DialogResult.OK));
            list.Items.RemoveAt(1);

            // A converted row stops the check unless the user lets it go from the list.
            list.Items[0].SubItems[3].Text = "変換済";
            Assert.False(check(DialogResult.No));
            // With No the converted a.wav stays and the check fails; with Yes it leaves the list
            // and b.wav alone passes.
            Assert.Single(list.Items);
            music.Add(WriteWav(Path.Combine(folder, "b.wav"), x, x));
            Assert.True(check(DialogResult.Yes));
            Assert.Equal("b.wav", list.Items[0].Text);
        }

        [Fact]
        public void ConversionRefusesOptionsThatAreNotNumbers()
        {
            string folder = NewFolder();
            using (Form1 form = NewForm(folder, WriteFilter(folder, 0)))
            {
                short[] x = Noise(10, 100, 1000);
                form.musicData.Add(WriteWav(Path.Combine(folder, "a.wav"), x, x));
                form.textBoxCuttingPoint.Text = "4943";
                // A leveling factor that is not a number is refused with one message box.
                form.textBoxLevelingFactor.Text = "x";
                Assert.Equal(1, Answer(DialogResult.OK, () => form.buttonConvert.PerformClick()));
                form.textBoxLevelingFactor.Text = "1.0";
                // A Q that is not a number in the EQ grid is refused too, and the track keeps its
                // unconverted status.
                form.dataGridViewLR.Rows.Add("1000", "Q", "3", "0");
                Assert.Equal(1, Answer(DialogResult.OK, () => form.buttonConvert.PerformClick()));
                Assert.Equal("未変換", form.musicListView.Items[0].SubItems[3].Text);
            }
        }
    }
}
