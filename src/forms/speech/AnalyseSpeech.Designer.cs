namespace DORDANOR.forms.speech
{
    partial class AnalyseSpeech
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalyseSpeech));
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.bMatchPace = new System.Windows.Forms.CheckBox();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.bAccent = new System.Windows.Forms.CheckBox();
            this.bIntonation = new System.Windows.Forms.CheckBox();
            this.CorrectnessGraphLabel = new System.Windows.Forms.Label();
            this.CorrectnessGraph = new System.Windows.Forms.PictureBox();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.bAmplitude = new System.Windows.Forms.RadioButton();
            this.bSpectrogram = new System.Windows.Forms.RadioButton();
            this.UserGraphLabel = new System.Windows.Forms.Label();
            this.bPlayUser = new System.Windows.Forms.Button();
            this.ModelGraphLabel = new System.Windows.Forms.Label();
            this.UserGraph = new System.Windows.Forms.PictureBox();
            this.bPlayModel = new System.Windows.Forms.Button();
            this.ModelGraph = new System.Windows.Forms.PictureBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.TotalLabel = new System.Windows.Forms.Label();
            this.IntonationLabel = new System.Windows.Forms.Label();
            this.CorrectnessLabel = new System.Windows.Forms.Label();
            this.PaceLabel = new System.Windows.Forms.Label();
            this.AccentLabel = new System.Windows.Forms.Label();
            this.TotalGrade = new System.Windows.Forms.Label();
            this.IntonationGrade = new System.Windows.Forms.Label();
            this.CorrectnessGrade = new System.Windows.Forms.Label();
            this.PaceGrade = new System.Windows.Forms.Label();
            this.AccentGrade = new System.Windows.Forms.Label();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.bRecord = new System.Windows.Forms.Button();
            this.bPlay = new System.Windows.Forms.Button();
            this.PlayProgress = new System.Windows.Forms.ProgressBar();
            this.ComputeProgress = new System.Windows.Forms.ProgressBar();
            this.ProgressLabel = new System.Windows.Forms.Label();
            this.ComputeLabel = new System.Windows.Forms.Label();
            this.bClose = new System.Windows.Forms.Button();
            this.panel = new System.Windows.Forms.Panel();
            this.bSettings = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox13.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CorrectnessGraph)).BeginInit();
            this.groupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UserGraph)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ModelGraph)).BeginInit();
            this.groupBox8.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox13
            // 
            this.groupBox13.AccessibleDescription = null;
            this.groupBox13.AccessibleName = null;
            resources.ApplyResources(this.groupBox13, "groupBox13");
            this.groupBox13.BackColor = System.Drawing.Color.Transparent;
            this.groupBox13.BackgroundImage = null;
            this.groupBox13.Controls.Add(this.groupBox1);
            this.groupBox13.Controls.Add(this.groupBox11);
            this.groupBox13.Controls.Add(this.CorrectnessGraphLabel);
            this.groupBox13.Controls.Add(this.CorrectnessGraph);
            this.groupBox13.Controls.Add(this.groupBox10);
            this.groupBox13.Controls.Add(this.UserGraphLabel);
            this.groupBox13.Controls.Add(this.bPlayUser);
            this.groupBox13.Controls.Add(this.ModelGraphLabel);
            this.groupBox13.Controls.Add(this.UserGraph);
            this.groupBox13.Controls.Add(this.bPlayModel);
            this.groupBox13.Controls.Add(this.ModelGraph);
            this.groupBox13.Font = null;
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox13, resources.GetString("groupBox13.ToolTip"));
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.bMatchPace);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // bMatchPace
            // 
            this.bMatchPace.AccessibleDescription = null;
            this.bMatchPace.AccessibleName = null;
            resources.ApplyResources(this.bMatchPace, "bMatchPace");
            this.bMatchPace.BackgroundImage = null;
            this.bMatchPace.Name = "bMatchPace";
            this.toolTip1.SetToolTip(this.bMatchPace, resources.GetString("bMatchPace.ToolTip"));
            this.bMatchPace.UseVisualStyleBackColor = true;
            this.bMatchPace.CheckedChanged += new System.EventHandler(this.Graph_CheckedChanged);
            // 
            // groupBox11
            // 
            this.groupBox11.AccessibleDescription = null;
            this.groupBox11.AccessibleName = null;
            resources.ApplyResources(this.groupBox11, "groupBox11");
            this.groupBox11.BackgroundImage = null;
            this.groupBox11.Controls.Add(this.bAccent);
            this.groupBox11.Controls.Add(this.bIntonation);
            this.groupBox11.Font = null;
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox11, resources.GetString("groupBox11.ToolTip"));
            // 
            // bAccent
            // 
            this.bAccent.AccessibleDescription = null;
            this.bAccent.AccessibleName = null;
            resources.ApplyResources(this.bAccent, "bAccent");
            this.bAccent.BackgroundImage = null;
            this.bAccent.Name = "bAccent";
            this.toolTip1.SetToolTip(this.bAccent, resources.GetString("bAccent.ToolTip"));
            this.bAccent.UseVisualStyleBackColor = true;
            this.bAccent.CheckedChanged += new System.EventHandler(this.Graph_CheckedChanged);
            // 
            // bIntonation
            // 
            this.bIntonation.AccessibleDescription = null;
            this.bIntonation.AccessibleName = null;
            resources.ApplyResources(this.bIntonation, "bIntonation");
            this.bIntonation.BackgroundImage = null;
            this.bIntonation.Name = "bIntonation";
            this.toolTip1.SetToolTip(this.bIntonation, resources.GetString("bIntonation.ToolTip"));
            this.bIntonation.UseVisualStyleBackColor = true;
            this.bIntonation.CheckedChanged += new System.EventHandler(this.Graph_CheckedChanged);
            // 
            // CorrectnessGraphLabel
            // 
            this.CorrectnessGraphLabel.AccessibleDescription = null;
            this.CorrectnessGraphLabel.AccessibleName = null;
            resources.ApplyResources(this.CorrectnessGraphLabel, "CorrectnessGraphLabel");
            this.CorrectnessGraphLabel.Font = null;
            this.CorrectnessGraphLabel.Name = "CorrectnessGraphLabel";
            this.toolTip1.SetToolTip(this.CorrectnessGraphLabel, resources.GetString("CorrectnessGraphLabel.ToolTip"));
            // 
            // CorrectnessGraph
            // 
            this.CorrectnessGraph.AccessibleDescription = null;
            this.CorrectnessGraph.AccessibleName = null;
            resources.ApplyResources(this.CorrectnessGraph, "CorrectnessGraph");
            this.CorrectnessGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.CorrectnessGraph.BackgroundImage = null;
            this.CorrectnessGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CorrectnessGraph.Font = null;
            this.CorrectnessGraph.ImageLocation = null;
            this.CorrectnessGraph.Name = "CorrectnessGraph";
            this.CorrectnessGraph.TabStop = false;
            this.toolTip1.SetToolTip(this.CorrectnessGraph, resources.GetString("CorrectnessGraph.ToolTip"));
            // 
            // groupBox10
            // 
            this.groupBox10.AccessibleDescription = null;
            this.groupBox10.AccessibleName = null;
            resources.ApplyResources(this.groupBox10, "groupBox10");
            this.groupBox10.BackgroundImage = null;
            this.groupBox10.Controls.Add(this.bAmplitude);
            this.groupBox10.Controls.Add(this.bSpectrogram);
            this.groupBox10.Font = null;
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox10, resources.GetString("groupBox10.ToolTip"));
            // 
            // bAmplitude
            // 
            this.bAmplitude.AccessibleDescription = null;
            this.bAmplitude.AccessibleName = null;
            resources.ApplyResources(this.bAmplitude, "bAmplitude");
            this.bAmplitude.BackgroundImage = null;
            this.bAmplitude.Checked = true;
            this.bAmplitude.Name = "bAmplitude";
            this.bAmplitude.TabStop = true;
            this.toolTip1.SetToolTip(this.bAmplitude, resources.GetString("bAmplitude.ToolTip"));
            this.bAmplitude.UseVisualStyleBackColor = true;
            this.bAmplitude.CheckedChanged += new System.EventHandler(this.Graph_CheckedChanged);
            // 
            // bSpectrogram
            // 
            this.bSpectrogram.AccessibleDescription = null;
            this.bSpectrogram.AccessibleName = null;
            resources.ApplyResources(this.bSpectrogram, "bSpectrogram");
            this.bSpectrogram.BackgroundImage = null;
            this.bSpectrogram.Name = "bSpectrogram";
            this.toolTip1.SetToolTip(this.bSpectrogram, resources.GetString("bSpectrogram.ToolTip"));
            this.bSpectrogram.UseVisualStyleBackColor = true;
            this.bSpectrogram.CheckedChanged += new System.EventHandler(this.Graph_CheckedChanged);
            // 
            // UserGraphLabel
            // 
            this.UserGraphLabel.AccessibleDescription = null;
            this.UserGraphLabel.AccessibleName = null;
            resources.ApplyResources(this.UserGraphLabel, "UserGraphLabel");
            this.UserGraphLabel.Font = null;
            this.UserGraphLabel.Name = "UserGraphLabel";
            this.toolTip1.SetToolTip(this.UserGraphLabel, resources.GetString("UserGraphLabel.ToolTip"));
            // 
            // bPlayUser
            // 
            this.bPlayUser.AccessibleDescription = null;
            this.bPlayUser.AccessibleName = null;
            resources.ApplyResources(this.bPlayUser, "bPlayUser");
            this.bPlayUser.BackgroundImage = null;
            this.bPlayUser.Font = null;
            this.bPlayUser.Image = global::DORDANOR.Properties.Resources.control_frag;
            this.bPlayUser.Name = "bPlayUser";
            this.toolTip1.SetToolTip(this.bPlayUser, resources.GetString("bPlayUser.ToolTip"));
            this.bPlayUser.UseVisualStyleBackColor = true;
            this.bPlayUser.Click += new System.EventHandler(this.bPlayUser_Click);
            // 
            // ModelGraphLabel
            // 
            this.ModelGraphLabel.AccessibleDescription = null;
            this.ModelGraphLabel.AccessibleName = null;
            resources.ApplyResources(this.ModelGraphLabel, "ModelGraphLabel");
            this.ModelGraphLabel.Font = null;
            this.ModelGraphLabel.Name = "ModelGraphLabel";
            this.toolTip1.SetToolTip(this.ModelGraphLabel, resources.GetString("ModelGraphLabel.ToolTip"));
            // 
            // UserGraph
            // 
            this.UserGraph.AccessibleDescription = null;
            this.UserGraph.AccessibleName = null;
            resources.ApplyResources(this.UserGraph, "UserGraph");
            this.UserGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.UserGraph.BackgroundImage = null;
            this.UserGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UserGraph.Font = null;
            this.UserGraph.ImageLocation = null;
            this.UserGraph.Name = "UserGraph";
            this.UserGraph.TabStop = false;
            this.toolTip1.SetToolTip(this.UserGraph, resources.GetString("UserGraph.ToolTip"));
            this.UserGraph.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseMove);
            this.UserGraph.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseDown);
            this.UserGraph.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseUp);
            // 
            // bPlayModel
            // 
            this.bPlayModel.AccessibleDescription = null;
            this.bPlayModel.AccessibleName = null;
            resources.ApplyResources(this.bPlayModel, "bPlayModel");
            this.bPlayModel.AutoEllipsis = true;
            this.bPlayModel.BackgroundImage = null;
            this.bPlayModel.Font = null;
            this.bPlayModel.Image = global::DORDANOR.Properties.Resources.control_frag;
            this.bPlayModel.Name = "bPlayModel";
            this.toolTip1.SetToolTip(this.bPlayModel, resources.GetString("bPlayModel.ToolTip"));
            this.bPlayModel.UseVisualStyleBackColor = true;
            this.bPlayModel.Click += new System.EventHandler(this.bPlayModel_Click);
            // 
            // ModelGraph
            // 
            this.ModelGraph.AccessibleDescription = null;
            this.ModelGraph.AccessibleName = null;
            resources.ApplyResources(this.ModelGraph, "ModelGraph");
            this.ModelGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.ModelGraph.BackgroundImage = null;
            this.ModelGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ModelGraph.Font = null;
            this.ModelGraph.ImageLocation = null;
            this.ModelGraph.Name = "ModelGraph";
            this.ModelGraph.TabStop = false;
            this.toolTip1.SetToolTip(this.ModelGraph, resources.GetString("ModelGraph.ToolTip"));
            this.ModelGraph.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseMove);
            this.ModelGraph.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseDown);
            this.ModelGraph.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseUp);
            // 
            // groupBox8
            // 
            this.groupBox8.AccessibleDescription = null;
            this.groupBox8.AccessibleName = null;
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.BackColor = System.Drawing.Color.Transparent;
            this.groupBox8.BackgroundImage = null;
            this.groupBox8.Controls.Add(this.panel1);
            this.groupBox8.Controls.Add(this.TotalLabel);
            this.groupBox8.Controls.Add(this.IntonationLabel);
            this.groupBox8.Controls.Add(this.CorrectnessLabel);
            this.groupBox8.Controls.Add(this.PaceLabel);
            this.groupBox8.Controls.Add(this.AccentLabel);
            this.groupBox8.Controls.Add(this.TotalGrade);
            this.groupBox8.Controls.Add(this.IntonationGrade);
            this.groupBox8.Controls.Add(this.CorrectnessGrade);
            this.groupBox8.Controls.Add(this.PaceGrade);
            this.groupBox8.Controls.Add(this.AccentGrade);
            this.groupBox8.Font = null;
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox8, resources.GetString("groupBox8.ToolTip"));
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = global::DORDANOR.Properties.Resources.information_white;
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            this.toolTip1.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
            // 
            // TotalLabel
            // 
            this.TotalLabel.AccessibleDescription = null;
            this.TotalLabel.AccessibleName = null;
            resources.ApplyResources(this.TotalLabel, "TotalLabel");
            this.TotalLabel.Name = "TotalLabel";
            this.toolTip1.SetToolTip(this.TotalLabel, resources.GetString("TotalLabel.ToolTip"));
            // 
            // IntonationLabel
            // 
            this.IntonationLabel.AccessibleDescription = null;
            this.IntonationLabel.AccessibleName = null;
            resources.ApplyResources(this.IntonationLabel, "IntonationLabel");
            this.IntonationLabel.Name = "IntonationLabel";
            this.toolTip1.SetToolTip(this.IntonationLabel, resources.GetString("IntonationLabel.ToolTip"));
            // 
            // CorrectnessLabel
            // 
            this.CorrectnessLabel.AccessibleDescription = null;
            this.CorrectnessLabel.AccessibleName = null;
            resources.ApplyResources(this.CorrectnessLabel, "CorrectnessLabel");
            this.CorrectnessLabel.Name = "CorrectnessLabel";
            this.toolTip1.SetToolTip(this.CorrectnessLabel, resources.GetString("CorrectnessLabel.ToolTip"));
            // 
            // PaceLabel
            // 
            this.PaceLabel.AccessibleDescription = null;
            this.PaceLabel.AccessibleName = null;
            resources.ApplyResources(this.PaceLabel, "PaceLabel");
            this.PaceLabel.Name = "PaceLabel";
            this.toolTip1.SetToolTip(this.PaceLabel, resources.GetString("PaceLabel.ToolTip"));
            // 
            // AccentLabel
            // 
            this.AccentLabel.AccessibleDescription = null;
            this.AccentLabel.AccessibleName = null;
            resources.ApplyResources(this.AccentLabel, "AccentLabel");
            this.AccentLabel.Name = "AccentLabel";
            this.toolTip1.SetToolTip(this.AccentLabel, resources.GetString("AccentLabel.ToolTip"));
            // 
            // TotalGrade
            // 
            this.TotalGrade.AccessibleDescription = null;
            this.TotalGrade.AccessibleName = null;
            resources.ApplyResources(this.TotalGrade, "TotalGrade");
            this.TotalGrade.Name = "TotalGrade";
            this.toolTip1.SetToolTip(this.TotalGrade, resources.GetString("TotalGrade.ToolTip"));
            // 
            // IntonationGrade
            // 
            this.IntonationGrade.AccessibleDescription = null;
            this.IntonationGrade.AccessibleName = null;
            resources.ApplyResources(this.IntonationGrade, "IntonationGrade");
            this.IntonationGrade.Name = "IntonationGrade";
            this.toolTip1.SetToolTip(this.IntonationGrade, resources.GetString("IntonationGrade.ToolTip"));
            // 
            // CorrectnessGrade
            // 
            this.CorrectnessGrade.AccessibleDescription = null;
            this.CorrectnessGrade.AccessibleName = null;
            resources.ApplyResources(this.CorrectnessGrade, "CorrectnessGrade");
            this.CorrectnessGrade.Name = "CorrectnessGrade";
            this.toolTip1.SetToolTip(this.CorrectnessGrade, resources.GetString("CorrectnessGrade.ToolTip"));
            // 
            // PaceGrade
            // 
            this.PaceGrade.AccessibleDescription = null;
            this.PaceGrade.AccessibleName = null;
            resources.ApplyResources(this.PaceGrade, "PaceGrade");
            this.PaceGrade.Name = "PaceGrade";
            this.toolTip1.SetToolTip(this.PaceGrade, resources.GetString("PaceGrade.ToolTip"));
            // 
            // AccentGrade
            // 
            this.AccentGrade.AccessibleDescription = null;
            this.AccentGrade.AccessibleName = null;
            resources.ApplyResources(this.AccentGrade, "AccentGrade");
            this.AccentGrade.Name = "AccentGrade";
            this.toolTip1.SetToolTip(this.AccentGrade, resources.GetString("AccentGrade.ToolTip"));
            // 
            // InfoLabel
            // 
            this.InfoLabel.AccessibleDescription = null;
            this.InfoLabel.AccessibleName = null;
            resources.ApplyResources(this.InfoLabel, "InfoLabel");
            this.InfoLabel.ForeColor = System.Drawing.Color.Crimson;
            this.InfoLabel.Name = "InfoLabel";
            this.toolTip1.SetToolTip(this.InfoLabel, resources.GetString("InfoLabel.ToolTip"));
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = null;
            this.groupBox3.AccessibleName = null;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.BackColor = System.Drawing.Color.Transparent;
            this.groupBox3.BackgroundImage = null;
            this.groupBox3.Controls.Add(this.bRecord);
            this.groupBox3.Controls.Add(this.InfoLabel);
            this.groupBox3.Controls.Add(this.bPlay);
            this.groupBox3.Controls.Add(this.PlayProgress);
            this.groupBox3.Controls.Add(this.ComputeProgress);
            this.groupBox3.Controls.Add(this.ProgressLabel);
            this.groupBox3.Controls.Add(this.ComputeLabel);
            this.groupBox3.Font = null;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox3, resources.GetString("groupBox3.ToolTip"));
            // 
            // bRecord
            // 
            this.bRecord.AccessibleDescription = null;
            this.bRecord.AccessibleName = null;
            resources.ApplyResources(this.bRecord, "bRecord");
            this.bRecord.BackgroundImage = null;
            this.bRecord.Font = null;
            this.bRecord.Image = global::DORDANOR.Properties.Resources.control_record;
            this.bRecord.Name = "bRecord";
            this.toolTip1.SetToolTip(this.bRecord, resources.GetString("bRecord.ToolTip"));
            this.bRecord.UseVisualStyleBackColor = true;
            this.bRecord.Click += new System.EventHandler(this.bRecord_Click);
            // 
            // bPlay
            // 
            this.bPlay.AccessibleDescription = null;
            this.bPlay.AccessibleName = null;
            resources.ApplyResources(this.bPlay, "bPlay");
            this.bPlay.BackgroundImage = null;
            this.bPlay.Font = null;
            this.bPlay.Image = global::DORDANOR.Properties.Resources.control;
            this.bPlay.Name = "bPlay";
            this.toolTip1.SetToolTip(this.bPlay, resources.GetString("bPlay.ToolTip"));
            this.bPlay.UseVisualStyleBackColor = true;
            this.bPlay.Click += new System.EventHandler(this.bPlay_Click);
            // 
            // PlayProgress
            // 
            this.PlayProgress.AccessibleDescription = null;
            this.PlayProgress.AccessibleName = null;
            resources.ApplyResources(this.PlayProgress, "PlayProgress");
            this.PlayProgress.BackgroundImage = null;
            this.PlayProgress.Font = null;
            this.PlayProgress.Name = "PlayProgress";
            this.toolTip1.SetToolTip(this.PlayProgress, resources.GetString("PlayProgress.ToolTip"));
            // 
            // ComputeProgress
            // 
            this.ComputeProgress.AccessibleDescription = null;
            this.ComputeProgress.AccessibleName = null;
            resources.ApplyResources(this.ComputeProgress, "ComputeProgress");
            this.ComputeProgress.BackgroundImage = null;
            this.ComputeProgress.Font = null;
            this.ComputeProgress.Name = "ComputeProgress";
            this.toolTip1.SetToolTip(this.ComputeProgress, resources.GetString("ComputeProgress.ToolTip"));
            // 
            // ProgressLabel
            // 
            this.ProgressLabel.AccessibleDescription = null;
            this.ProgressLabel.AccessibleName = null;
            resources.ApplyResources(this.ProgressLabel, "ProgressLabel");
            this.ProgressLabel.BackColor = System.Drawing.Color.Transparent;
            this.ProgressLabel.Name = "ProgressLabel";
            this.toolTip1.SetToolTip(this.ProgressLabel, resources.GetString("ProgressLabel.ToolTip"));
            // 
            // ComputeLabel
            // 
            this.ComputeLabel.AccessibleDescription = null;
            this.ComputeLabel.AccessibleName = null;
            resources.ApplyResources(this.ComputeLabel, "ComputeLabel");
            this.ComputeLabel.Name = "ComputeLabel";
            this.toolTip1.SetToolTip(this.ComputeLabel, resources.GetString("ComputeLabel.ToolTip"));
            // 
            // bClose
            // 
            this.bClose.AccessibleDescription = null;
            this.bClose.AccessibleName = null;
            resources.ApplyResources(this.bClose, "bClose");
            this.bClose.BackgroundImage = null;
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bClose.Font = null;
            this.bClose.Name = "bClose";
            this.toolTip1.SetToolTip(this.bClose, resources.GetString("bClose.ToolTip"));
            this.bClose.UseVisualStyleBackColor = true;
            // 
            // panel
            // 
            this.panel.AccessibleDescription = null;
            this.panel.AccessibleName = null;
            resources.ApplyResources(this.panel, "panel");
            this.panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel.BackgroundImage = null;
            this.panel.Controls.Add(this.bSettings);
            this.panel.Controls.Add(this.groupBox13);
            this.panel.Controls.Add(this.bClose);
            this.panel.Controls.Add(this.groupBox3);
            this.panel.Controls.Add(this.groupBox8);
            this.panel.Font = null;
            this.panel.Name = "panel";
            this.toolTip1.SetToolTip(this.panel, resources.GetString("panel.ToolTip"));
            // 
            // bSettings
            // 
            this.bSettings.AccessibleDescription = null;
            this.bSettings.AccessibleName = null;
            resources.ApplyResources(this.bSettings, "bSettings");
            this.bSettings.BackgroundImage = null;
            this.bSettings.Font = null;
            this.bSettings.Name = "bSettings";
            this.toolTip1.SetToolTip(this.bSettings, resources.GetString("bSettings.ToolTip"));
            this.bSettings.UseVisualStyleBackColor = true;
            this.bSettings.Click += new System.EventHandler(this.bSettings_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            // 
            // AnalyseSpeech
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.bClose;
            this.Controls.Add(this.panel);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnalyseSpeech";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Shown += new System.EventHandler(this.AnalyseSpeech_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnalyseSpeech_FormClosing);
            this.groupBox13.ResumeLayout(false);
            this.groupBox13.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CorrectnessGraph)).EndInit();
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UserGraph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ModelGraph)).EndInit();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.CheckBox bIntonation;
        private System.Windows.Forms.CheckBox bAccent;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.CheckBox bMatchPace;
        private System.Windows.Forms.Button bPlayModel;
        private System.Windows.Forms.PictureBox ModelGraph;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.Label TotalLabel;
        private System.Windows.Forms.Label IntonationLabel;
        private System.Windows.Forms.Label CorrectnessLabel;
        private System.Windows.Forms.Label PaceLabel;
        private System.Windows.Forms.Label AccentLabel;
        private System.Windows.Forms.Label TotalGrade;
        private System.Windows.Forms.Label IntonationGrade;
        private System.Windows.Forms.Label CorrectnessGrade;
        private System.Windows.Forms.Label PaceGrade;
        private System.Windows.Forms.Label AccentGrade;
        private System.Windows.Forms.Label InfoLabel;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ProgressBar PlayProgress;
        private System.Windows.Forms.ProgressBar ComputeProgress;
        private System.Windows.Forms.Label ProgressLabel;
        private System.Windows.Forms.Label ComputeLabel;
        private System.Windows.Forms.PictureBox CorrectnessGraph;
        private System.Windows.Forms.Button bPlayUser;
        private System.Windows.Forms.PictureBox UserGraph;
        private System.Windows.Forms.Button bRecord;
        private System.Windows.Forms.Button bPlay;
        private System.Windows.Forms.Button bClose;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Label ModelGraphLabel;
        private System.Windows.Forms.Label CorrectnessGraphLabel;
        private System.Windows.Forms.Label UserGraphLabel;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.RadioButton bAmplitude;
        private System.Windows.Forms.RadioButton bSpectrogram;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button bSettings;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel1;
    }
}
