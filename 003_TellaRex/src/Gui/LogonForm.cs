/*
 * Gathers name, first name, password, server name, server URL and a sync flag, then passes them
 * unchanged to MainForm.Login. The form closes only when Login returns without throwing; otherwise
 * the exception text is shown and the entries stay for another try. Enter triggers login and
 * Escape triggers cancel through AcceptButton and CancelButton.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace TellaRex.Gui
{
    /// <summary>
    /// Logon mask: one field per argument of MainForm.Login. The server fields start with the
    /// settings ServerName and ServerUrl.
    /// </summary>
    public class LogonForm : Form
    {
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtBxName;
        private System.Windows.Forms.Label lblFirstName;
        private System.Windows.Forms.TextBox txtBxFirstName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtBxPassword;
        private System.Windows.Forms.Label lblServerName;
        private System.Windows.Forms.TextBox txtBxServerName;
        private System.Windows.Forms.Label lblServerUrl;
        private System.Windows.Forms.TextBox txtBxServerUrl;
        private System.Windows.Forms.CheckBox chkBxServerSync;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Button btnCancel;

        // Form that receives the login
        private MainForm mMainForm;

        /// <summary>
        /// Visual initializations
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.txtBxName = new System.Windows.Forms.TextBox();
            this.lblFirstName = new System.Windows.Forms.Label();
            this.txtBxFirstName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtBxPassword = new System.Windows.Forms.TextBox();
            this.lblServerName = new System.Windows.Forms.Label();
            this.txtBxServerName = new System.Windows.Forms.TextBox();
            this.lblServerUrl = new System.Windows.Forms.Label();
            this.txtBxServerUrl = new System.Windows.Forms.TextBox();
            this.chkBxServerSync = new System.Windows.Forms.CheckBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(3, 6);
            this.lblName.Size = new System.Drawing.Size(84, 20);
            this.lblName.Text = "Name:";
            // 
            // txtBxName
            // 
            this.txtBxName.Location = new System.Drawing.Point(90, 3);
            this.txtBxName.Size = new System.Drawing.Size(147, 21);
            this.txtBxName.TabIndex = 0;
            // 
            // lblFirstName
            // 
            this.lblFirstName.Location = new System.Drawing.Point(3, 33);
            this.lblFirstName.Size = new System.Drawing.Size(84, 20);
            this.lblFirstName.Text = "First name:";
            // 
            // txtBxFirstName
            // 
            this.txtBxFirstName.Location = new System.Drawing.Point(90, 30);
            this.txtBxFirstName.Size = new System.Drawing.Size(147, 21);
            this.txtBxFirstName.TabIndex = 1;
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(3, 60);
            this.lblPassword.Size = new System.Drawing.Size(84, 20);
            this.lblPassword.Text = "Password:";
            // 
            // txtBxPassword
            // 
            this.txtBxPassword.Location = new System.Drawing.Point(90, 57);
            this.txtBxPassword.PasswordChar = '*';
            this.txtBxPassword.Size = new System.Drawing.Size(147, 21);
            this.txtBxPassword.TabIndex = 2;
            // 
            // lblServerName
            // 
            this.lblServerName.Location = new System.Drawing.Point(3, 87);
            this.lblServerName.Size = new System.Drawing.Size(84, 20);
            this.lblServerName.Text = "Server:";
            // 
            // txtBxServerName
            // 
            this.txtBxServerName.Location = new System.Drawing.Point(90, 84);
            this.txtBxServerName.Size = new System.Drawing.Size(147, 21);
            this.txtBxServerName.TabIndex = 3;
            // 
            // lblServerUrl
            // 
            this.lblServerUrl.Location = new System.Drawing.Point(3, 114);
            this.lblServerUrl.Size = new System.Drawing.Size(84, 20);
            this.lblServerUrl.Text = "Server URL:";
            // 
            // txtBxServerUrl
            // 
            this.txtBxServerUrl.Location = new System.Drawing.Point(90, 111);
            this.txtBxServerUrl.Size = new System.Drawing.Size(147, 21);
            this.txtBxServerUrl.TabIndex = 4;
            // 
            // chkBxServerSync
            // 
            // The first login on a machine has to sync, because the sync creates the local database.
            this.chkBxServerSync.Checked = true;
            this.chkBxServerSync.Location = new System.Drawing.Point(90, 138);
            this.chkBxServerSync.Size = new System.Drawing.Size(147, 20);
            this.chkBxServerSync.TabIndex = 5;
            this.chkBxServerSync.Text = "Sync with server";
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(3, 170);
            this.btnLogin.Size = new System.Drawing.Size(100, 25);
            this.btnLogin.TabIndex = 6;
            this.btnLogin.Text = "Login";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(137, 170);
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // LogonForm
            // 
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtBxName);
            this.Controls.Add(this.lblFirstName);
            this.Controls.Add(this.txtBxFirstName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtBxPassword);
            this.Controls.Add(this.lblServerName);
            this.Controls.Add(this.txtBxServerName);
            this.Controls.Add(this.lblServerUrl);
            this.Controls.Add(this.txtBxServerUrl);
            this.Controls.Add(this.chkBxServerSync);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnCancel);
            this.Name = "LogonForm";
            this.Text = "Login";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Constructor that keeps the main form and fills in the server defaults
        /// </summary>
        /// <param name="pMainForm">Form whose Login is called on confirmation</param>
        public LogonForm( MainForm pMainForm )
        {
            InitializeComponent();

            mMainForm = pMainForm;
            // The AppSettings indexer returns null for a missing key. A TextBox shows null as an
            // empty field, so an absent setting leaves the field blank.
            txtBxServerName.Text = ConfigurationManager.AppSettings["ServerName"];
            txtBxServerUrl.Text = ConfigurationManager.AppSettings["ServerUrl"];
        }

        /// <summary>
        /// Handler for login button: logs in and closes, or shows why the login failed
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Not used</param>
        private void btnLogin_Click( object sender, System.EventArgs e )
        {
            try
            {
                // Show waiting icon
                Cursor.Current = Cursors.WaitCursor;

                // The arguments go in Login's parameter order, with the password as typed and the
                // checkbox state as the sync flag.
                mMainForm.Login( txtBxName.Text, txtBxFirstName.Text, txtBxPassword.Text, txtBxServerName.Text, txtBxServerUrl.Text, chkBxServerSync.Checked );

                // Reached only after a successful Login, so a failed attempt keeps the form open.
                Close();
            }
            catch( System.Exception ex )
            {
                // Show exception text
                MessageBox.Show( ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 );
            }
            finally
            {
                // Hide waiting icon
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Handler for cancel button
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Not used</param>
        private void btnCancel_Click( object sender, System.EventArgs e )
        {
            // Closes without calling Login.
            Close();
        }
    }
}
