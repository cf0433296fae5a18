namespace BellaNex
{
    partial class Form1
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.musicListView = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderJoint = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderState = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderNewName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderNewSize = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPeak = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonInsert = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonJoint = new System.Windows.Forms.Button();
            this.buttonConvert = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelFolder = new System.Windows.Forms.Label();
            this.textBoxFolder = new System.Windows.Forms.TextBox();
            this.buttonFolder = new System.Windows.Forms.Button();
            this.labelFilter = new System.Windows.Forms.Label();
            this.textBoxFilter = new System.Windows.Forms.TextBox();
            this.buttonFilter = new System.Windows.Forms.Button();
            this.labelCuttingPoint = new System.Windows.Forms.Label();
            this.textBoxCuttingPoint = new System.Windows.Forms.TextBox();
            this.labelLevelingFactor = new System.Windows.Forms.Label();
            this.textBoxLevelingFactor = new System.Windows.Forms.TextBox();
            this.labelReQuantizationMode = new System.Windows.Forms.Label();
            this.comboBoxReQuantizationMode = new System.Windows.Forms.ComboBox();
            this.labelResolution = new System.Windows.Forms.Label();
            this.comboBoxResolution = new System.Windows.Forms.ComboBox();
            this.labelLevelMode = new System.Windows.Forms.Label();
            this.comboBoxLevelMode = new System.Windows.Forms.ComboBox();
            this.checkBoxJoint = new System.Windows.Forms.CheckBox();
            this.dataGridViewLR = new System.Windows.Forms.DataGridView();
            this.columnLRFreq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnLRQ = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnLRGainL = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnLRGainR = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewGEQ = new System.Windows.Forms.DataGridView();
            this.columnGEQFreq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnGEQQ = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnGEQGain = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.openFileDialogWav = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogFilter = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGEQ)).BeginInit();
            this.SuspendLayout();
            // 
            // musicListView
            // 
            this.musicListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderJoint,
            this.columnHeaderSize,
            this.columnHeaderState,
            this.columnHeaderNewName,
            this.columnHeaderNewSize,
            this.columnHeaderPeak,
            this.columnHeaderPath});
            this.musicListView.FullRowSelect = true;
            this.musicListView.HideSelection = false;
            this.musicListView.Location = new System.Drawing.Point(12, 12);
            this.musicListView.Name = "musicListView";
            this.musicListView.Size = new System.Drawing.Size(860, 240);
            this.musicListView.TabIndex = 0;
            this.musicListView.UseCompatibleStateImageBehavior = false;
            this.musicListView.View = System.Windows.Forms.View.Details;
            this.columnHeaderName.Text = "ファイル名";
            this.columnHeaderName.Width = 150;
            this.columnHeaderJoint.Text = "連続化";
            this.columnHeaderJoint.Width = 50;
            this.columnHeaderSize.Text = "サイズ";
            this.columnHeaderSize.Width = 80;
            this.columnHeaderState.Text = "状態";
            this.columnHeaderState.Width = 70;
            this.columnHeaderNewName.Text = "変換後ファイル";
            this.columnHeaderNewName.Width = 150;
            this.columnHeaderNewSize.Text = "変換後サイズ";
            this.columnHeaderNewSize.Width = 80;
            this.columnHeaderPeak.Text = "ピーク";
            this.columnHeaderPeak.Width = 80;
            this.columnHeaderPath.Text = "パス";
            this.columnHeaderPath.Width = 200;
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(12, 260);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 25);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "追加";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonInsert
            // 
            this.buttonInsert.Location = new System.Drawing.Point(93, 260);
            this.buttonInsert.Name = "buttonInsert";
            this.buttonInsert.Size = new System.Drawing.Size(75, 25);
            this.buttonInsert.TabIndex = 2;
            this.buttonInsert.Text = "挿入";
            this.buttonInsert.Click += new System.EventHandler(this.buttonInsert_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(174, 260);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(75, 25);
            this.buttonDelete.TabIndex = 3;
            this.buttonDelete.Text = "削除";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonJoint
            // 
            this.buttonJoint.Location = new System.Drawing.Point(255, 260);
            this.buttonJoint.Name = "buttonJoint";
            this.buttonJoint.Size = new System.Drawing.Size(75, 25);
            this.buttonJoint.TabIndex = 4;
            this.buttonJoint.Text = "連続化";
            this.buttonJoint.Click += new System.EventHandler(this.buttonJoint_Click);
            // 
            // buttonConvert
            // 
            this.buttonConvert.Location = new System.Drawing.Point(716, 260);
            this.buttonConvert.Name = "buttonConvert";
            this.buttonConvert.Size = new System.Drawing.Size(75, 25);
            this.buttonConvert.TabIndex = 5;
            this.buttonConvert.Text = "変換";
            this.buttonConvert.Click += new System.EventHandler(this.buttonConvert_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(797, 260);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "中止";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelFolder
            // 
            this.labelFolder.AutoSize = true;
            this.labelFolder.Location = new System.Drawing.Point(12, 298);
            this.labelFolder.Name = "labelFolder";
            this.labelFolder.Text = "変換済ファイルフォルダ";
            // 
            // textBoxFolder
            // 
            this.textBoxFolder.Location = new System.Drawing.Point(150, 295);
            this.textBoxFolder.Name = "textBoxFolder";
            this.textBoxFolder.Size = new System.Drawing.Size(641, 19);
            this.textBoxFolder.TabIndex = 7;
            // 
            // buttonFolder
            // 
            this.buttonFolder.Location = new System.Drawing.Point(797, 293);
            this.buttonFolder.Name = "buttonFolder";
            this.buttonFolder.Size = new System.Drawing.Size(75, 25);
            this.buttonFolder.TabIndex = 8;
            this.buttonFolder.Text = "参照";
            this.buttonFolder.Click += new System.EventHandler(this.buttonFolder_Click);
            // 
            // labelFilter
            // 
            this.labelFilter.AutoSize = true;
            this.labelFilter.Location = new System.Drawing.Point(12, 329);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Text = "SBNフィルタ";
            // 
            // textBoxFilter
            // 
            this.textBoxFilter.Location = new System.Drawing.Point(150, 326);
            this.textBoxFilter.Name = "textBoxFilter";
            this.textBoxFilter.Size = new System.Drawing.Size(641, 19);
            this.textBoxFilter.TabIndex = 9;
            // 
            // buttonFilter
            // 
            this.buttonFilter.Location = new System.Drawing.Point(797, 324);
            this.buttonFilter.Name = "buttonFilter";
            this.buttonFilter.Size = new System.Drawing.Size(75, 25);
            this.buttonFilter.TabIndex = 10;
            this.buttonFilter.Text = "参照";
            this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
            // 
            // labelCuttingPoint
            // 
            this.labelCuttingPoint.AutoSize = true;
            this.labelCuttingPoint.Location = new System.Drawing.Point(12, 360);
            this.labelCuttingPoint.Name = "labelCuttingPoint";
            this.labelCuttingPoint.Text = "連続化切断位置";
            // 
            // textBoxCuttingPoint
            // 
            this.textBoxCuttingPoint.Location = new System.Drawing.Point(150, 357);
            this.textBoxCuttingPoint.Name = "textBoxCuttingPoint";
            this.textBoxCuttingPoint.Size = new System.Drawing.Size(80, 19);
            this.textBoxCuttingPoint.TabIndex = 11;
            // 
            // labelLevelingFactor
            // 
            this.labelLevelingFactor.AutoSize = true;
            this.labelLevelingFactor.Location = new System.Drawing.Point(250, 360);
            this.labelLevelingFactor.Name = "labelLevelingFactor";
            this.labelLevelingFactor.Text = "レベリング係数";
            // 
            // textBoxLevelingFactor
            // 
            this.textBoxLevelingFactor.Location = new System.Drawing.Point(350, 357);
            this.textBoxLevelingFactor.Name = "textBoxLevelingFactor";
            this.textBoxLevelingFactor.Size = new System.Drawing.Size(80, 19);
            this.textBoxLevelingFactor.TabIndex = 12;
            // 
            // labelLevelMode
            // 
            this.labelLevelMode.AutoSize = true;
            this.labelLevelMode.Location = new System.Drawing.Point(450, 360);
            this.labelLevelMode.Name = "labelLevelMode";
            this.labelLevelMode.Text = "レベリング";
            // 
            // comboBoxLevelMode
            // 
            this.comboBoxLevelMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLevelMode.Items.AddRange(new object[] {
            "total",
            "individual"});
            this.comboBoxLevelMode.Location = new System.Drawing.Point(530, 357);
            this.comboBoxLevelMode.Name = "comboBoxLevelMode";
            this.comboBoxLevelMode.Size = new System.Drawing.Size(100, 20);
            this.comboBoxLevelMode.TabIndex = 13;
            // 
            // checkBoxJoint
            // 
            this.checkBoxJoint.AutoSize = true;
            this.checkBoxJoint.Location = new System.Drawing.Point(650, 359);
            this.checkBoxJoint.Name = "checkBoxJoint";
            this.checkBoxJoint.TabIndex = 14;
            this.checkBoxJoint.Text = "連続化する";
            // 
            // labelReQuantizationMode
            // 
            this.labelReQuantizationMode.AutoSize = true;
            this.labelReQuantizationMode.Location = new System.Drawing.Point(12, 391);
            this.labelReQuantizationMode.Name = "labelReQuantizationMode";
            this.labelReQuantizationMode.Text = "再量子化モード";
            // 
            // comboBoxReQuantizationMode
            // 
            this.comboBoxReQuantizationMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReQuantizationMode.Items.AddRange(new object[] {
            "Rounding",
            "Dither",
            "NoiseShaping",
            "NoiseShaping+Dither"});
            this.comboBoxReQuantizationMode.Location = new System.Drawing.Point(150, 388);
            this.comboBoxReQuantizationMode.Name = "comboBoxReQuantizationMode";
            this.comboBoxReQuantizationMode.Size = new System.Drawing.Size(150, 20);
            this.comboBoxReQuantizationMode.TabIndex = 15;
            // 
            // labelResolution
            // 
            this.labelResolution.AutoSize = true;
            this.labelResolution.Location = new System.Drawing.Point(320, 391);
            this.labelResolution.Name = "labelResolution";
            this.labelResolution.Text = "分解能";
            // 
            // comboBoxResolution
            // 
            this.comboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxResolution.Items.AddRange(new object[] {
            "16bit",
            "24bit"});
            this.comboBoxResolution.Location = new System.Drawing.Point(380, 388);
            this.comboBoxResolution.Name = "comboBoxResolution";
            this.comboBoxResolution.Size = new System.Drawing.Size(80, 20);
            this.comboBoxResolution.TabIndex = 16;
            // 
            // dataGridViewLR
            // 
            this.dataGridViewLR.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnLRFreq,
            this.columnLRQ,
            this.columnLRGainL,
            this.columnLRGainR});
            this.dataGridViewLR.Location = new System.Drawing.Point(12, 420);
            this.dataGridViewLR.Name = "dataGridViewLR";
            this.dataGridViewLR.Size = new System.Drawing.Size(460, 150);
            this.dataGridViewLR.TabIndex = 17;
            this.columnLRFreq.HeaderText = "周波数 Hz";
            this.columnLRQ.HeaderText = "Q";
            this.columnLRGainL.HeaderText = "Lゲイン dB";
            this.columnLRGainR.HeaderText = "Rゲイン dB";
            // 
            // dataGridViewGEQ
            // 
            this.dataGridViewGEQ.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnGEQFreq,
            this.columnGEQQ,
            this.columnGEQGain});
            this.dataGridViewGEQ.Location = new System.Drawing.Point(512, 420);
            this.dataGridViewGEQ.Name = "dataGridViewGEQ";
            this.dataGridViewGEQ.Size = new System.Drawing.Size(360, 150);
            this.dataGridViewGEQ.TabIndex = 18;
            this.columnGEQFreq.HeaderText = "周波数 Hz";
            this.columnGEQQ.HeaderText = "Q";
            this.columnGEQGain.HeaderText = "ゲイン dB";
            // 
            // openFileDialogWav
            // 
            this.openFileDialogWav.Filter = "wavファイル (*.wav)|*.wav";
            this.openFileDialogWav.Multiselect = true;
            // 
            // openFileDialogFilter
            // 
            this.openFileDialogFilter.Filter = "SBNフィルタ (*.csv)|*.csv|すべてのファイル (*.*)|*.*";
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(884, 582);
            this.Controls.Add(this.musicListView);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonInsert);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonJoint);
            this.Controls.Add(this.buttonConvert);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelFolder);
            this.Controls.Add(this.textBoxFolder);
            this.Controls.Add(this.buttonFolder);
            this.Controls.Add(this.labelFilter);
            this.Controls.Add(this.textBoxFilter);
            this.Controls.Add(this.buttonFilter);
            this.Controls.Add(this.labelCuttingPoint);
            this.Controls.Add(this.textBoxCuttingPoint);
            this.Controls.Add(this.labelLevelingFactor);
            this.Controls.Add(this.textBoxLevelingFactor);
            this.Controls.Add(this.labelLevelMode);
            this.Controls.Add(this.comboBoxLevelMode);
            this.Controls.Add(this.checkBoxJoint);
            this.Controls.Add(this.labelReQuantizationMode);
            this.Controls.Add(this.comboBoxReQuantizationMode);
            this.Controls.Add(this.labelResolution);
            this.Controls.Add(this.comboBoxResolution);
            this.Controls.Add(this.dataGridViewLR);
            this.Controls.Add(this.dataGridViewGEQ);
            this.Name = "Form1";
            this.Text = "SBN変換";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGEQ)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.ListView musicListView;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderJoint;
        private System.Windows.Forms.ColumnHeader columnHeaderSize;
        private System.Windows.Forms.ColumnHeader columnHeaderState;
        private System.Windows.Forms.ColumnHeader columnHeaderNewName;
        private System.Windows.Forms.ColumnHeader columnHeaderNewSize;
        private System.Windows.Forms.ColumnHeader columnHeaderPeak;
        private System.Windows.Forms.ColumnHeader columnHeaderPath;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonInsert;
        internal System.Windows.Forms.Button buttonDelete;
        internal System.Windows.Forms.Button buttonJoint;
        internal System.Windows.Forms.Button buttonConvert;
        internal System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelFolder;
        internal System.Windows.Forms.TextBox textBoxFolder;
        private System.Windows.Forms.Button buttonFolder;
        private System.Windows.Forms.Label labelFilter;
        internal System.Windows.Forms.TextBox textBoxFilter;
        private System.Windows.Forms.Button buttonFilter;
        private System.Windows.Forms.Label labelCuttingPoint;
        internal System.Windows.Forms.TextBox textBoxCuttingPoint;
        private System.Windows.Forms.Label labelLevelingFactor;
        internal System.Windows.Forms.TextBox textBoxLevelingFactor;
        private System.Windows.Forms.Label labelReQuantizationMode;
        internal System.Windows.Forms.ComboBox comboBoxReQuantizationMode;
        private System.Windows.Forms.Label labelResolution;
        internal System.Windows.Forms.ComboBox comboBoxResolution;
        private System.Windows.Forms.Label labelLevelMode;
        internal System.Windows.Forms.ComboBox comboBoxLevelMode;
        internal System.Windows.Forms.CheckBox checkBoxJoint;
        internal System.Windows.Forms.DataGridView dataGridViewLR;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnLRFreq;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnLRQ;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnLRGainL;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnLRGainR;
        internal System.Windows.Forms.DataGridView dataGridViewGEQ;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnGEQFreq;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnGEQQ;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnGEQGain;
        private System.Windows.Forms.OpenFileDialog openFileDialogWav;
        private System.Windows.Forms.OpenFileDialog openFileDialogFilter;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    }
}
