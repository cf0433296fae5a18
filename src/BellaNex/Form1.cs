/*
 * Converts a list of wav tracks from one window. Options are kept in Settings.Default: they are
 * restored on Load and saved when the form closes. A conversion reads the numeric options and the
 * EQ band tables, then loads the SBN filter, which is corrected per channel when any band exists.
 * It then checks the list, builds level groups, convolves every row, joins the rows marked Yes if
 * joining is on, and finally rescales and requantizes each group. Any step that returns false ends
 * the run, and failures from convolution onward clean up work files through RemoveWorkFiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BellaNex.Properties;

namespace BellaNex
{
    /// <summary>
    /// The main window: the track list, the options and the conversion, which runs on the UI
    /// thread and is stopped by 中止 through CancelFlag.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// 中止ボタンで立ち、変換中の各処理がApplication.DoEventsの後に見る。
        /// </summary>
        public static bool CancelFlag = false;

        internal TMusicData musicData;

        public Form1()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because the list view and folder box passed in
            // are still null before it runs.
            musicData = new TMusicData(musicListView, textBoxFolder);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            textBoxFilter.Text = Settings.Default.SBNfilterPath;
            textBoxCuttingPoint.Text = Settings.Default.cuttingPoint;
            textBoxLevelingFactor.Text = Settings.Default.levelingFactor;
            comboBoxReQuantizationMode.SelectedItem = Settings.Default.reQuantizationMode;
            comboBoxResolution.SelectedItem = Settings.Default.resolution;
            // The level mode is not saved on closing, so every start selects the first item,
            // total.
            comboBoxLevelMode.SelectedIndex = 0;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            Settings.Default.SBNfilterPath = textBoxFilter.Text;
            Settings.Default.cuttingPoint = textBoxCuttingPoint.Text;
            Settings.Default.levelingFactor = textBoxLevelingFactor.Text;
            Settings.Default.reQuantizationMode = comboBoxReQuantizationMode.Text;
            Settings.Default.resolution = comboBoxResolution.Text;
            Settings.Default.Save();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (openFileDialogWav.ShowDialog() == DialogResult.OK)
            {
                foreach (string s in openFileDialogWav.FileNames)
                {
                    musicData.Add(s);
                }
            }
        }

        private void buttonInsert_Click(object sender, EventArgs e)
        {
            if (openFileDialogWav.ShowDialog() == DialogResult.OK)
            {
                // 選択行の前に、選んだ順で挿入する。選択がなければ末尾に。
                int index = musicListView.Items.Count;
                if (musicListView.SelectedIndices.Count > 0)
                {
                    index = musicListView.SelectedIndices[0];
                }
                foreach (string s in openFileDialogWav.FileNames)
                {
                    // The index only moves on when Insert accepts the file, so a rejected file
                    // leaves no gap. For example, with row 2 selected, picking a and b puts a at 2
                    // and b at 3.
                    if (musicData.Insert(index, s))
                    {
                        index++;
                    }
                }
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Items are removed one at a time because SelectedItems shrinks with each removal; a
            // foreach over it would change the collection while enumerating it.
            while (musicListView.SelectedItems.Count > 0)
            {
                musicListView.Items.Remove(musicListView.SelectedItems[0]);
            }
        }

        private void buttonJoint_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in musicListView.SelectedItems)
            {
                // Any text other than Yes becomes Yes, so a row's first toggle always marks it;
                // only rows reading Yes are joined later.
                item.SubItems[1].Text = (item.SubItems[1].Text == "Yes") ? "-" : "Yes";
            }
        }

        private void buttonFolder_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.SelectedPath = textBoxFolder.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                textBoxFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void buttonFilter_Click(object sender, EventArgs e)
        {
            if (openFileDialogFilter.ShowDialog() == DialogResult.OK)
            {
                textBoxFilter.Text = openFileDialogFilter.FileName;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            CancelFlag = true;
        }

        private void buttonConvert_Click(object sender, EventArgs e)
        {
            // A cancel pressed during an earlier run would otherwise stop this one at its first
            // check.
            CancelFlag = false;
            SetButtons(false);
            ConvertList();
            // Runs whenever ConvertList returns, whether the list finished or a step stopped it
            // early.
            SetButtons(true);
        }

        /// <summary>
        /// 変換中は中止以外のボタンを使えなくする。
        /// </summary>
        private void SetButtons(bool enabled)
        {
            // Only the form's direct children are visited, which covers every button here.
            foreach (Control c in Controls)
            {
                if (c is Button && c != buttonCancel)
                {
                    c.Enabled = enabled;
                }
            }
        }

        private void ConvertList()
        {
            int cuttingPoint, i;
            double levelingFactor;

            // Both numbers are parsed before any file is touched, so bad text stops the run
            // without side effects.
            if (!int.TryParse(textBoxCuttingPoint.Text, out cuttingPoint))
            {
                MessageBox.Show("連続化切断位置が数値ではありません。");
                return;
            }
            if (!double.TryParse(textBoxLevelingFactor.Text, out levelingFactor))
            {
                MessageBox.Show("レベリング係数が数値ではありません。");
                return;
            }

            /* EQバンドの取得 (L/R表の行kがPRdataL[k]とPRdataR[k]になる) */
            T_PRdata[] PRdataL = ReadBands(dataGridViewLR, 2);
            // The reads are chained so the first bad table stops the rest and only one message is
            // shown. L and R come from the same grid, so PRdataL.Length also counts PRdataR.
            T_PRdata[] PRdataR = (PRdataL == null) ? null : ReadBands(dataGridViewLR, 3);
            T_PRdata[] PRdataGEQ = (PRdataR == null) ? null : ReadBands(dataGridViewGEQ, 2);
            if (PRdataGEQ == null)
            {
                return;
            }

            /* SBNフィルタの読み込み。EQバンドがあれば補正して作る */
            Tfilter sbnFilter = new Tfilter();
            // With no bands in either table the filter file is loaded as is; otherwise each
            // channel gets compSBN and then FFTcompedSBN, L before R.
            if (PRdataL.Length == 0 && PRdataGEQ.Length == 0)
            {
                if (!sbnFilter.Load(textBoxFilter.Text))
                {
                    return;
                }
            }
            else
            {
                if (!sbnFilter.loadToOrg(textBoxFilter.Text))
                {
                    return;
                }
                sbnFilter.compSBN(PRdataL, PRdataR, PRdataGEQ, PRdataL.Length, PRdataGEQ.Length, "L", 44100);
                sbnFilter.FFTcompedSBN("L");
                sbnFilter.compSBN(PRdataL, PRdataR, PRdataGEQ, PRdataL.Length, PRdataGEQ.Length, "R", 44100);
                sbnFilter.FFTcompedSBN("R");
            }

            if (!musicData.CheckMusicData())
            {
                return;
            }
            TLevelGroup levelGroup = new TLevelGroup();
            // Groups are built before any convolution, from the joint checkbox and the level mode
            // text.
            if (!levelGroup.MakeItems(musicListView, checkBoxJoint.Checked, comboBoxLevelMode.Text))
            {
                return;
            }

            for (i = 0; i < musicListView.Items.Count; i++)
            {
                if (!musicData.Convolution(i, sbnFilter))
                {
                    // -1 matches no row, so only the _BN.tmp files are deleted.
                    RemoveWorkFiles(-1);
                    return;
                }
            }

            if (checkBoxJoint.Checked)
            {
                for (i = 0; i < musicListView.Items.Count; i++)
                {
                    // The && short-circuit means Joint is only called for rows marked Yes.
                    if (musicListView.Items[i].SubItems[1].Text == "Yes" && !musicData.Joint(i, cuttingPoint, sbnFilter))
                    {
                        RemoveWorkFiles(-1);
                        return;
                    }
                }
            }

            /* レベリングと再量子化。1段の余裕はディザのためで、ピークが折り返さないようにする */
            int resolution = (comboBoxResolution.Text == "24bit") ? 24 : 16;
            double fullScale = (resolution == 24) ? 8388607 : 32767;
            foreach (TLevelGroup.ListItem group in levelGroup.Items)
            {
                for (i = group.FirstIndex; i <= group.LastIndex; i++)
                {
                    // The group peak is the largest value in column 6 (ピーク) across its rows.
                    group.MaxValue = Math.Max(group.MaxValue, Convert.ToDouble(musicListView.Items[i].SubItems[6].Text));
                }
                // Example: 16 bit, leveling factor 1, group peak 16383 gives 32766 / 16383 = 2, so
                // the peak lands at 32766, one step below full scale.
                double factor = levelingFactor * (fullScale - 1) / group.MaxValue;
                for (i = group.FirstIndex; i <= group.LastIndex; i++)
                {
                    if (!musicData.ReQuantization(i, factor, comboBoxReQuantizationMode.Text, resolution))
                    {
                        // Besides every _BN.tmp, only the failing row's _BN.wav is deleted;
                        // earlier rows keep their finished output.
                        RemoveWorkFiles(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 表の各行から周波数、Q、gainColumn列のゲインを読む。数値でないセルがあればnull。
        /// </summary>
        private T_PRdata[] ReadBands(DataGridView grid, int gainColumn)
        {
            List<T_PRdata> bands = new List<T_PRdata>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                T_PRdata band;
                // Skips the blank row the grid shows for adding entries.
                if (row.IsNewRow)
                {
                    continue;
                }
                // A blank cell converts to an empty string, which fails TryParse, so it counts as
                // non-numeric. The first bad cell stops the read.
                if (!double.TryParse(Convert.ToString(row.Cells[0].Value), out band.freq) ||
                    !double.TryParse(Convert.ToString(row.Cells[1].Value), out band.Q) ||
                    !double.TryParse(Convert.ToString(row.Cells[gainColumn].Value), out band.gain))
                {
                    MessageBox.Show("EQバンドの設定が数値ではありません。");
                    return null;
                }
                bands.Add(band);
            }
            return bands.ToArray();
        }

        /// <summary>
        /// 中断した変換の作業ファイル(_BN.tmp)と、書きかけの行unfinishedの_BN.wavを消し、
        /// リストを再び変換できるようにする。
        /// </summary>
        private void RemoveWorkFiles(int unfinished)
        {
            for (int i = 0; i < musicListView.Items.Count; i++)
            {
                // Work files sit in the output folder and are named after column 7 (パス) without
                // its extension; for example out and song.wav give out\song_BN.tmp. File.Delete
                // does nothing when the file does not exist.
                string path = textBoxFolder.Text + "\\" + Path.GetFileNameWithoutExtension(musicListView.Items[i].SubItems[7].Text);
                File.Delete(path + "_BN.tmp");
                if (i == unfinished)
                {
                    File.Delete(path + "_BN.wav");
                }
            }
        }
    }
}
