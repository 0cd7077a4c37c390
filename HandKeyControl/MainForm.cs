/*
 * The main window, and where the timer's periodic work runs. StartAutoTasks sets nextRestart and
 * nextSave from the settings and enables the one-second timer; each tick hands the current time to
 * AutoTasks. AutoTasks saves and archives the readers' users and launches the restart when those
 * times are reached. Reader polling is stopped while users are read and resumed only if it was
 * running. Methods that other threads call queue themselves on the window's thread with
 * BeginInvoke and return at once.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace HandKeyControl
{
    /// <summary>
    /// The window of the running program: the hand readers, the passages of the meal, the log of
    /// the readers and of the database, the button that opens ReadersForm and the menu of the users'
    /// actions; its timer runs the automatic restart and the daily save of the users. The events can
    /// come from other threads; they are shown on the window's.
    /// </summary>
    public class MainForm : Form
    {
        private ReadersComponent readersComponent1;
        private Panel panelButtons;
        private Button buttonReaders;
        private Label labelCount;
        private ListBox listBoxLog;
        private Timer timerAuto;
        private MenuStrip menuStrip;
        /// <summary>
        /// MaxValue means not planned: now &gt;= MaxValue is never true, so that task stays idle
        /// until StartAutoTasks sets a time.
        /// </summary>
        private DateTime nextRestart = DateTime.MaxValue;
        private DateTime nextSave = DateTime.MaxValue;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plans from the settings the restart at the next hour of restartAutoHours and, with
        /// SaveAutoActivated, the daily save of the users at SaveAutoTime; the timer looks each second.
        /// </summary>
        public void StartAutoTasks()
        {
            TimeSpan restart = Params.Parametres.getNextRestart();
            // MaxValue marks no restart; adding TimeSpan.MaxValue to Now would overflow DateTime
            // and throw, hence the test.
            if (restart != TimeSpan.MaxValue)
                nextRestart = DateTime.Now + restart;
            if (Params.Parametres.SaveAutoActivated)
                nextSave = NextSave(DateTime.Now);
            timerAuto.Enabled = true;
        }

        private static DateTime NextSave(DateTime now)
        {
            DateTime next = now.Date + Params.Parametres.SaveAutoTime;
            // With SaveAutoTime 02:00, now 14:30 gives today 02:00, which is not after now, so
            // tomorrow 02:00; now 01:00 gives today 02:00. When now is exactly 02:00, the save
            // moves to the next day.
            return next > now ? next : next.AddDays(1);
        }

        private void timerAuto_Tick(object sender, EventArgs e)
        {
            AutoTasks(DateTime.Now);
        }

        /// <summary>
        /// What is due at now: the users of each reader that answers saved into SaveAutoDirectory
        /// (DataHK.SaveUsersToFile) and, with ArchiveActivated, archived; then the restart through
        /// Stop_handkey.
        /// </summary>
        public void AutoTasks(DateTime now)
        {
            if (now >= nextSave)
            {
                // The next save is planned before any reader is touched, so a failing reader does
                // not make the save run again on every tick.
                nextSave = NextSave(now);
                // Remembered so that only a polling that was running is restarted after the users
                // are read.
                bool polling = HandReaderControl.Control.IsPolling();
                HandReaderControl.Control.StopPolling();
                foreach (DMIHandReader r in HandReaderControl.Control.GetReaders())
                {
                    try
                    {
                        // A reader that does not answer is skipped with no log line; one that
                        // throws is logged, and the loop goes on to the next.
                        if (r.ReponseOK())
                        {
                            ArrayList users = r.GetAllUsers();
                            DataHK.Data.SaveUsersToFile(r.GetName(), users, Params.Parametres.SaveAutoDirectory);
                            if (Params.Parametres.ArchiveActivated)
                                DataHK.Data.ArchiveUsers(r.LecteurID, users, now);
                            AddLog("Sauvegarde automatique des users du lecteur " + r.GetName(), MessageType.info);
                        }
                    }
                    catch (Exception error)
                    {
                        AddLog("-ERREUR : sauvegarde automatique du lecteur " + r.GetName() + " : " + error.Message, MessageType.error);
                    }
                }
                if (polling)
                    HandReaderControl.Control.RestartPolling();
            }
            if (now >= nextRestart)
            {
                // Cleared before the restart is launched, so later ticks do not launch it again.
                nextRestart = DateTime.MaxValue;
                AddLog("Redémarrage automatique", MessageType.info);
                HKRestart.LancerStop_HandKey(true, false);
            }
        }

        public void AddLog(string val, MessageType msgType)
        {
            // The OnMsg handlers of DataHK and HandReaderControl can call this from other threads;
            // BeginInvoke reruns it on the window's thread without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new EventMsg(AddLog), val, msgType);
                return;
            }
            listBoxLog.Items.Add(DateTime.Now.ToString("HH:mm:ss ") + val);
            // Scrolls the list so the newest line is visible.
            listBoxLog.TopIndex = listBoxLog.Items.Count - 1;
        }

        public void ShowReaders()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ShowReaders));
                return;
            }
            readersComponent1.LoadReaders(HandReaderControl.Control.GetReaders());
        }

        public void ReaderStateChange(DMIHandReader r, MIVENIX.States OldState)
        {
            // OldState is not used; the whole grid is reloaded from the readers.
            ShowReaders();
        }

        public void CountPassage(int count, DMIHandReader r)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandReaderControl.EventCountPassage(CountPassage), count, r);
                return;
            }
            labelCount.Text = "Passages du repas : " + count;
            ShowReaders();
        }

        /// <summary>The users of the reader selected in the grid into the file chosen in the dialog, read with polling stopped.</summary>
        private void SaveSelectedReaderUsers()
        {
            DMIHandReader r = readersComponent1.SelectedReader;
            bool polling = HandReaderControl.Control.IsPolling();
            HandReaderControl.Control.StopPolling();
            try
            {
                DataHK.Data.SaveUsersToFile(r.GetName(), r.GetAllUsers(), true);
            }
            finally
            {
                // Runs even when reading or saving throws, so polling is not left stopped.
                if (polling)
                    HandReaderControl.Control.RestartPolling();
            }
        }

        /// <summary>An item of the menu for a user's action; what the action throws goes to the log.</summary>
        private void AddMenuItem(ToolStripMenuItem menu, string text, MethodInvoker action)
        {
            // The wrapper catches what an action throws and logs it, so it does not reach the
            // message loop.
            menu.DropDownItems.Add(text, null, delegate
            {
                try
                {
                    action();
                }
                catch (Exception error)
                {
                    AddLog("-ERREUR : " + error.Message, MessageType.error);
                }
            });
        }

        private void buttonReaders_Click(object sender, EventArgs e)
        {
            ReadersForm form = new ReadersForm();
            form.LoadReaders(HandReaderControl.Control.GetReaders());
            form.ShowDialog(this);
            // Reloads the grid after the dialog, whose edits go straight to the reader objects.
            ShowReaders();
        }

        private void InitializeComponent()
        {
            this.readersComponent1 = new HandKeyControl.ReadersComponent();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonReaders = new System.Windows.Forms.Button();
            this.labelCount = new System.Windows.Forms.Label();
            this.listBoxLog = new System.Windows.Forms.ListBox();
            this.timerAuto = new System.Windows.Forms.Timer();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            ToolStripMenuItem menuUsers = new ToolStripMenuItem("Utilisateurs");
            AddMenuItem(menuUsers, "Synchroniser les lecteurs", delegate { HandReaderControl.Control.SynchroLecteurs(); });
            AddMenuItem(menuUsers, "Sauvegarder les utilisateurs du lecteur sélectionné...", SaveSelectedReaderUsers);
            AddMenuItem(menuUsers, "Remplacer les utilisateurs de la base par un fichier...", delegate { DataHK.Data.SaveFileUserToBase_DeleteExisting(); });
            AddMenuItem(menuUsers, "Archiver un fichier d'utilisateurs...", delegate { DataHK.Data.ArchiveUsersFile(); });
            AddMenuItem(menuUsers, "Seuil de rejet à zéro pour tous les utilisateurs", delegate { DataHK.Data.setRejectTo_zero_forAllUsers(); });
            ToolStripMenuItem menuProgram = new ToolStripMenuItem("Programme");
            AddMenuItem(menuProgram, "Redémarrer", delegate { HKRestart.LancerStop_HandKey(true, false); });
            AddMenuItem(menuProgram, "Arrêter", delegate { HKRestart.LancerStop_HandKey(); });
            this.menuStrip.Items.Add(menuUsers);
            this.menuStrip.Items.Add(menuProgram);
            this.menuStrip.Name = "menuStrip";
            // 
            // readersComponent1
            // 
            this.readersComponent1.Dock = System.Windows.Forms.DockStyle.Top;
            this.readersComponent1.Name = "readersComponent1";
            this.readersComponent1.Size = new System.Drawing.Size(640, 140);
            this.readersComponent1.TabIndex = 0;
            // 
            // buttonReaders
            // 
            this.buttonReaders.Location = new System.Drawing.Point(3, 4);
            this.buttonReaders.Name = "buttonReaders";
            this.buttonReaders.Size = new System.Drawing.Size(160, 23);
            this.buttonReaders.TabIndex = 0;
            this.buttonReaders.Text = "Propriétés des lecteurs";
            this.buttonReaders.Click += new System.EventHandler(this.buttonReaders_Click);
            // 
            // labelCount
            // 
            this.labelCount.Location = new System.Drawing.Point(180, 8);
            this.labelCount.Name = "labelCount";
            this.labelCount.Size = new System.Drawing.Size(300, 18);
            this.labelCount.Text = "Passages du repas : 0";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonReaders);
            this.panelButtons.Controls.Add(this.labelCount);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(640, 31);
            this.panelButtons.TabIndex = 1;
            // 
            // listBoxLog
            // 
            this.listBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxLog.HorizontalScrollbar = true;
            this.listBoxLog.Name = "listBoxLog";
            this.listBoxLog.TabIndex = 2;
            // 
            // timerAuto
            // 
            this.timerAuto.Interval = 1000;
            this.timerAuto.Tick += new System.EventHandler(this.timerAuto_Tick);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(640, 460);
            this.Controls.Add(this.listBoxLog);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.readersComponent1);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "HandKeyControl";
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
