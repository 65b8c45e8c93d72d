/*
 * Factory-mode login: the right password raises LoginSuccessfulEvent with this form as sender;
 * a wrong or empty one is said on the form and raises nothing.
 */
namespace EDFA_NET6.Forms
{
    public class LoginForm : Form
    {
        private const string FactoryPassword = "factory";

        private Label label_Password;
        private TextBox textBox_Password;
        private Button button_Login;
        private Label label_Message;

        /// <summary>
        /// Raised only for the right password. The form never closes itself, so the subscriber
        /// decides what follows. It gets the form as sender.
        /// </summary>
        public event EventHandler LoginSuccessfulEvent;

        public LoginForm()
        {
            InitializeComponent();
        }

        private void button_Login_Click(object sender, EventArgs e)
        {
            if (textBox_Password.Text == "")
            {
                label_Message.Text = "Field is empty";
                return;
            }
            // The comparison is exact and case-sensitive, so "Factory" is refused. Only a wrong
            // entry clears the box; an empty one has nothing to clear.
            if (textBox_Password.Text != FactoryPassword)
            {
                label_Message.Text = "Wrong password";
                textBox_Password.Clear();
                return;
            }
            // With no subscriber attached, the null-conditional call does nothing and the click
            // has no visible effect.
            LoginSuccessfulEvent?.Invoke(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.label_Password = new System.Windows.Forms.Label();
            this.textBox_Password = new System.Windows.Forms.TextBox();
            this.button_Login = new System.Windows.Forms.Button();
            this.label_Message = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_Password
            // 
            this.label_Password.AutoSize = true;
            this.label_Password.Location = new System.Drawing.Point(12, 15);
            this.label_Password.Name = "label_Password";
            this.label_Password.Text = "Password";
            // 
            // textBox_Password
            // 
            this.textBox_Password.Location = new System.Drawing.Point(85, 12);
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.PasswordChar = '*';
            this.textBox_Password.Size = new System.Drawing.Size(150, 23);
            this.textBox_Password.TabIndex = 0;
            // 
            // button_Login
            // 
            this.button_Login.Location = new System.Drawing.Point(160, 45);
            this.button_Login.Name = "button_Login";
            this.button_Login.Size = new System.Drawing.Size(75, 25);
            this.button_Login.TabIndex = 1;
            this.button_Login.Text = "Login";
            this.button_Login.UseVisualStyleBackColor = true;
            this.button_Login.Click += new System.EventHandler(this.button_Login_Click);
            // 
            // label_Message
            // 
            this.label_Message.AutoSize = true;
            this.label_Message.ForeColor = System.Drawing.Color.Red;
            this.label_Message.Location = new System.Drawing.Point(12, 50);
            this.label_Message.Name = "label_Message";
            // 
            // LoginForm
            // 
            this.AcceptButton = this.button_Login;
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(250, 82);
            this.Controls.Add(this.label_Password);
            this.Controls.Add(this.textBox_Password);
            this.Controls.Add(this.button_Login);
            this.Controls.Add(this.label_Message);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Factory Mode";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
