using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TellaRex.Model;
using TellaRex.Service;
using TellaRex.Extension;
using TellaRex.Location.MapPoint;
using TellaRex.Location.MapPoint.Staging;

namespace TellaRex.Gui
{
    /// <summary>
    /// Controller main class
    /// </summary>
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mnMnuMainForm;
        private System.Windows.Forms.TabControl tbContrMainForm;
        private System.Windows.Forms.TabPage tbPgDayView;
        private System.Windows.Forms.ToolBar tlBrMainForm;
        private System.Windows.Forms.StatusBar stsBarMainForm;
        private System.Windows.Forms.ToolBarButton tlBrBtnExit;
        private System.Windows.Forms.MenuItem mnuItmMenu;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem mnuItmSync;
        private System.Windows.Forms.MenuItem mnuItmExit;
        private System.Windows.Forms.DateTimePicker dtTmPickr;
        private System.Windows.Forms.ListView lstVwAppointments;
        private System.Windows.Forms.ColumnHeader clmHdrHour;
        private System.Windows.Forms.ColumnHeader clmHdrAppointment;
        private System.Windows.Forms.MenuItem mnItmLogin;
        private System.Windows.Forms.MenuItem mnItmLogout;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.ContextMenu cmAppointments;
        private System.Windows.Forms.MenuItem mnItmDeleteAppointment;
        private System.Windows.Forms.MenuItem mnItmChangeAppointment;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem mnItmAdd;
        private System.Windows.Forms.TabPage tbPgMapView;
        private System.Windows.Forms.MenuItem mnItmLocate;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.PictureBox pctrBxMapPicture;

        // Local model
        private MainModel mMainModel;
        // Logon mask
        private LogonForm mLogonForm;
        // Appointment mask (for adding and modifying)
        private AppointmentForm mAppointmentForm;

        /// <summary>
        /// Releases the components of the form
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            // components may be null, so it is checked before it is disposed.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Visual initializations
        /// </summary>
        private void InitializeComponent()
        {
            this.mnMnuMainForm = new System.Windows.Forms.MainMenu();
            this.mnuItmMenu = new System.Windows.Forms.MenuItem();
            this.mnItmLocate = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.mnuItmSync = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnItmLogin = new System.Windows.Forms.MenuItem();
            this.mnItmLogout = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mnuItmExit = new System.Windows.Forms.MenuItem();
            this.tbContrMainForm = new System.Windows.Forms.TabControl();
            this.tbPgDayView = new System.Windows.Forms.TabPage();
            this.lstVwAppointments = new System.Windows.Forms.ListView();
            this.clmHdrHour = new System.Windows.Forms.ColumnHeader();
            this.clmHdrAppointment = new System.Windows.Forms.ColumnHeader();
            this.cmAppointments = new System.Windows.Forms.ContextMenu();
            this.mnItmDeleteAppointment = new System.Windows.Forms.MenuItem();
            this.mnItmChangeAppointment = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.mnItmAdd = new System.Windows.Forms.MenuItem();
            this.dtTmPickr = new System.Windows.Forms.DateTimePicker();
            this.tbPgMapView = new System.Windows.Forms.TabPage();
            this.pctrBxMapPicture = new System.Windows.Forms.PictureBox();
            this.tlBrMainForm = new System.Windows.Forms.ToolBar();
            this.tlBrBtnExit = new System.Windows.Forms.ToolBarButton();
            this.stsBarMainForm = new System.Windows.Forms.StatusBar();
            this.tbContrMainForm.SuspendLayout();
            this.tbPgDayView.SuspendLayout();
            this.tbPgMapView.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnMnuMainForm
            // 
            this.mnMnuMainForm.MenuItems.Add(this.mnuItmMenu);
            // 
            // mnuItmMenu
            // 
            this.mnuItmMenu.MenuItems.Add(this.mnItmLocate);
            this.mnuItmMenu.MenuItems.Add(this.menuItem5);
            this.mnuItmMenu.MenuItems.Add(this.mnuItmSync);
            this.mnuItmMenu.MenuItems.Add(this.menuItem1);
            this.mnuItmMenu.MenuItems.Add(this.mnItmLogin);
            this.mnuItmMenu.MenuItems.Add(this.mnItmLogout);
            this.mnuItmMenu.MenuItems.Add(this.menuItem2);
            this.mnuItmMenu.MenuItems.Add(this.mnuItmExit);
            this.mnuItmMenu.Text = "Menu";
            // 
            // mnItmLocate
            // 
            this.mnItmLocate.Enabled = false;
            this.mnItmLocate.Text = "Locate me!";
            this.mnItmLocate.Click += new System.EventHandler(this.mnItmLocate_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "-";
            // 
            // mnuItmSync
            // 
            this.mnuItmSync.Enabled = false;
            this.mnuItmSync.Text = "Sync";
            this.mnuItmSync.Click += new System.EventHandler(this.mnuItmSync_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // mnItmLogin
            // 
            this.mnItmLogin.Text = "Login";
            this.mnItmLogin.Click += new System.EventHandler(this.mnItmLogin_Click);
            // 
            // mnItmLogout
            // 
            this.mnItmLogout.Enabled = false;
            this.mnItmLogout.Text = "Logout";
            this.mnItmLogout.Click += new System.EventHandler(this.mnItmLogout_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "-";
            // 
            // mnuItmExit
            // 
            this.mnuItmExit.Text = "Exit";
            this.mnuItmExit.Click += new System.EventHandler(this.mnuItmExit_Click);
            // 
            // tbContrMainForm
            // 
            this.tbContrMainForm.Controls.Add(this.tbPgDayView);
            this.tbContrMainForm.Controls.Add(this.tbPgMapView);
            this.tbContrMainForm.Location = new System.Drawing.Point(0, 0);
            this.tbContrMainForm.Name = "tbContrMainForm";
            this.tbContrMainForm.SelectedIndex = 0;
            this.tbContrMainForm.Size = new System.Drawing.Size(240, 248);
            this.tbContrMainForm.TabIndex = 0;
            // 
            // tbPgDayView
            // 
            this.tbPgDayView.Controls.Add(this.lstVwAppointments);
            this.tbPgDayView.Controls.Add(this.dtTmPickr);
            this.tbPgDayView.Location = new System.Drawing.Point(0, 0);
            this.tbPgDayView.Name = "tbPgDayView";
            this.tbPgDayView.Size = new System.Drawing.Size(240, 225);
            this.tbPgDayView.Text = "Day";
            // 
            // lstVwAppointments
            // 
            this.lstVwAppointments.Columns.Add(this.clmHdrHour);
            this.lstVwAppointments.Columns.Add(this.clmHdrAppointment);
            this.lstVwAppointments.ContextMenu = this.cmAppointments;
            this.lstVwAppointments.Enabled = false;
            this.lstVwAppointments.FullRowSelect = true;
            this.lstVwAppointments.Location = new System.Drawing.Point(3, 32);
            this.lstVwAppointments.Name = "lstVwAppointments";
            this.lstVwAppointments.Size = new System.Drawing.Size(234, 190);
            this.lstVwAppointments.TabIndex = 1;
            this.lstVwAppointments.View = System.Windows.Forms.View.Details;
            // 
            // clmHdrHour
            // 
            this.clmHdrHour.Text = "Hour";
            this.clmHdrHour.Width = 68;
            // 
            // clmHdrAppointment
            // 
            this.clmHdrAppointment.Text = "Appointment";
            this.clmHdrAppointment.Width = 163;
            // 
            // cmAppointments
            // 
            this.cmAppointments.MenuItems.Add(this.mnItmDeleteAppointment);
            this.cmAppointments.MenuItems.Add(this.mnItmChangeAppointment);
            this.cmAppointments.MenuItems.Add(this.menuItem3);
            this.cmAppointments.MenuItems.Add(this.mnItmAdd);
            this.cmAppointments.Popup += new System.EventHandler(this.cmAppointments_Popup);
            // 
            // mnItmDeleteAppointment
            // 
            this.mnItmDeleteAppointment.Enabled = false;
            this.mnItmDeleteAppointment.Text = "Delete";
            this.mnItmDeleteAppointment.Click += new System.EventHandler(this.mnItmDeleteAppointment_Click);
            // 
            // mnItmChangeAppointment
            // 
            this.mnItmChangeAppointment.Enabled = false;
            this.mnItmChangeAppointment.Text = "Change";
            this.mnItmChangeAppointment.Click += new System.EventHandler(this.mnItmChangeAppointment_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            // 
            // mnItmAdd
            // 
            this.mnItmAdd.Text = "Add";
            this.mnItmAdd.Click += new System.EventHandler(this.mnItmAdd_Click);
            // 
            // dtTmPickr
            // 
            this.dtTmPickr.Enabled = false;
            this.dtTmPickr.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtTmPickr.Location = new System.Drawing.Point(3, 3);
            this.dtTmPickr.Name = "dtTmPickr";
            this.dtTmPickr.Size = new System.Drawing.Size(234, 22);
            this.dtTmPickr.TabIndex = 0;
            this.dtTmPickr.ValueChanged += new System.EventHandler(this.dtTmPickr_ValueChanged);
            // 
            // tbPgMapView
            // 
            this.tbPgMapView.Controls.Add(this.pctrBxMapPicture);
            this.tbPgMapView.Location = new System.Drawing.Point(0, 0);
            this.tbPgMapView.Name = "tbPgMapView";
            this.tbPgMapView.Size = new System.Drawing.Size(240, 225);
            this.tbPgMapView.Text = "Map";
            // 
            // pctrBxMapPicture
            // 
            this.pctrBxMapPicture.Location = new System.Drawing.Point(0, 0);
            this.pctrBxMapPicture.Name = "pctrBxMapPicture";
            this.pctrBxMapPicture.Size = new System.Drawing.Size(240, 225);
            // 
            // tlBrMainForm
            // 
            this.tlBrMainForm.Buttons.Add(this.tlBrBtnExit);
            this.tlBrMainForm.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tlBrMainForm.Name = "tlBrMainForm";
            this.tlBrMainForm.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlBrMainForm_ButtonClick);
            // 
            // tlBrBtnExit
            // 
            this.tlBrBtnExit.Tag = "Exit";
            this.tlBrBtnExit.ToolTipText = "Exit";
            // 
            // stsBarMainForm
            // 
            this.stsBarMainForm.Location = new System.Drawing.Point(0, 246);
            this.stsBarMainForm.Name = "stsBarMainForm";
            this.stsBarMainForm.Size = new System.Drawing.Size(240, 22);
            this.stsBarMainForm.Text = "statusBar";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.stsBarMainForm);
            this.Controls.Add(this.tlBrMainForm);
            this.Controls.Add(this.tbContrMainForm);
            this.Menu = this.mnMnuMainForm;
            this.Name = "MainForm";
            this.Text = "TELROMEX 1.0";
            this.tbContrMainForm.ResumeLayout(false);
            this.tbPgDayView.ResumeLayout(false);
            this.tbPgMapView.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Constructor that initializes the local widgets and the model class
        /// </summary>
        public MainForm()
        {
            // Set visual wigets
            InitializeComponent();

            // Instanciate local model
            mMainModel = new MainModel();
        }

        /// <summary>
        /// Enable visual widgets while being signed in
        /// </summary>
        private void SetWidgetsOnline()
        {
            // Every control enabled here is disabled again in SetWidgetsOffline, and the two lists
            // must be kept in step.
            dtTmPickr.Enabled = true;
            lstVwAppointments.Enabled = true;
            mnuItmSync.Enabled = true;
            mnItmLogout.Enabled = true;
            mnItmLocate.Enabled = true;
            // The map picture is enabled along with the other online widgets, and
            // SetWidgetsOffline disables it again.
            pctrBxMapPicture.Enabled = true;
            // Login is disabled while signed in, so a second LogonForm cannot start another
            // session.
            mnItmLogin.Enabled = false;

            // Fill appointments
            FillListAppointments();
        }

        /// <summary>
        /// Disable visual widgets while being singed out
        /// </summary>
        private void SetWidgetsOffline()
        {
            // The controls start out disabled in InitializeComponent, so this returns the form to
            // its start state.
            dtTmPickr.Enabled = false;
            lstVwAppointments.Enabled = false;
            mnuItmSync.Enabled = false;
            mnItmLogout.Enabled = false;
            mnItmLocate.Enabled = false;
            pctrBxMapPicture.Enabled = false;
            mnItmLogin.Enabled = true;

            // Clear items
            lstVwAppointments.Items.Clear();
        }

        /// <summary>
        /// Show appointments in list view
        /// </summary>
        private void FillListAppointments()
        {
            // Clear list
            lstVwAppointments.Items.Clear();

            // The list always mirrors mMainModel.Appointments in full, so callers must update the
            // model before calling this.
            IEnumerator<IAppointment> Appointments = mMainModel.Appointments.GetEnumerator();

            // Iterate over the appointments
            while( Appointments.MoveNext() )
            {
                // Each row keeps its appointment object, so delete and change can get the object
                // back from the selected row.
                ObjectListViewItem Item = new ObjectListViewItem( Appointments.Current );

                // For each column
                ListViewItem.ListViewSubItem SubItem = new ListViewItem.ListViewSubItem();

                // Set item's text
                Item.Text = Appointments.Current.DateTime.ToShortTimeString();
                // The second column uses the appointment's own ToString; the first column holds
                // only the short time, so the day is set by the picker.
                SubItem.Text = Appointments.Current.ToString();

                // Add to subitem collection
                Item.SubItems.Add( SubItem );

                // Add item to listview
                lstVwAppointments.Items.Add( Item );
            }
        }

        #region Shared methods

        /// <summary>
        /// User login
        /// </summary>
        /// <param name="pName">User name</param>
        /// <param name="pFirstName">User first name</param>
        /// <param name="pPassword">User password</param>
        /// <param name="pServerName">Server name</param>
        /// <param name="pServerUrl">Server url</param>
        /// <param name="pServerSync">Server sync</param>
        public void Login( string pName, string pFirstName, string pPassword, string pServerName, string pServerUrl, bool pServerSync )
        {
            // The model is logged in before the refreshes, which ask it for the appointment and
            // user lists.
            mMainModel.Login( pName, pFirstName, pPassword, pServerName, pServerUrl, pServerSync );

            // Get appointments from model into view
            mMainModel.RefreshListAppointments();
            // The user list is loaded here; GetAllAppointmentUsers returns it to the forms that
            // need it.
            mMainModel.RefreshListUsers();

            // Show user appointments
            SetWidgetsOnline();
        }

        /// <summary>
        /// Adding appointment to controller (view)
        /// </summary>
        /// <param name="pAppointment">Appointment</param>
        public void AddAppointment( IAppointment pAppointment )
        {
            // Send appointment to model
            mMainModel.AddAppointment( pAppointment );

            // Refresh view
            FillListAppointments();
        }

        /// <summary>
        /// Deleting appointment from controller (view)
        /// </summary>
        /// <param name="pAppointment">Appointment</param>
        public void DeleteAppointment( IAppointment pAppointment )
        {
            // Send appointment to model
            mMainModel.DeleteAppointment( pAppointment );

            // Refresh view
            FillListAppointments();
        }

        /// <summary>
        /// Changing appointment from controller (view)
        /// </summary>
        /// <param name="pAppointment">Appointment</param>
        public void ChangeAppointment( IAppointment pAppointment )
        {
            // Send appointment to model
            mMainModel.ChangeAppointment( pAppointment );

            // Refresh view
            FillListAppointments();
        }

        /// <summary>
        /// Gets all login-users and its attributes
        /// </summary>
        /// <returns>list of AppointmentUsers</returns>
        public IList<IAppointmentUser> GetAllAppointmentUsers()
        {
            // This returns the model's list itself, loaded by RefreshListUsers at login and at
            // sync.
            return mMainModel.AppointmentUsers;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Login handling subroutine
        /// </summary>
        private void DoLogin()
        {
            // Show open dialog
            mLogonForm = new LogonForm( this );
            // Show returns at once, and the logon form calls Login on this form when the user
            // confirms.
            mLogonForm.Show();
        }

        /// <summary>
        /// Sign out from system
        /// </summary>
        private void DoLogout()
        {
            // The order matters: the model logs out before the widgets go offline, so if Logout
            // throws, the list and menus keep their online state.
            try
            {
                // Show waiting icon
                Cursor.Current = Cursors.WaitCursor;

                // Do logout from system
                mMainModel.Logout( true );

                // Disable widgets
                SetWidgetsOffline();

                // Logout(true) returned without throwing, so the logout's sync counts as done and
                // this message comes first.
                MessageBox.Show( "Sync successful!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1 );
                MessageBox.Show( "Server connection terminated!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1 );
            }
            catch( DbException dbEx )
            {
                // Show exception text
                MessageBox.Show( dbEx.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 );

                // Try once more without syncing
                try
                {
                    // Do logout from system (without synchronization)
                    mMainModel.Logout( false );

                    // Disable widgets
                    SetWidgetsOffline();

                    MessageBox.Show( "Server connection terminated!", "Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1 );
                }
                catch( DbException dbEx2 )
                {
                    // Show exception text
                    MessageBox.Show( dbEx2.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 );
                }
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
        /// Syncing handling
        /// </summary>
        private void DoSynchronize()
        {
            // This follows the same two-step pattern as DoLogout: first Synchronize(true), then,
            // only after a DbException, one retry with false.
            try
            {
                //show waiting icon
                Cursor.Current = Cursors.WaitCursor;

                // Do sync in model
                mMainModel.Synchronize( true );

                // Get synced appointments from model into view
                mMainModel.RefreshListAppointments();
                // The model's lists are refreshed before SetWidgetsOnline, because that call
                // rebuilds the list view from mMainModel.Appointments.
                mMainModel.RefreshListUsers();

                // Enable widgets
                SetWidgetsOnline();

                // Show notification
                MessageBox.Show( "Sync successful!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1 );
            }
            catch( DbException dbEx )
            {
                //hide waiting icon
                Cursor.Current = Cursors.Default;
                // Show exception text
                MessageBox.Show( dbEx.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 );

                // Try once more without carrying out
                try
                {
                    //show waiting icon
                    Cursor.Current = Cursors.WaitCursor;
                    // Do sync in model
                    mMainModel.Synchronize( false );

                    // Get appointments from model into view
                    mMainModel.RefreshListAppointments();
                    // The retry refreshes both lists too, so the view shows whatever state the
                    // model keeps after a sync with false.
                    mMainModel.RefreshListUsers();

                    // No success message follows the retry; the DbException above was already
                    // shown.
                    SetWidgetsOnline();
                }
                catch( DbException dbEx2 )
                {
                    // Show exception text
                    MessageBox.Show( dbEx2.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 );
                }
            }
            catch( System.Exception ex )
            {
                // Show exception text
                MessageBox.Show( ex.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 );
            }
            finally
            {
                //hide waiting icon
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Call adding dialog
        /// </summary>
        private void DoAddAppointment()
        {
            // GetNewAppointment is used instead of creating an instance here, so the model decides
            // which concrete IAppointment type is used.
            IAppointment lAppointment = null;
            // Retrieve a new instance of appointment from model
            lAppointment = mMainModel.GetNewAppointment();
            // Open add dialog
            mAppointmentForm = new AppointmentForm( this, lAppointment , true );
            // The form is modeless; a new appointment comes back through AddAppointment, which
            // refreshes the list.
            mAppointmentForm.Show();
        }

        /// <summary>
        /// Delete handling subroutine
        /// </summary>
        private void DoDeleteAppointment()
        {
            // Nothing to delete without a selected item
            if( lstVwAppointments.SelectedIndices.Count == 0 )
            {
                return;
            }

            // Any exception from the lookup or the delete is caught below and shown as a message,
            // and the cursor is reset in finally.
            try
            {
                // Show waiting icon
                Cursor.Current = Cursors.WaitCursor;

                // Get selected list item
                IAppointment lAppointment = null;
                // Only the first selected row is used. The cast holds because FillListAppointments
                // adds only ObjectListViewItem rows, each wrapping an IAppointment.
                lAppointment = (IAppointment)( (ObjectListViewItem)lstVwAppointments.Items[lstVwAppointments.SelectedIndices[0]] ).GetObject();

                // Do delete in model
                DeleteAppointment( lAppointment );

                // DeleteAppointment has already rebuilt the list by now, so the selection is gone
                // when this message shows.
                MessageBox.Show( "Appointment deleted!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1 );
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
        /// Change handling subroutine
        /// </summary>
        private void DoChangeAppointment()
        {
            // Nothing to change without a selected item
            if( lstVwAppointments.SelectedIndices.Count == 0 )
            {
                // This guard keeps SelectedIndices[0] below from being read when nothing is
                // selected; the menu is enabled as soon as the list has any rows.
                return;
            }

            // The form gets the same object the row holds, not a copy made here.
            IAppointment lAppointment = null;
            // Get selected list item
            lAppointment = (IAppointment)( (ObjectListViewItem)lstVwAppointments.Items[lstVwAppointments.SelectedIndices[0]] ).GetObject();

            // Open add dialog
            mAppointmentForm = new AppointmentForm( this, lAppointment, false );
            // The form is modeless, so this returns at once; changes come back through
            // ChangeAppointment on this form.
            mAppointmentForm.Show();
        }

        /// <summary>
        /// Locating routine
        /// </summary>
        public void DoLocateMe()
        {
            try
            {
                // Show waiting icon
                Cursor.Current = Cursors.WaitCursor;

                // Get alias name for mappoint service
                string aliasName = "MapPoint.EU";

                // Determine view size
                System.Drawing.Point viewSize = new System.Drawing.Point( pctrBxMapPicture.Width, pctrBxMapPicture.Height );
                
                // Read address
                Address location = new Address();
                // The map always shows this one fixed address, not the device's position.
                location.AddressLine = "Sample Street 1";
                location.PrimaryCity = "Sampleton";
                location.Subdivision = "Sampleton";
                location.PostalCode = "12345";
                // This is a two-letter country code, matching the MapPoint.EU data source named
                // above.
                location.CountryRegion = "DE";

                // Perform resolve
                FindResults results = null;
                ViewByHeightWidth[] viewByHeightWidth;
                // The address is resolved first, and both out values are then passed to GetMap,
                // which needs the results and their views.
                MapPoint.GetAddress( location, aliasName, out results, out viewByHeightWidth );

                // Set map picture; the previous map is freed
                System.Drawing.Image previousMap = pctrBxMapPicture.Image;
                pctrBxMapPicture.Image = MapPoint.GetMap( results, viewByHeightWidth, aliasName, viewSize );
                if( previousMap != null )
                {
                    previousMap.Dispose();
                }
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
        #endregion

        #region Shared methods

        /// <summary>
        /// Show appointments of given day
        /// </summary>
        /// <param name="pDateTime"></param>
        public void DoShowAppointments( DateTime pDateTime )
        {
            // The model is filtered to the given day first, because FillListAppointments shows all
            // of mMainModel.Appointments.
            mMainModel.GetAppointments( pDateTime );
            FillListAppointments();
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Handler for login menu item
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Not used</param>
        private void mnItmLogin_Click( object sender, System.EventArgs e )
        {
            DoLogin();
        }

        /// <summary>
        /// Handler for logout menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnItmLogout_Click( object sender, System.EventArgs e )
        {
            DoLogout();
        }

        /// <summary>
        /// Handler for synchronize menu item
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Not used</param>
        private void mnuItmSync_Click( object sender, System.EventArgs e )
        {
            DoSynchronize();
        }

        /// <summary>
        /// Handler for change menu item
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Not used</param>
        private void mnItmChangeAppointment_Click( object sender, System.EventArgs e )
        {
            DoChangeAppointment();
        }

        /// <summary>
        /// Handler for delete menu item
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Not used</param>
        private void mnItmDeleteAppointment_Click( object sender, System.EventArgs e )
        {
            DoDeleteAppointment();
        }

        /// <summary>
        /// Handler for add menu item
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Not used</param>
        private void mnItmAdd_Click( object sender, System.EventArgs e )
        {
            DoAddAppointment();
        }

        /// <summary>
        /// Handler for date time selection
        /// </summary>
        /// <param name="sender">DateTime object</param>
        /// <param name="e">Not used</param>
        private void dtTmPickr_ValueChanged( object sender, System.EventArgs e )
        {
            // This fires on every date change, and each change reloads the day's list from the
            // model.
            DoShowAppointments( dtTmPickr.Value );
        }

        /// <summary>
        /// Handler for locate menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnItmLocate_Click( object sender, System.EventArgs e )
        {
            DoLocateMe();
        }
        
        /// <summary>
        /// Handler for exit menu item
        /// </summary>
        /// <param name="sender">Menu item</param>
        /// <param name="e">Not used</param>
        private void mnuItmExit_Click( object sender, System.EventArgs e )
        {
            // Disposing the main form closes it.
            Dispose();
        }

        /// <summary>
        /// Handler for the toolbar, whose only button is Exit
        /// </summary>
        /// <param name="sender">Toolbar</param>
        /// <param name="e">Not used</param>
        private void tlBrMainForm_ButtonClick( object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e )
        {
            mnuItmExit_Click( sender, e );
        }

        /// <summary>
        /// Handler for resetting context menu enablement (depends on selected appoinment)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmAppointments_Popup( object sender, System.EventArgs e )
        {
            // Enable menu items which are used only if one or more appointments are present
            if( lstVwAppointments.Items.Count > 0 )
            {
                // Change and Delete are enabled whenever the list has rows, whether or not a row
                // is selected.
                mnItmChangeAppointment.Enabled = true;
                mnItmDeleteAppointment.Enabled = true;
            }
            else
            {
                mnItmChangeAppointment.Enabled = false;
                mnItmDeleteAppointment.Enabled = false;
            }
        }
        #endregion
    }
}
