using System;
using System.Threading;
using System.Windows.Forms;

namespace HandKeyControl
{
    /// <summary>
    /// Start of handkeycontrol.exe. The arguments are those Stop_handkey passes: delay_sec=N waits
    /// N seconds first, no_load leaves the user download out of this start, autostart starts the
    /// readers once the window is shown.
    /// </summary>
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            MainForm form = new MainForm();
            if (Start(args, form))
                form.Shown += new EventHandler(form_Shown);
            Application.Run(form);
            Stop();
        }

        private static void form_Shown(object sender, EventArgs e)
        {
            HandReaderControl.Control.StartPolling();
        }

        /// <summary>
        /// Reads the arguments, the settings, the users and the readers of the database, connects
        /// the readers and hands their events on to the window and the database. Returns true when
        /// autostart was given.
        /// </summary>
        public static bool Start(string[] args, MainForm form)
        {
            bool autostart = false;
            bool noLoad = false;
            foreach (string arg in args)
            {
                string a = arg.ToLower();
                if (a == "autostart")
                    autostart = true;
                else if (a == "no_load")
                    noLoad = true;
                else if (a.StartsWith("delay_sec="))
                    Thread.Sleep(1000 * int.Parse(a.Substring("delay_sec=".Length)));
            }

            Params.Parametres = new Params();
            Params.Parametres.Load();
            if (noLoad)
                Params.Parametres.LoadAllLecteursOnStart = false;

            DataHK.Data = new DataHK();
            DataHK.Data.OnMsg += new EventMsg(form.AddLog);
            UserInfos.Users = DataHK.Data.GetUsersFromBase();

            HandReaderControl.Control = new HandReaderControl();
            HandReaderControl.Control.OnMsg += new EventMsg(form.AddLog);
            HandReaderControl.Control.OnNewTemplate += new HandReaderControl.EventUserChange(NewTemplate);
            HandReaderControl.Control.OnUserRemoved += new HandReaderControl.EventUserRemoved(UserRemoved);
            HandReaderControl.Control.OnReaderPropertyChange += new HandReaderControl.EventReaderPropertyChange(ReaderPropertyChange);
            HandReaderControl.Control.OnReaderStateChange += new DMIHandReader.EventReaderStateChange(form.ReaderStateChange);
            HandReaderControl.Control.OnCountPassage += new HandReaderControl.EventCountPassage(form.CountPassage);

            HandReaderControl.Control.connectReaders(DataHK.Data.GetReadersFromBase(Params.Parametres.lecteurIDManaged, Params.Parametres.comport));
            if (Params.Parametres.AfficheurComNum != 0)
                HandReaderControl.Control.afficheurPosAdd(Params.Parametres.AfficheurComNum);
            form.ShowReaders();
            form.StartAutoTasks();
            return autostart;
        }

        private static void NewTemplate(DMIHandReader r, UserInfos user)
        {
            DataHK.Data.UpdateUser(user, Params.Parametres.MAJBaseOnEachUserChange);
        }

        private static void UserRemoved(DMIHandReader r, int userID)
        {
            DataHK.Data.RemoveUser(userID);
        }

        private static void ReaderPropertyChange(DMIHandReader r)
        {
            DataHK.Data.AddOrUpdateLecteur(r);
        }

        /// <summary>At close: the readers stopped and released, the database disconnected.</summary>
        public static void Stop()
        {
            HandReaderControl.Control.StopPolling();
            HandReaderControl.Control.ReleaseRessources();
            DataHK.Data.Disconnect();
        }
    }
}
