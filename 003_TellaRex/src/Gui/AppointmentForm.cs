/*
 * Edits one IAppointment in a dialog. The constructor copies the appointment's values into the
 * controls and lists every user from the main form, checking those who are already participants.
 * OK writes the controls back into the same object and rebuilds its participant list. It then sets
 * the status from the chosen item's text and passes the object to the main form's AddAppointment
 * or ChangeAppointment, depending on mIsNew. If that call throws, the message is shown and the
 * dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TellaRex.Model;
using TellaRex.Service;

namespace TellaRex.Gui
{
    /// <summary>
    /// Appointment mask for adding and changing. The controls are copied into the appointment
    /// only on OK, so Cancel leaves the object untouched.
    /// </summary>
    public class AppointmentForm : Form
    {
        private System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.DateTimePicker dtTmPckrDate;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.DateTimePicker dtTmPckrTime;
        private System.Windows.Forms.Label lblDuration;
        private System.Windows.Forms.NumericUpDown nmrcUpDwnDuration;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.TextBox txtBxSubject;
        private System.Windows.Forms.Label lblPlace;
        private System.Windows.Forms.TextBox txtBxPlace;
        private System.Windows.Forms.Label lblCategory;
        private System.Windows.Forms.TextBox txtBxCategory;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ComboBox cmbBxStatus;
        private System.Windows.Forms.Label lblParticipants;
        private System.Windows.Forms.CheckedListBox chkdLstBxParticipants;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        // Form that receives the appointment
        private MainForm mMainForm;
        // Appointment shown (for changing, the object the list row holds)
        private IAppointment mAppointment;
        // Whether OK adds or changes
        private bool mIsNew;

        /// <summary>
        /// Visual initializations
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDate = new System.Windows.Forms.Label();
            this.dtTmPckrDate = new System.Windows.Forms.DateTimePicker();
            this.lblTime = new System.Windows.Forms.Label();
            this.dtTmPckrTime = new System.Windows.Forms.DateTimePicker();
            this.lblDuration = new System.Windows.Forms.Label();
            this.nmrcUpDwnDuration = new System.Windows.Forms.NumericUpDown();
            this.lblSubject = new System.Windows.Forms.Label();
            this.txtBxSubject = new System.Windows.Forms.TextBox();
            this.lblPlace = new System.Windows.Forms.Label();
            this.txtBxPlace = new System.Windows.Forms.TextBox();
            this.lblCategory = new System.Windows.Forms.Label();
            this.txtBxCategory = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.cmbBxStatus = new System.Windows.Forms.ComboBox();
            this.lblParticipants = new System.Windows.Forms.Label();
            this.chkdLstBxParticipants = new System.Windows.Forms.CheckedListBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDate
            // 
            this.lblDate.Location = new System.Drawing.Point(3, 6);
            this.lblDate.Size = new System.Drawing.Size(84, 20);
            this.lblDate.Text = "Date:";
            // 
            // dtTmPckrDate
            // 
            this.dtTmPckrDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtTmPckrDate.Location = new System.Drawing.Point(90, 3);
            this.dtTmPckrDate.Size = new System.Drawing.Size(147, 21);
            this.dtTmPckrDate.TabIndex = 0;
            // 
            // lblTime
            // 
            this.lblTime.Location = new System.Drawing.Point(3, 33);
            this.lblTime.Size = new System.Drawing.Size(84, 20);
            this.lblTime.Text = "Time:";
            // 
            // dtTmPckrTime
            // 
            this.dtTmPckrTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtTmPckrTime.ShowUpDown = true;
            this.dtTmPckrTime.Location = new System.Drawing.Point(90, 30);
            this.dtTmPckrTime.Size = new System.Drawing.Size(147, 21);
            this.dtTmPckrTime.TabIndex = 1;
            // 
            // lblDuration
            // 
            this.lblDuration.Location = new System.Drawing.Point(3, 60);
            this.lblDuration.Size = new System.Drawing.Size(84, 20);
            this.lblDuration.Text = "Minutes:";
            // 
            // nmrcUpDwnDuration
            // 
            this.nmrcUpDwnDuration.Increment = new decimal(15);
            this.nmrcUpDwnDuration.Maximum = new decimal(1440);
            this.nmrcUpDwnDuration.Location = new System.Drawing.Point(90, 57);
            this.nmrcUpDwnDuration.Size = new System.Drawing.Size(147, 21);
            this.nmrcUpDwnDuration.TabIndex = 2;
            // 
            // lblSubject
            // 
            this.lblSubject.Location = new System.Drawing.Point(3, 87);
            this.lblSubject.Size = new System.Drawing.Size(84, 20);
            this.lblSubject.Text = "Subject:";
            // 
            // txtBxSubject
            // 
            this.txtBxSubject.Location = new System.Drawing.Point(90, 84);
            this.txtBxSubject.Size = new System.Drawing.Size(147, 21);
            this.txtBxSubject.TabIndex = 3;
            // 
            // lblPlace
            // 
            this.lblPlace.Location = new System.Drawing.Point(3, 114);
            this.lblPlace.Size = new System.Drawing.Size(84, 20);
            this.lblPlace.Text = "Place:";
            // 
            // txtBxPlace
            // 
            this.txtBxPlace.Location = new System.Drawing.Point(90, 111);
            this.txtBxPlace.Size = new System.Drawing.Size(147, 21);
            this.txtBxPlace.TabIndex = 4;
            // 
            // lblCategory
            // 
            this.lblCategory.Location = new System.Drawing.Point(3, 141);
            this.lblCategory.Size = new System.Drawing.Size(84, 20);
            this.lblCategory.Text = "Category:";
            // 
            // txtBxCategory
            // 
            this.txtBxCategory.Location = new System.Drawing.Point(90, 138);
            this.txtBxCategory.Size = new System.Drawing.Size(147, 21);
            this.txtBxCategory.TabIndex = 5;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(3, 168);
            this.lblStatus.Size = new System.Drawing.Size(84, 20);
            this.lblStatus.Text = "My status:";
            // 
            // cmbBxStatus
            // 
            this.cmbBxStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBxStatus.Items.Add(ASConfirmed.GetInstance());
            this.cmbBxStatus.Items.Add(ASCancelled.GetInstance());
            this.cmbBxStatus.Items.Add(ASWithReservation.GetInstance());
            this.cmbBxStatus.Location = new System.Drawing.Point(90, 165);
            this.cmbBxStatus.Size = new System.Drawing.Size(147, 21);
            this.cmbBxStatus.TabIndex = 6;
            // 
            // lblParticipants
            // 
            this.lblParticipants.Location = new System.Drawing.Point(3, 195);
            this.lblParticipants.Size = new System.Drawing.Size(84, 20);
            this.lblParticipants.Text = "Participants:";
            // 
            // chkdLstBxParticipants
            // 
            this.chkdLstBxParticipants.CheckOnClick = true;
            this.chkdLstBxParticipants.Location = new System.Drawing.Point(90, 192);
            this.chkdLstBxParticipants.Size = new System.Drawing.Size(147, 76);
            this.chkdLstBxParticipants.TabIndex = 7;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(3, 274);
            this.btnOk.Size = new System.Drawing.Size(100, 25);
            this.btnOk.TabIndex = 8;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(137, 274);
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // AppointmentForm
            // 
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 302);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.dtTmPckrDate);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.dtTmPckrTime);
            this.Controls.Add(this.lblDuration);
            this.Controls.Add(this.nmrcUpDwnDuration);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.txtBxSubject);
            this.Controls.Add(this.lblPlace);
            this.Controls.Add(this.txtBxPlace);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.txtBxCategory);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.cmbBxStatus);
            this.Controls.Add(this.lblParticipants);
            this.Controls.Add(this.chkdLstBxParticipants);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Name = "AppointmentForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Constructor that shows the appointment's values
        /// </summary>
        /// <param name="pMainForm">Form that receives the appointment on OK</param>
        /// <param name="pAppointment">Appointment to show</param>
        /// <param name="pIsNew">true: OK adds it, false: OK changes it</param>
        public AppointmentForm( MainForm pMainForm, IAppointment pAppointment, bool pIsNew )
        {
            // The controls are created here, so this has to run before any of the assignments
            // below touch them.
            InitializeComponent();

            mMainForm = pMainForm;
            mAppointment = pAppointment;
            mIsNew = pIsNew;

            this.Text = pIsNew ? "New appointment" : "Change appointment";
            btnOk.Text = pIsNew ? "Add" : "Change";

            // Both pickers get the full DateTime. The date picker shows only the day and the time
            // picker only the clock time, and OK joins the two again.
            dtTmPckrDate.Value = pAppointment.DateTime;
            dtTmPckrTime.Value = pAppointment.DateTime;
            // A NumericUpDown throws if its Value exceeds Maximum, which is 1440 here, so longer
            // durations are capped; for example, 2000 minutes shows as 1440.
            nmrcUpDwnDuration.Value = Math.Min( pAppointment.Duration, 1440 );
            txtBxSubject.Text = pAppointment.Subject;
            txtBxPlace.Text = pAppointment.Place;
            txtBxCategory.Text = pAppointment.Category;
            // The statuses are singletons, so the appointment's status is one of the items.
            cmbBxStatus.SelectedItem = pAppointment.MyAppointmentStatus;

            // All users, with the appointment's participants checked
            foreach( IAppointmentUser lUser in mMainForm.GetAllAppointmentUsers() )
            {
                // The check state comes from matching by Id rather than by reference, because
                // participant objects need not be the same instances as the user list's objects.
                chkdLstBxParticipants.Items.Add( lUser, FindParticipant( lUser.Id ) != null );
            }
        }

        /// <summary>
        /// Returns the appointment's participant with the given id, or null
        /// </summary>
        private IAppointmentUser FindParticipant( Guid pId )
        {
            // This is a linear search that returns the first participant whose Id matches.
            foreach( IAppointmentUser lParticipant in mAppointment.Participants )
            {
                if( lParticipant.Id == pId )
                {
                    return lParticipant;
                }
            }
            return null;
        }

        /// <summary>
        /// Handler for OK button: copies the controls into the appointment and hands it to the
        /// main form
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">Not used</param>
        private void btnOk_Click( object sender, System.EventArgs e )
        {
            try
            {
                // Show waiting icon
                Cursor.Current = Cursors.WaitCursor;

                // Takes the date part of one picker and adds the hour and minute of the other,
                // dropping seconds; for example, the chosen day plus 14:30:45 gives that day at
                // 14:30:00.
                mAppointment.DateTime = dtTmPckrDate.Value.Date + new TimeSpan( dtTmPckrTime.Value.Hour, dtTmPckrTime.Value.Minute, 0 );
                mAppointment.Duration = (int)nmrcUpDwnDuration.Value;
                mAppointment.Subject = txtBxSubject.Text;
                mAppointment.Place = txtBxPlace.Text;
                mAppointment.Category = txtBxCategory.Text;

                // Participants kept keep their own status; new ones are copies of the shared
                // user list. The current user always stays, or the appointment leaves the day list.
                IList<IAppointmentUser> lParticipants = new List<IAppointmentUser>();
                // Participants are collected in the order of the all-users list.
                for( int i = 0; i < chkdLstBxParticipants.Items.Count; i++ )
                {
                    IAppointmentUser lUser = (IAppointmentUser)chkdLstBxParticipants.Items[i];
                    // The appointment's own user is kept even when unchecked.
                    if( chkdLstBxParticipants.GetItemChecked( i ) || lUser.Id == mAppointment.MyUserId )
                    {
                        // FindParticipant still reads the old list here, because the new list is
                        // assigned only after the loop. That is how an existing participant
                        // object, with its own status, is reused.
                        lParticipants.Add( FindParticipant( lUser.Id ) ?? new AppointmentUser( lUser ) );
                    }
                }
                mAppointment.Participants = lParticipants;
                // SelectedItem is null when the appointment's status was none of the three items.
                // In that case the status stays as it was.
                if( cmbBxStatus.SelectedItem != null )
                {
                    // The status is passed as the text of the chosen singleton, not as the object
                    // itself.
                    mAppointment.SetMyAppointmentStatus( cmbBxStatus.SelectedItem.ToString() );
                }

                if( mIsNew )
                {
                    mMainForm.AddAppointment( mAppointment );
                }
                else
                {
                    mMainForm.ChangeAppointment( mAppointment );
                }

                // Close is reached only if the main form call did not throw; by then mAppointment
                // already holds the entered values.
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
            // Closes without copying any control into the appointment.
            Close();
        }
    }
}
