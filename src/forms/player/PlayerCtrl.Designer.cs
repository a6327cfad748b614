namespace DORDANOR.forms.player
{
  partial class PlayerCtrl
  {
    private System.ComponentModel.IContainer components = null;

    protected System.Windows.Forms.Label label1;
    private System.Windows.Forms.Timer timer1;
    protected System.Windows.Forms.TrackBar Position;
    private System.Windows.Forms.Panel panel1;
    protected System.Windows.Forms.ComboBox playRatio;
    protected System.Windows.Forms.Button bPlay;
    protected System.Windows.Forms.Button bSpeech;
    protected System.Windows.Forms.Button bPause;
    protected System.Windows.Forms.Label label2;
    private System.Windows.Forms.ToolTip toolTip1;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayerCtrl));
      this.label1 = new System.Windows.Forms.Label();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.Position = new System.Windows.Forms.TrackBar();
      this.panel1 = new System.Windows.Forms.Panel();
      this.playRatio = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.bSpeech = new System.Windows.Forms.Button();
      this.bPause = new System.Windows.Forms.Button();
      this.bPlay = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.Position)).BeginInit();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // timer1
      // 
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // Position
      // 
      resources.ApplyResources(this.Position, "Position");
      this.Position.Maximum = 100;
      this.Position.Name = "Position";
      this.Position.TabStop = false;
      this.Position.TickFrequency = 5;
      this.Position.TickStyle = System.Windows.Forms.TickStyle.None;
      this.Position.ValueChanged += new System.EventHandler(this.Position_ValueChanged);
      this.Position.Scroll += new System.EventHandler(this.trackBar1_Scroll);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.label1);
      this.panel1.Controls.Add(this.playRatio);
      this.panel1.Controls.Add(this.label2);
      this.panel1.Controls.Add(this.bSpeech);
      this.panel1.Controls.Add(this.bPause);
      this.panel1.Controls.Add(this.bPlay);
      this.panel1.Controls.Add(this.Position);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
      // 
      // playRatio
      // 
      this.playRatio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.playRatio.FormattingEnabled = true;
      this.playRatio.Items.AddRange(new object[] {
            resources.GetString("playRatio.Items"),
            resources.GetString("playRatio.Items1"),
            resources.GetString("playRatio.Items2"),
            resources.GetString("playRatio.Items3"),
            resources.GetString("playRatio.Items4")});
      resources.ApplyResources(this.playRatio, "playRatio");
      this.playRatio.Name = "playRatio";
      this.playRatio.TabStop = false;
      this.playRatio.SelectedIndexChanged += new System.EventHandler(this.playRatio_SelectedIndexChanged);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.Name = "label2";
      // 
      // bSpeech
      // 
      this.bSpeech.BackColor = System.Drawing.Color.Transparent;
      this.bSpeech.FlatAppearance.BorderSize = 0;
      resources.ApplyResources(this.bSpeech, "bSpeech");
      this.bSpeech.ForeColor = System.Drawing.Color.Transparent;
      this.bSpeech.Image = DORDANOR.Properties.Resources.microphone_active;
      this.bSpeech.Name = "bSpeech";
      this.bSpeech.TabStop = false;
      this.bSpeech.UseVisualStyleBackColor = false;
      this.bSpeech.Click += new System.EventHandler(this.speech_Click);
      // 
      // bPause
      // 
      this.bPause.BackColor = System.Drawing.Color.Transparent;
      this.bPause.FlatAppearance.BorderSize = 0;
      resources.ApplyResources(this.bPause, "bPause");
      this.bPause.ForeColor = System.Drawing.Color.Transparent;
      this.bPause.Image = DORDANOR.Properties.Resources.control_pause;
      this.bPause.Name = "bPause";
      this.bPause.UseVisualStyleBackColor = false;
      this.bPause.Click += new System.EventHandler(this.pause_Click);
      // 
      // bPlay
      // 
      this.bPlay.BackColor = System.Drawing.Color.Transparent;
      this.bPlay.FlatAppearance.BorderSize = 0;
      resources.ApplyResources(this.bPlay, "bPlay");
      this.bPlay.ForeColor = System.Drawing.Color.Transparent;
      this.bPlay.Name = "bPlay";
      this.bPlay.TabStop = false;
      this.bPlay.UseVisualStyleBackColor = false;
      this.bPlay.Click += new System.EventHandler(this.playStop_Click);
      // 
      // toolTip1
      // 
      this.toolTip1.AutoPopDelay = 4000;
      this.toolTip1.InitialDelay = 500;
      this.toolTip1.ReshowDelay = 100;
      // 
      // PlayerCtrl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panel1);
      this.Name = "PlayerCtrl";
      this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PlayerCtrl_KeyUp);
      ((System.ComponentModel.ISupportInitialize)(this.Position)).EndInit();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
