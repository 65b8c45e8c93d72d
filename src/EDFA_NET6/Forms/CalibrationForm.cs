/*
 * Calibration window: sets the coefficients a, b and c of y = a*x^2 + b*x + c, which the
 * EDFA-M/PM driver applies to its power set-points and readings (see BaseAmplifier.SetCalibration).
 */
using EDFA_LP;

namespace EDFA_NET6.Forms
{
    /// <summary>
    /// Answers each driver frame from the shared Amplifier state. A length byte of 0x02 marks a set
    /// command: Set applies it and the frame comes back unchanged, or null for an unknown command.
    /// Other commands are queries: their replies are built by Frame and PutBig or PutText, then
    /// closed by Checked.
    /// </summary>
    public class CalibrationForm : Form
    {
        private Label label_a;
        private Label label_b;
        private Label label_c;
        private TextBox textBox_a;
        private TextBox textBox_b;
        private TextBox textBox_c;
        private Button button_SetCalibration;
        private Label label_Message;

        public CalibrationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The checks run in order, so only the first problem is shown. A failed click leaves the
        /// previous coefficients in place.
        /// </summary>
        private void button_SetCalibration_Click(object sender, EventArgs e)
        {
            if (textBox_a.Text == "" || textBox_b.Text == "" || textBox_c.Text == "")
            {
                label_Message.Text = "Field is empty";
                return;
            }
            // This parse uses the current culture, unlike XmlParser, which reads the same
            // coefficients with the invariant culture. The || stops at the first box that does not
            // parse, so the later boxes are not read.
            if (!float.TryParse(textBox_a.Text, out var a) || !float.TryParse(textBox_b.Text, out var b) || !float.TryParse(textBox_c.Text, out var c))
            {
                label_Message.Text = "The field should contain only number value";
                return;
            }
            // SetCalibration is static, so the coefficients go to the class rather than to an
            // amplifier object given to this form.
            BaseAmplifier.SetCalibration(a, b, c);
            label_Message.Text = "Set Calibration: Success";
        }

        private void InitializeComponent()
        {
            this.label_a = new System.Windows.Forms.Label();
            this.label_b = new System.Windows.Forms.Label();
            this.label_c = new System.Windows.Forms.Label();
            this.textBox_a = new System.Windows.Forms.TextBox();
            this.textBox_b = new System.Windows.Forms.TextBox();
            this.textBox_c = new System.Windows.Forms.TextBox();
            this.button_SetCalibration = new System.Windows.Forms.Button();
            this.label_Message = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_a, label_b, label_c
            // 
            this.label_a.AutoSize = true;
            this.label_a.Location = new System.Drawing.Point(12, 15);
            this.label_a.Name = "label_a";
            this.label_a.Text = "a";
            this.label_b.AutoSize = true;
            this.label_b.Location = new System.Drawing.Point(12, 44);
            this.label_b.Name = "label_b";
            this.label_b.Text = "b";
            this.label_c.AutoSize = true;
            this.label_c.Location = new System.Drawing.Point(12, 73);
            this.label_c.Name = "label_c";
            this.label_c.Text = "c";
            // 
            // textBox_a, textBox_b, textBox_c
            // 
            this.textBox_a.Location = new System.Drawing.Point(35, 12);
            this.textBox_a.Name = "textBox_a";
            this.textBox_a.Size = new System.Drawing.Size(120, 23);
            this.textBox_a.TabIndex = 0;
            this.textBox_b.Location = new System.Drawing.Point(35, 41);
            this.textBox_b.Name = "textBox_b";
            this.textBox_b.Size = new System.Drawing.Size(120, 23);
            this.textBox_b.TabIndex = 1;
            this.textBox_c.Location = new System.Drawing.Point(35, 70);
            this.textBox_c.Name = "textBox_c";
            this.textBox_c.Size = new System.Drawing.Size(120, 23);
            this.textBox_c.TabIndex = 2;
            // 
            // button_SetCalibration
            // 
            this.button_SetCalibration.Location = new System.Drawing.Point(165, 69);
            this.button_SetCalibration.Name = "button_SetCalibration";
            this.button_SetCalibration.Size = new System.Drawing.Size(75, 25);
            this.button_SetCalibration.TabIndex = 3;
            this.button_SetCalibration.Text = "Set";
            this.button_SetCalibration.UseVisualStyleBackColor = true;
            this.button_SetCalibration.Click += new System.EventHandler(this.button_SetCalibration_Click);
            // 
            // label_Message
            // 
            this.label_Message.AutoSize = true;
            this.label_Message.Location = new System.Drawing.Point(12, 104);
            this.label_Message.Name = "label_Message";
            // 
            // CalibrationForm
            // 
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(255, 130);
            this.Controls.Add(this.label_a);
            this.Controls.Add(this.label_b);
            this.Controls.Add(this.label_c);
            this.Controls.Add(this.textBox_a);
            this.Controls.Add(this.textBox_b);
            this.Controls.Add(this.textBox_c);
            this.Controls.Add(this.button_SetCalibration);
            this.Controls.Add(this.label_Message);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CalibrationForm";
            this.Text = "Calibration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
