using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using EDFA_NET6;

namespace EYDFA_UART_Protocol_V2
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TextBox textBox_Status;
        private Button button_lockSettings;
        private Label label2;
        private ComboBox comboBox_Mode;
        private Label label6;
        private Label label5;
        private Button button_SetdBm;
        private TextBox textBox_SetdBm;
        private Button button_GetSettings;
        private Button button_PumpON;
        private Button button_PumpOFF;
        private Button button_Clear;
        private Button button_Conncet;
        private Button button_Refresh;
        private ComboBox comboBox2;
        private MyGroupBox myGroupBox2;
        private Button button_CurrentSet;
        private TextBox textBox_CurrentValue;
        private MyGroupBox myGroupBox3;
        private TextBox textBox6;
        private MyGroupBox myGroupBox4;
        private MyGroupBox myGroupBox5;
        private FolderBrowserDialog folderBrowserDialog1;
        private PictureBox pictureBox1;
        private MyGroupBox myGroupBox1;
        private ComboBox comboBox_Model;
        private MyGroupBox myGroupBox6;
        private Button button_NoOpticPwrLOSThresh;
        private Label label7;
        private Button button_OutputPwrLOSThresh;
        private Button button_InputPwrLOSThresh;
        private Label label4;
        private Label label3;
        private Label label1;
        private Label label10;
        private Label label8;
        private Label label9;
        private Button button_SetPumpCurrentThersh;
        private TextBox textBox_PumpCurrentThersh;
        private TextBox textBox_NoOpticPwrLOSThresh;
        private TextBox textBox_OutputPwrLOSThresh;
        private TextBox textBox_InputPwrLOSThresh;
        private Label label11;
        private Label label17;
        private Label label16;
        private Label label15;
        private Label label14;
        private Label label13;
        private Button button_factorySettings;
        private Button button_SetGain;
        private TextBox textBox_SetGain;
        private Label label_SetGain;
        private Button button_SetPumpTempThresh;
        private Button button_SetModulTempThresh;
        private Label label12;
        private TextBox textBox_PumpTempMaxThersh;
        private TextBox textBox_ModulTempMaxThersh;
        private TextBox textBox_PumpTempMinThersh;
        private TextBox textBox_ModulTempMinThersh;
        private MyGroupBox myGroupBox7;
        private TextBox textBox_Threshold2;
        private TextBox textBox_Threshold1;
        private TextBox textBox1EDFAC33;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem factoryModeToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Button button_calibration;
        private ComboBox comboBox_PowerUnits;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.textBox_Status = new System.Windows.Forms.TextBox();
            this.button_CurrentSet = new System.Windows.Forms.Button();
            this.button_GetSettings = new System.Windows.Forms.Button();
            this.textBox_CurrentValue = new System.Windows.Forms.TextBox();
            this.button_SetdBm = new System.Windows.Forms.Button();
            this.button_lockSettings = new System.Windows.Forms.Button();
            this.textBox_SetdBm = new System.Windows.Forms.TextBox();
            this.button_PumpOFF = new System.Windows.Forms.Button();
            this.button_Clear = new System.Windows.Forms.Button();
            this.button_PumpON = new System.Windows.Forms.Button();
            this.comboBox_Mode = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.button_Conncet = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.myGroupBox2 = new EDFA_NET6.MyGroupBox();
            this.myGroupBox3 = new EDFA_NET6.MyGroupBox();
            this.textBox6 = new System.Windows.Forms.TextBox();
            this.myGroupBox4 = new EDFA_NET6.MyGroupBox();
            this.comboBox_PowerUnits = new System.Windows.Forms.ComboBox();
            this.textBox1EDFAC33 = new System.Windows.Forms.TextBox();
            this.button_factorySettings = new System.Windows.Forms.Button();
            this.label_SetGain = new System.Windows.Forms.Label();
            this.button_SetGain = new System.Windows.Forms.Button();
            this.textBox_SetGain = new System.Windows.Forms.TextBox();
            this.myGroupBox5 = new EDFA_NET6.MyGroupBox();
            this.button_calibration = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.myGroupBox1 = new EDFA_NET6.MyGroupBox();
            this.comboBox_Model = new System.Windows.Forms.ComboBox();
            this.myGroupBox6 = new EDFA_NET6.MyGroupBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.textBox_NoOpticPwrLOSThresh = new System.Windows.Forms.TextBox();
            this.textBox_OutputPwrLOSThresh = new System.Windows.Forms.TextBox();
            this.textBox_InputPwrLOSThresh = new System.Windows.Forms.TextBox();
            this.button_SetPumpCurrentThersh = new System.Windows.Forms.Button();
            this.textBox_PumpCurrentThersh = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.button_SetPumpTempThresh = new System.Windows.Forms.Button();
            this.button_SetModulTempThresh = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.textBox_PumpTempMaxThersh = new System.Windows.Forms.TextBox();
            this.textBox_ModulTempMaxThersh = new System.Windows.Forms.TextBox();
            this.textBox_PumpTempMinThersh = new System.Windows.Forms.TextBox();
            this.textBox_ModulTempMinThersh = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.button_NoOpticPwrLOSThresh = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.button_OutputPwrLOSThresh = new System.Windows.Forms.Button();
            this.button_InputPwrLOSThresh = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.myGroupBox7 = new EDFA_NET6.MyGroupBox();
            this.textBox_Threshold2 = new System.Windows.Forms.TextBox();
            this.textBox_Threshold1 = new System.Windows.Forms.TextBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.factoryModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.myGroupBox2.SuspendLayout();
            this.myGroupBox3.SuspendLayout();
            this.myGroupBox4.SuspendLayout();
            this.myGroupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.myGroupBox1.SuspendLayout();
            this.myGroupBox6.SuspendLayout();
            this.myGroupBox7.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox_Status
            // 
            this.textBox_Status.BackColor = System.Drawing.Color.OldLace;
            this.textBox_Status.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_Status.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_Status.ForeColor = System.Drawing.Color.LightGray;
            this.textBox_Status.Location = new System.Drawing.Point(4, 21);
            this.textBox_Status.Multiline = true;
            this.textBox_Status.Name = "textBox_Status";
            this.textBox_Status.ReadOnly = true;
            this.textBox_Status.Size = new System.Drawing.Size(203, 343);
            this.textBox_Status.TabIndex = 1;
            // 
            // button_CurrentSet
            // 
            this.button_CurrentSet.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_CurrentSet.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_CurrentSet.Location = new System.Drawing.Point(379, 80);
            this.button_CurrentSet.Name = "button_CurrentSet";
            this.button_CurrentSet.Size = new System.Drawing.Size(44, 23);
            this.button_CurrentSet.TabIndex = 17;
            this.button_CurrentSet.Text = "Set";
            this.button_CurrentSet.UseVisualStyleBackColor = true;
            this.button_CurrentSet.Click += new System.EventHandler(this.button_CurrentSet_Click);
            // 
            // button_GetSettings
            // 
            this.button_GetSettings.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_GetSettings.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_GetSettings.Location = new System.Drawing.Point(17, 24);
            this.button_GetSettings.Name = "button_GetSettings";
            this.button_GetSettings.Size = new System.Drawing.Size(105, 23);
            this.button_GetSettings.TabIndex = 18;
            this.button_GetSettings.Text = "Check Settings";
            this.button_GetSettings.UseVisualStyleBackColor = true;
            this.button_GetSettings.Click += new System.EventHandler(this.button_GetSettings_Click);
            // 
            // textBox_CurrentValue
            // 
            this.textBox_CurrentValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_CurrentValue.Location = new System.Drawing.Point(298, 80);
            this.textBox_CurrentValue.Name = "textBox_CurrentValue";
            this.textBox_CurrentValue.Size = new System.Drawing.Size(74, 23);
            this.textBox_CurrentValue.TabIndex = 17;
            // 
            // button_SetdBm
            // 
            this.button_SetdBm.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_SetdBm.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_SetdBm.Location = new System.Drawing.Point(238, 80);
            this.button_SetdBm.Name = "button_SetdBm";
            this.button_SetdBm.Size = new System.Drawing.Size(46, 23);
            this.button_SetdBm.TabIndex = 7;
            this.button_SetdBm.Text = "Set";
            this.button_SetdBm.UseVisualStyleBackColor = true;
            this.button_SetdBm.Click += new System.EventHandler(this.button_SetdBm_Click);
            // 
            // button_lockSettings
            // 
            this.button_lockSettings.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_lockSettings.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_lockSettings.Location = new System.Drawing.Point(158, 122);
            this.button_lockSettings.Name = "button_lockSettings";
            this.button_lockSettings.Size = new System.Drawing.Size(265, 23);
            this.button_lockSettings.TabIndex = 5;
            this.button_lockSettings.Text = "Save Settings to Amplifier";
            this.button_lockSettings.UseVisualStyleBackColor = true;
            this.button_lockSettings.Click += new System.EventHandler(this.btn_lockSettings_Click);
            // 
            // textBox_SetdBm
            // 
            this.textBox_SetdBm.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_SetdBm.Location = new System.Drawing.Point(158, 80);
            this.textBox_SetdBm.Name = "textBox_SetdBm";
            this.textBox_SetdBm.Size = new System.Drawing.Size(74, 23);
            this.textBox_SetdBm.TabIndex = 12;
            // 
            // button_PumpOFF
            // 
            this.button_PumpOFF.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.button_PumpOFF.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_PumpOFF.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_PumpOFF.Location = new System.Drawing.Point(298, 24);
            this.button_PumpOFF.Name = "button_PumpOFF";
            this.button_PumpOFF.Size = new System.Drawing.Size(125, 23);
            this.button_PumpOFF.TabIndex = 26;
            this.button_PumpOFF.Text = "Pump OFF";
            this.button_PumpOFF.UseVisualStyleBackColor = false;
            this.button_PumpOFF.Click += new System.EventHandler(this.button_PumpOFF_Click);
            // 
            // button_Clear
            // 
            this.button_Clear.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_Clear.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_Clear.Location = new System.Drawing.Point(17, 122);
            this.button_Clear.Name = "button_Clear";
            this.button_Clear.Size = new System.Drawing.Size(105, 23);
            this.button_Clear.TabIndex = 27;
            this.button_Clear.Text = "Clear";
            this.button_Clear.UseVisualStyleBackColor = true;
            this.button_Clear.Click += new System.EventHandler(this.button_Clear_Click);
            // 
            // button_PumpON
            // 
            this.button_PumpON.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.button_PumpON.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_PumpON.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_PumpON.Location = new System.Drawing.Point(158, 24);
            this.button_PumpON.Name = "button_PumpON";
            this.button_PumpON.Size = new System.Drawing.Size(126, 23);
            this.button_PumpON.TabIndex = 25;
            this.button_PumpON.Text = "Pump ON";
            this.button_PumpON.UseVisualStyleBackColor = false;
            this.button_PumpON.Click += new System.EventHandler(this.button_PumpON_Click);
            // 
            // comboBox_Mode
            // 
            this.comboBox_Mode.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.comboBox_Mode.FormattingEnabled = true;
            this.comboBox_Mode.Location = new System.Drawing.Point(17, 80);
            this.comboBox_Mode.Name = "comboBox_Mode";
            this.comboBox_Mode.Size = new System.Drawing.Size(105, 23);
            this.comboBox_Mode.TabIndex = 10;
            this.comboBox_Mode.SelectedIndexChanged += new System.EventHandler(this.comboBox_Mode_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(316, 60);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(93, 15);
            this.label6.TabIndex = 9;
            this.label6.Text = "Set Current(mA)";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(177, 60);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(92, 15);
            this.label5.TabIndex = 8;
            this.label5.Text = "Set Power(dBm)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label2.ForeColor = System.Drawing.Color.LightGray;
            this.label2.Location = new System.Drawing.Point(27, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(84, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = "Control Mode:";
            // 
            // button_Conncet
            // 
            this.button_Conncet.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_Conncet.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_Conncet.Location = new System.Drawing.Point(195, 22);
            this.button_Conncet.Name = "button_Conncet";
            this.button_Conncet.Size = new System.Drawing.Size(90, 23);
            this.button_Conncet.TabIndex = 20;
            this.button_Conncet.Text = "Connect";
            this.button_Conncet.UseVisualStyleBackColor = true;
            this.button_Conncet.Click += new System.EventHandler(this.button_Conncet_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_Refresh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_Refresh.Location = new System.Drawing.Point(98, 22);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(90, 23);
            this.button_Refresh.TabIndex = 19;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // comboBox2
            // 
            this.comboBox2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new System.Drawing.Point(17, 21);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(69, 23);
            this.comboBox2.TabIndex = 19;
            // 
            // myGroupBox2
            // 
            this.myGroupBox2.BorderColor = System.Drawing.Color.LightGray;
            this.myGroupBox2.Controls.Add(this.textBox_Status);
            this.myGroupBox2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.myGroupBox2.ForeColor = System.Drawing.Color.LightGray;
            this.myGroupBox2.Location = new System.Drawing.Point(14, 127);
            this.myGroupBox2.Name = "myGroupBox2";
            this.myGroupBox2.Size = new System.Drawing.Size(215, 374);
            this.myGroupBox2.TabIndex = 33;
            this.myGroupBox2.TabStop = false;
            this.myGroupBox2.Text = "Monitor Status";
            // 
            // myGroupBox3
            // 
            this.myGroupBox3.BorderColor = System.Drawing.Color.LightGray;
            this.myGroupBox3.Controls.Add(this.textBox6);
            this.myGroupBox3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.myGroupBox3.ForeColor = System.Drawing.Color.LightGray;
            this.myGroupBox3.Location = new System.Drawing.Point(235, 289);
            this.myGroupBox3.Name = "myGroupBox3";
            this.myGroupBox3.Size = new System.Drawing.Size(461, 212);
            this.myGroupBox3.TabIndex = 2;
            this.myGroupBox3.TabStop = false;
            this.myGroupBox3.Text = "Command Log";
            // 
            // textBox6
            // 
            this.textBox6.BackColor = System.Drawing.SystemColors.Window;
            this.textBox6.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox6.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox6.ForeColor = System.Drawing.Color.LightGray;
            this.textBox6.Location = new System.Drawing.Point(4, 19);
            this.textBox6.Multiline = true;
            this.textBox6.Name = "textBox6";
            this.textBox6.ReadOnly = true;
            this.textBox6.Size = new System.Drawing.Size(449, 183);
            this.textBox6.TabIndex = 29;
            // 
            // myGroupBox4
            // 
            this.myGroupBox4.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.myGroupBox4.BorderColor = System.Drawing.Color.LightGray;
            this.myGroupBox4.Controls.Add(this.comboBox_PowerUnits);
            this.myGroupBox4.Controls.Add(this.textBox1EDFAC33);
            this.myGroupBox4.Controls.Add(this.button_factorySettings);
            this.myGroupBox4.Controls.Add(this.label_SetGain);
            this.myGroupBox4.Controls.Add(this.button_SetGain);
            this.myGroupBox4.Controls.Add(this.textBox_SetGain);
            this.myGroupBox4.Controls.Add(this.button_CurrentSet);
            this.myGroupBox4.Controls.Add(this.button_GetSettings);
            this.myGroupBox4.Controls.Add(this.label2);
            this.myGroupBox4.Controls.Add(this.textBox_CurrentValue);
            this.myGroupBox4.Controls.Add(this.label5);
            this.myGroupBox4.Controls.Add(this.button_SetdBm);
            this.myGroupBox4.Controls.Add(this.label6);
            this.myGroupBox4.Controls.Add(this.button_lockSettings);
            this.myGroupBox4.Controls.Add(this.comboBox_Mode);
            this.myGroupBox4.Controls.Add(this.textBox_SetdBm);
            this.myGroupBox4.Controls.Add(this.button_PumpON);
            this.myGroupBox4.Controls.Add(this.button_PumpOFF);
            this.myGroupBox4.Controls.Add(this.button_Clear);
            this.myGroupBox4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.myGroupBox4.ForeColor = System.Drawing.Color.LightGray;
            this.myGroupBox4.Location = new System.Drawing.Point(235, 127);
            this.myGroupBox4.Name = "myGroupBox4";
            this.myGroupBox4.Size = new System.Drawing.Size(461, 159);
            this.myGroupBox4.TabIndex = 34;
            this.myGroupBox4.TabStop = false;
            this.myGroupBox4.Text = "Set Amplifier Parameters";
            // 
            // comboBox_PowerUnits
            // 
            this.comboBox_PowerUnits.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.comboBox_PowerUnits.FormattingEnabled = true;
            this.comboBox_PowerUnits.Items.AddRange(new object[] {
            "dBm",
            "mW"});
            this.comboBox_PowerUnits.Location = new System.Drawing.Point(238, 53);
            this.comboBox_PowerUnits.Name = "comboBox_PowerUnits";
            this.comboBox_PowerUnits.Size = new System.Drawing.Size(46, 21);
            this.comboBox_PowerUnits.TabIndex = 33;
            this.comboBox_PowerUnits.SelectedIndexChanged += new System.EventHandler(this.comboBox_PowerUnits_SelectedIndexChanged);
            // 
            // textBox1EDFAC33
            // 
            this.textBox1EDFAC33.Enabled = false;
            this.textBox1EDFAC33.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox1EDFAC33.Location = new System.Drawing.Point(17, 80);
            this.textBox1EDFAC33.Name = "textBox1EDFAC33";
            this.textBox1EDFAC33.Size = new System.Drawing.Size(105, 23);
            this.textBox1EDFAC33.TabIndex = 32;
            this.textBox1EDFAC33.Text = "Power control";
            this.textBox1EDFAC33.Visible = false;
            // 
            // button_factorySettings
            // 
            this.button_factorySettings.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_factorySettings.Location = new System.Drawing.Point(298, 80);
            this.button_factorySettings.Name = "button_factorySettings";
            this.button_factorySettings.Size = new System.Drawing.Size(125, 23);
            this.button_factorySettings.TabIndex = 31;
            this.button_factorySettings.Text = "Restore";
            this.button_factorySettings.UseVisualStyleBackColor = true;
            this.button_factorySettings.Click += new System.EventHandler(this.button_factorySettings_Click);
            // 
            // label_SetGain
            // 
            this.label_SetGain.AutoSize = true;
            this.label_SetGain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.label_SetGain.ForeColor = System.Drawing.Color.Black;
            this.label_SetGain.Location = new System.Drawing.Point(178, 104);
            this.label_SetGain.Name = "label_SetGain";
            this.label_SetGain.Size = new System.Drawing.Size(72, 15);
            this.label_SetGain.TabIndex = 30;
            this.label_SetGain.Text = "Set Gain(dB)";
            // 
            // button_SetGain
            // 
            this.button_SetGain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_SetGain.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_SetGain.Location = new System.Drawing.Point(238, 122);
            this.button_SetGain.Name = "button_SetGain";
            this.button_SetGain.Size = new System.Drawing.Size(46, 23);
            this.button_SetGain.TabIndex = 29;
            this.button_SetGain.Text = "Set";
            this.button_SetGain.UseVisualStyleBackColor = true;
            this.button_SetGain.Click += new System.EventHandler(this.button_SetGain_Click);
            // 
            // textBox_SetGain
            // 
            this.textBox_SetGain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_SetGain.Location = new System.Drawing.Point(158, 122);
            this.textBox_SetGain.Name = "textBox_SetGain";
            this.textBox_SetGain.Size = new System.Drawing.Size(74, 23);
            this.textBox_SetGain.TabIndex = 28;
            // 
            // myGroupBox5
            // 
            this.myGroupBox5.BackColor = System.Drawing.Color.Silver;
            this.myGroupBox5.BorderColor = System.Drawing.Color.LightGray;
            this.myGroupBox5.Controls.Add(this.button_calibration);
            this.myGroupBox5.Controls.Add(this.button_Conncet);
            this.myGroupBox5.Controls.Add(this.comboBox2);
            this.myGroupBox5.Controls.Add(this.button_Refresh);
            this.myGroupBox5.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.myGroupBox5.ForeColor = System.Drawing.Color.LightGray;
            this.myGroupBox5.Location = new System.Drawing.Point(235, 70);
            this.myGroupBox5.Name = "myGroupBox5";
            this.myGroupBox5.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.myGroupBox5.Size = new System.Drawing.Size(461, 51);
            this.myGroupBox5.TabIndex = 35;
            this.myGroupBox5.TabStop = false;
            this.myGroupBox5.Text = "Connect to Amplifier";
            // 
            // button_calibration
            // 
            this.button_calibration.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_calibration.ForeColor = System.Drawing.Color.Black;
            this.button_calibration.Location = new System.Drawing.Point(363, 22);
            this.button_calibration.Name = "button_calibration";
            this.button_calibration.Size = new System.Drawing.Size(90, 23);
            this.button_calibration.TabIndex = 21;
            this.button_calibration.Text = "Calibration";
            this.button_calibration.UseVisualStyleBackColor = true;
            this.button_calibration.Visible = false;
            this.button_calibration.Click += new System.EventHandler(this.button_calibration_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 24);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(149, 42);
            this.pictureBox1.TabIndex = 30;
            this.pictureBox1.TabStop = false;
            // 
            // myGroupBox1
            // 
            this.myGroupBox1.BorderColor = System.Drawing.Color.LightGray;
            this.myGroupBox1.Controls.Add(this.comboBox_Model);
            this.myGroupBox1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.myGroupBox1.ForeColor = System.Drawing.Color.LightGray;
            this.myGroupBox1.Location = new System.Drawing.Point(14, 69);
            this.myGroupBox1.Name = "myGroupBox1";
            this.myGroupBox1.Size = new System.Drawing.Size(215, 52);
            this.myGroupBox1.TabIndex = 36;
            this.myGroupBox1.TabStop = false;
            this.myGroupBox1.Text = "Choose Device Model";
            // 
            // comboBox_Model
            // 
            this.comboBox_Model.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.comboBox_Model.FormattingEnabled = true;
            this.comboBox_Model.Location = new System.Drawing.Point(6, 21);
            this.comboBox_Model.Name = "comboBox_Model";
            this.comboBox_Model.Size = new System.Drawing.Size(203, 23);
            this.comboBox_Model.TabIndex = 0;
            this.comboBox_Model.SelectedIndexChanged += new System.EventHandler(this.comboBox_Model_SelectedIndexChanged);
            // 
            // myGroupBox6
            // 
            this.myGroupBox6.BorderColor = System.Drawing.Color.LightGray;
            this.myGroupBox6.Controls.Add(this.label17);
            this.myGroupBox6.Controls.Add(this.label16);
            this.myGroupBox6.Controls.Add(this.label15);
            this.myGroupBox6.Controls.Add(this.label14);
            this.myGroupBox6.Controls.Add(this.label13);
            this.myGroupBox6.Controls.Add(this.label11);
            this.myGroupBox6.Controls.Add(this.textBox_NoOpticPwrLOSThresh);
            this.myGroupBox6.Controls.Add(this.textBox_OutputPwrLOSThresh);
            this.myGroupBox6.Controls.Add(this.textBox_InputPwrLOSThresh);
            this.myGroupBox6.Controls.Add(this.button_SetPumpCurrentThersh);
            this.myGroupBox6.Controls.Add(this.textBox_PumpCurrentThersh);
            this.myGroupBox6.Controls.Add(this.label9);
            this.myGroupBox6.Controls.Add(this.button_SetPumpTempThresh);
            this.myGroupBox6.Controls.Add(this.button_SetModulTempThresh);
            this.myGroupBox6.Controls.Add(this.label12);
            this.myGroupBox6.Controls.Add(this.textBox_PumpTempMaxThersh);
            this.myGroupBox6.Controls.Add(this.textBox_ModulTempMaxThersh);
            this.myGroupBox6.Controls.Add(this.textBox_PumpTempMinThersh);
            this.myGroupBox6.Controls.Add(this.textBox_ModulTempMinThersh);
            this.myGroupBox6.Controls.Add(this.label10);
            this.myGroupBox6.Controls.Add(this.label8);
            this.myGroupBox6.Controls.Add(this.button_NoOpticPwrLOSThresh);
            this.myGroupBox6.Controls.Add(this.label7);
            this.myGroupBox6.Controls.Add(this.button_OutputPwrLOSThresh);
            this.myGroupBox6.Controls.Add(this.button_InputPwrLOSThresh);
            this.myGroupBox6.Controls.Add(this.label4);
            this.myGroupBox6.Controls.Add(this.label3);
            this.myGroupBox6.Controls.Add(this.label1);
            this.myGroupBox6.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.myGroupBox6.ForeColor = System.Drawing.Color.LightGray;
            this.myGroupBox6.Location = new System.Drawing.Point(14, 506);
            this.myGroupBox6.Name = "myGroupBox6";
            this.myGroupBox6.Size = new System.Drawing.Size(682, 115);
            this.myGroupBox6.TabIndex = 37;
            this.myGroupBox6.TabStop = false;
            this.myGroupBox6.Text = "Threshold settings";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(577, 23);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(33, 15);
            this.label17.TabIndex = 48;
            this.label17.Text = "dBm";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(577, 53);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(33, 15);
            this.label16.TabIndex = 47;
            this.label16.Text = "dBm";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(577, 85);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(33, 15);
            this.label15.TabIndex = 46;
            this.label15.Text = "dBm";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(266, 85);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(26, 15);
            this.label14.TabIndex = 45;
            this.label14.Text = "mA";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(267, 53);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(19, 15);
            this.label13.TabIndex = 44;
            this.label13.Text = "°C";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(267, 23);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(19, 15);
            this.label11.TabIndex = 43;
            this.label11.Text = "°C";
            // 
            // textBox_NoOpticPwrLOSThresh
            // 
            this.textBox_NoOpticPwrLOSThresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_NoOpticPwrLOSThresh.Location = new System.Drawing.Point(543, 81);
            this.textBox_NoOpticPwrLOSThresh.Name = "textBox_NoOpticPwrLOSThresh";
            this.textBox_NoOpticPwrLOSThresh.Size = new System.Drawing.Size(33, 23);
            this.textBox_NoOpticPwrLOSThresh.TabIndex = 42;
            // 
            // textBox_OutputPwrLOSThresh
            // 
            this.textBox_OutputPwrLOSThresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_OutputPwrLOSThresh.Location = new System.Drawing.Point(543, 49);
            this.textBox_OutputPwrLOSThresh.Name = "textBox_OutputPwrLOSThresh";
            this.textBox_OutputPwrLOSThresh.Size = new System.Drawing.Size(33, 23);
            this.textBox_OutputPwrLOSThresh.TabIndex = 41;
            // 
            // textBox_InputPwrLOSThresh
            // 
            this.textBox_InputPwrLOSThresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_InputPwrLOSThresh.Location = new System.Drawing.Point(543, 20);
            this.textBox_InputPwrLOSThresh.Name = "textBox_InputPwrLOSThresh";
            this.textBox_InputPwrLOSThresh.Size = new System.Drawing.Size(33, 23);
            this.textBox_InputPwrLOSThresh.TabIndex = 40;
            // 
            // button_SetPumpCurrentThersh
            // 
            this.button_SetPumpCurrentThersh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_SetPumpCurrentThersh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_SetPumpCurrentThersh.Location = new System.Drawing.Point(291, 81);
            this.button_SetPumpCurrentThersh.Name = "button_SetPumpCurrentThersh";
            this.button_SetPumpCurrentThersh.Size = new System.Drawing.Size(46, 23);
            this.button_SetPumpCurrentThersh.TabIndex = 39;
            this.button_SetPumpCurrentThersh.Text = "Set";
            this.button_SetPumpCurrentThersh.UseVisualStyleBackColor = true;
            this.button_SetPumpCurrentThersh.Click += new System.EventHandler(this.button_SetPumpCurrentThersh_Click);
            // 
            // textBox_PumpCurrentThersh
            // 
            this.textBox_PumpCurrentThersh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_PumpCurrentThersh.Location = new System.Drawing.Point(183, 81);
            this.textBox_PumpCurrentThersh.Name = "textBox_PumpCurrentThersh";
            this.textBox_PumpCurrentThersh.Size = new System.Drawing.Size(82, 23);
            this.textBox_PumpCurrentThersh.TabIndex = 38;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(34, 85);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(143, 15);
            this.label9.TabIndex = 37;
            this.label9.Text = "Pump Current Threshold";
            // 
            // button_SetPumpTempThresh
            // 
            this.button_SetPumpTempThresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_SetPumpTempThresh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_SetPumpTempThresh.Location = new System.Drawing.Point(291, 49);
            this.button_SetPumpTempThresh.Name = "button_SetPumpTempThresh";
            this.button_SetPumpTempThresh.Size = new System.Drawing.Size(46, 23);
            this.button_SetPumpTempThresh.TabIndex = 36;
            this.button_SetPumpTempThresh.Text = "Set";
            this.button_SetPumpTempThresh.UseVisualStyleBackColor = true;
            this.button_SetPumpTempThresh.Click += new System.EventHandler(this.button_SetPumpTempThresh_Click);
            // 
            // button_SetModulTempThresh
            // 
            this.button_SetModulTempThresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_SetModulTempThresh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_SetModulTempThresh.Location = new System.Drawing.Point(291, 20);
            this.button_SetModulTempThresh.Name = "button_SetModulTempThresh";
            this.button_SetModulTempThresh.Size = new System.Drawing.Size(46, 23);
            this.button_SetModulTempThresh.TabIndex = 35;
            this.button_SetModulTempThresh.Text = "Set";
            this.button_SetModulTempThresh.UseVisualStyleBackColor = true;
            this.button_SetModulTempThresh.Click += new System.EventHandler(this.button_SetModulTempThresh_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(219, 52);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(12, 15);
            this.label12.TabIndex = 34;
            this.label12.Text = "-";
            // 
            // textBox_PumpTempMaxThersh
            // 
            this.textBox_PumpTempMaxThersh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_PumpTempMaxThersh.Location = new System.Drawing.Point(232, 49);
            this.textBox_PumpTempMaxThersh.Name = "textBox_PumpTempMaxThersh";
            this.textBox_PumpTempMaxThersh.Size = new System.Drawing.Size(33, 23);
            this.textBox_PumpTempMaxThersh.TabIndex = 33;
            // 
            // textBox_ModulTempMaxThersh
            // 
            this.textBox_ModulTempMaxThersh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_ModulTempMaxThersh.Location = new System.Drawing.Point(232, 20);
            this.textBox_ModulTempMaxThersh.Name = "textBox_ModulTempMaxThersh";
            this.textBox_ModulTempMaxThersh.Size = new System.Drawing.Size(33, 23);
            this.textBox_ModulTempMaxThersh.TabIndex = 32;
            // 
            // textBox_PumpTempMinThersh
            // 
            this.textBox_PumpTempMinThersh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_PumpTempMinThersh.Location = new System.Drawing.Point(183, 49);
            this.textBox_PumpTempMinThersh.Name = "textBox_PumpTempMinThersh";
            this.textBox_PumpTempMinThersh.Size = new System.Drawing.Size(33, 23);
            this.textBox_PumpTempMinThersh.TabIndex = 31;
            // 
            // textBox_ModulTempMinThersh
            // 
            this.textBox_ModulTempMinThersh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_ModulTempMinThersh.Location = new System.Drawing.Point(183, 20);
            this.textBox_ModulTempMinThersh.Name = "textBox_ModulTempMinThersh";
            this.textBox_ModulTempMinThersh.Size = new System.Drawing.Size(33, 23);
            this.textBox_ModulTempMinThersh.TabIndex = 30;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(46, 53);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(131, 15);
            this.label10.TabIndex = 26;
            this.label10.Text = "Pump Temp Threshold";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(36, 23);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(141, 15);
            this.label8.TabIndex = 22;
            this.label8.Text = "Module Temp Threshold";
            // 
            // button_NoOpticPwrLOSThresh
            // 
            this.button_NoOpticPwrLOSThresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_NoOpticPwrLOSThresh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_NoOpticPwrLOSThresh.Location = new System.Drawing.Point(609, 81);
            this.button_NoOpticPwrLOSThresh.Name = "button_NoOpticPwrLOSThresh";
            this.button_NoOpticPwrLOSThresh.Size = new System.Drawing.Size(46, 23);
            this.button_NoOpticPwrLOSThresh.TabIndex = 21;
            this.button_NoOpticPwrLOSThresh.Text = "Set";
            this.button_NoOpticPwrLOSThresh.UseVisualStyleBackColor = true;
            this.button_NoOpticPwrLOSThresh.Click += new System.EventHandler(this.button_NoOpticPwrLOSThresh_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(366, 85);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(162, 15);
            this.label7.TabIndex = 20;
            this.label7.Text = "No Optical Power Threshold";
            // 
            // button_OutputPwrLOSThresh
            // 
            this.button_OutputPwrLOSThresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_OutputPwrLOSThresh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_OutputPwrLOSThresh.Location = new System.Drawing.Point(609, 49);
            this.button_OutputPwrLOSThresh.Name = "button_OutputPwrLOSThresh";
            this.button_OutputPwrLOSThresh.Size = new System.Drawing.Size(46, 23);
            this.button_OutputPwrLOSThresh.TabIndex = 19;
            this.button_OutputPwrLOSThresh.Text = "Set";
            this.button_OutputPwrLOSThresh.UseVisualStyleBackColor = true;
            this.button_OutputPwrLOSThresh.Click += new System.EventHandler(this.button_OutputPwrLOSThresh_Click);
            // 
            // button_InputPwrLOSThresh
            // 
            this.button_InputPwrLOSThresh.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.button_InputPwrLOSThresh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_InputPwrLOSThresh.Location = new System.Drawing.Point(609, 20);
            this.button_InputPwrLOSThresh.Name = "button_InputPwrLOSThresh";
            this.button_InputPwrLOSThresh.Size = new System.Drawing.Size(46, 23);
            this.button_InputPwrLOSThresh.TabIndex = 18;
            this.button_InputPwrLOSThresh.Text = "Set";
            this.button_InputPwrLOSThresh.UseVisualStyleBackColor = true;
            this.button_InputPwrLOSThresh.Click += new System.EventHandler(this.button_InputPwrLOSThresh_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(359, 53);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(169, 15);
            this.label4.TabIndex = 17;
            this.label4.Text = "Output Power LOS Threshold";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(369, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(159, 15);
            this.label3.TabIndex = 16;
            this.label3.Text = "Input Power LOS Threshold";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(219, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(12, 15);
            this.label1.TabIndex = 15;
            this.label1.Text = "-";
            // 
            // myGroupBox7
            // 
            this.myGroupBox7.BorderColor = System.Drawing.Color.LightGray;
            this.myGroupBox7.Controls.Add(this.textBox_Threshold2);
            this.myGroupBox7.Controls.Add(this.textBox_Threshold1);
            this.myGroupBox7.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.myGroupBox7.ForeColor = System.Drawing.Color.LightGray;
            this.myGroupBox7.Location = new System.Drawing.Point(13, 526);
            this.myGroupBox7.Name = "myGroupBox7";
            this.myGroupBox7.Size = new System.Drawing.Size(683, 105);
            this.myGroupBox7.TabIndex = 49;
            this.myGroupBox7.TabStop = false;
            this.myGroupBox7.Text = "Threshold settings";
            // 
            // textBox_Threshold2
            // 
            this.textBox_Threshold2.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.textBox_Threshold2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_Threshold2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_Threshold2.ForeColor = System.Drawing.Color.LightGray;
            this.textBox_Threshold2.Location = new System.Drawing.Point(355, 15);
            this.textBox_Threshold2.Multiline = true;
            this.textBox_Threshold2.Name = "textBox_Threshold2";
            this.textBox_Threshold2.ReadOnly = true;
            this.textBox_Threshold2.Size = new System.Drawing.Size(265, 89);
            this.textBox_Threshold2.TabIndex = 51;
            // 
            // textBox_Threshold1
            // 
            this.textBox_Threshold1.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.textBox_Threshold1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_Threshold1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.textBox_Threshold1.ForeColor = System.Drawing.Color.LightGray;
            this.textBox_Threshold1.Location = new System.Drawing.Point(63, 15);
            this.textBox_Threshold1.Multiline = true;
            this.textBox_Threshold1.Name = "textBox_Threshold1";
            this.textBox_Threshold1.ReadOnly = true;
            this.textBox_Threshold1.Size = new System.Drawing.Size(262, 89);
            this.textBox_Threshold1.TabIndex = 50;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(705, 24);
            this.menuStrip1.TabIndex = 50;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.factoryModeToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.ForeColor = System.Drawing.Color.Silver;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            this.fileToolStripMenuItem.DropDownClosed += new System.EventHandler(this.fileToolStripMenuItem_DropDownClosed);
            this.fileToolStripMenuItem.DropDownOpened += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpened);
            // 
            // factoryModeToolStripMenuItem
            // 
            this.factoryModeToolStripMenuItem.Name = "factoryModeToolStripMenuItem";
            this.factoryModeToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.factoryModeToolStripMenuItem.Text = "Factory Mode";
            this.factoryModeToolStripMenuItem.Click += new System.EventHandler(this.factoryModeToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // Form1
            // 
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(705, 666);
            this.Controls.Add(this.myGroupBox2);
            this.Controls.Add(this.myGroupBox7);
            this.Controls.Add(this.myGroupBox6);
            this.Controls.Add(this.myGroupBox1);
            this.Controls.Add(this.myGroupBox5);
            this.Controls.Add(this.myGroupBox4);
            this.Controls.Add(this.myGroupBox3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Form1";
            this.Text = "EDFA GUI V3.0";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.myGroupBox2.ResumeLayout(false);
            this.myGroupBox2.PerformLayout();
            this.myGroupBox3.ResumeLayout(false);
            this.myGroupBox3.PerformLayout();
            this.myGroupBox4.ResumeLayout(false);
            this.myGroupBox4.PerformLayout();
            this.myGroupBox5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.myGroupBox1.ResumeLayout(false);
            this.myGroupBox6.ResumeLayout(false);
            this.myGroupBox6.PerformLayout();
            this.myGroupBox7.ResumeLayout(false);
            this.myGroupBox7.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
