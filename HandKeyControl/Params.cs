/*
 * Holds the program's settings, reads them from HandKeyControl.ini in the application folder,
 * writes them back, and launches the Stop_handkey.exe helper. A Params instance starts from its
 * field initializers. Load then overwrites fields from the file, mostly one key at a time, keeping
 * the prior value when a key fails to parse and resetting the timeouts to a default when they fall
 * outside a fixed range. Save writes the fields back under the same sections and keys, with
 * booleans as "1" or "0" so Load reads them back unchanged. WriteConsoleIfAsked consults the
 * static Parametres instance before printing debug text.
 */
using System;
using System.Collections;
using DMI;

namespace HandKeyControl
{
    public class Params
    {
        /// <summary>
        /// Shared instance read by WriteConsoleIfAsked; while it is null, no debug output is
        /// written.
        /// </summary>
        public static Params Parametres;

        /// <summary>
        /// Fallback that Load uses both as the ini default and when the LaunchAutoNoResponseDelayMs
        /// value fails to parse.
        /// </summary>
        public static int Default_LaunchAutoNoResponseDelayMs = 5000;

        public static bool OnlyParams = false;

        public static bool SaveMode = false;
        public static bool SaveModeAuto = false;
        public static int SaveModeNumBusLecteur = -1;

        public int comport;

        bool _LaunchAutoNoResponse;
        /// <summary>
        /// Reads as true only when the stored flag is set and ScanLecteurNoResponse is off, so
        /// turning scanning on masks the flag without changing it.
        /// </summary>
        public bool LaunchAutoNoResponse
        {
            get { return _LaunchAutoNoResponse && !ScanLecteurNoResponse; }
            set { _LaunchAutoNoResponse = value; }
        }
        public int LaunchAutoNoResponseDelayMs;
        public bool ScanLecteurNoResponse;
        public bool LoadAllLecteursOnStart;
        public bool DisplaySolde = true;
        public bool SaveResultLog = true;
        public bool DebugLog;
        public int OpenGacheMs;
        public bool CmdGetStatus_CheckNullStatus;
        public bool SaveUserScore;
        public int MaxHandPassDelaySec = 120;
        public bool MAJBaseOnEachUserChange = true;

        public bool SaveAutoActivated;
        public bool ArchiveActivated;
        public string SaveAutoDirectory;
        public TimeSpan SaveAutoTime;

        /// <summary>
        /// Load and Save neither read nor write this field, so it keeps its initial value unless it
        /// is assigned directly.
        /// </summary>
        public bool ControlerAcces = true;

        public bool BeepInactive;

        public uint TimeOutms_GetStatus = 1000;
        public uint TimeOutms_DefautSerial = 2000;
        public uint TimeOutms_LongOperation = 20000;
        public int TimerPollms = 100;
        public int LockTimeOutMs = 2000;

        // afficheur
        public int AfficheurComNum; // 1,2,...
        public string AfficheurListLecteurs = ""; //23:2;2:0,32,56
        public bool SavePurge;

        // ex "0, 2, 3"
        private string _Compteurs;
        /// <summary>
        /// Rebuilt from the comma-separated _Compteurs text on every read, so each access parses
        /// again and returns a new list; changing the returned list has no effect unless it is
        /// assigned back through the setter.
        /// </summary>
        public ArrayList Compteurs
        {
            get
            {
                ArrayList lst = new ArrayList();
                if (_Compteurs.Length > 0)
                {
                    string val = "";
                    // Splits by hand: characters collect in val until a comma, then val is parsed.
                    // int.Parse tolerates the surrounding spaces, so "0, 2, 3" gives 0, 2, 3. A
                    // piece that fails to parse, such as an empty piece between two commas, is
                    // dropped silently.
                    for (int i = 0; i < _Compteurs.Length; i++)
                    {
                        if (_Compteurs[i] == ',')
                        {
                            try 
                            {
                                lst.Add(int.Parse(val));
                            }
                            catch
                            { }
                            val = "";
                        }
                        else
                            val += _Compteurs[i];
                    }
                    // Parses the last piece, which has no comma after it; with the setter's
                    // trailing comma, as in "3,5,", val is empty here and nothing is added.
                    if (val != "")
                    {
                        try
                        {
                            lst.Add(int.Parse(val));
                        }
                        catch
                        { }
                    }
                }
                return lst;
            }
            set
            {
                // Writes each value followed by a comma, so [3, 5] becomes "3,5," and an empty
                // list becomes an empty string, which the getter reads back as an empty list.
                _Compteurs = "";
                foreach (int i in value)
                {
                    _Compteurs += i.ToString() + ',';
                }
            }
        }

        // ex "0, 2, 3"
        public string lecteurIDManaged = "";

        // ex "0, 6, 18"
        public string restartAutoHours = "";

        /// <summary>
        /// A blank lecteurIDManaged means every reader id is managed. Otherwise the id's decimal
        /// text is compared with each trimmed comma-separated entry, so with "0, 2, 3" id 2
        /// matches, but an entry written as "02" would not.
        /// </summary>
        public bool lecteurIsManaged(int id)
        {
            if (lecteurIDManaged.Trim() == "")
                return true;

            foreach (string id2 in lecteurIDManaged.Split(','))
            {
                if (id.ToString() == id2.Trim())
                    return true;
            }
            return false;
        }

        public TimeSpan getNextRestart()
        {
            // Passes the raw restartAutoHours text, such as "0, 6, 18", to DaySheduler.getNextTime
            // and returns its result unchanged.
            return DaySheduler.getNextTime(restartAutoHours);
        }

        public bool OpenGacheTimeIsGerer()
        {
            // Any non-zero OpenGacheMs counts as set, negative values included; 0 is also what
            // Load falls back to when the key is missing or not a number.
            return OpenGacheMs != 0;
        }

        public bool MultiHandkeyProcess;
        public bool lecteurIsProx;

        // Initialisation
        public Params()
        {
        }
        // charge le fichier HandKeyControl.ini dans Params
        public void Load()
        {
            // The file name is resolved against the application folder. The com value is parsed
            // outside any try, so a non-numeric value makes Load throw before the later settings
            // are read; most later keys are wrapped so that a bad value leaves the field as it
            // was.
            IniFile iniFile = new IniFile(DMIFileNameFunctions.AddToApplicationPath("HandKeyControl.ini"));
            // [GENERAL]
            comport = int.Parse(iniFile.GetValue("general", "com", "0"));
            try
            {
                _LaunchAutoNoResponse = iniFile.GetValue("general", "LaunchAutoNoResponse", "1") == "1";
            }
            catch
            { }
            try
            {
                // Read from the options section, unlike its flag, which is in general.
                LaunchAutoNoResponseDelayMs = int.Parse(iniFile.GetValue("options", "LaunchAutoNoResponseDelayMs", Default_LaunchAutoNoResponseDelayMs.ToString()));
            }
            catch
            {
                LaunchAutoNoResponseDelayMs = Default_LaunchAutoNoResponseDelayMs;
            }

            LoadAllLecteursOnStart = iniFile.GetValue("general", "LoadAllLecteursOnStart", "0") == "1";
            SavePurge = iniFile.GetValue("general", "SavePurge", "0") == "1";

            // [COMPTEURS]
            _Compteurs = iniFile.GetValue("compteur", "Compteurs", "");
            // When the Compteurs key yields no numbers, the per-port keys are read instead, and a
            // port is kept only when its Connected key is "1" and its port is non-zero. For
            // example, CompteurComPort=3 with CompteurConnected=1 and Compteur2ComPort=0 gives
            // [3].
            if (Compteurs == null || Compteurs.Count == 0)
            {
                ArrayList cps = new ArrayList();
                int cp1 = 0;
                int cp2 = 0;
                bool cp1Active = false;
                bool cp2Active = false;
                try
                {
                    cp1 = int.Parse(iniFile.GetValue("compteur", "CompteurComPort", "0"));
                }
                catch
                { }
                cp1Active = iniFile.GetValue("compteur", "CompteurConnected", "0") == "1";
                if (cp1Active && cp1 != 0)
                    cps.Add(cp1);
                try
                {
                    cp2 = int.Parse(iniFile.GetValue("compteur", "Compteur2ComPort", "0"));
                }
                catch
                { }
                cp2Active = iniFile.GetValue("compteur", "Compteur2Connected", "0") == "1";
                if (cp2Active && cp2 != 0)
                    cps.Add(cp2);

                // Assigning through the property rewrites _Compteurs, here to "3," for [3], so a
                // later Save stores the list under the Compteurs key.
                Compteurs = cps;
            }

            // [OPTIONS]

            try
            {
                DisplaySolde = iniFile.GetValue("affichage", "DisplaySolde", "1") == "1";
            }
            catch
            { }
            try
            {
                SaveResultLog = iniFile.GetValue("general", "SaveResultLog", "1") == "1";
            }
            catch
            { }
            try
            {
                DebugLog = iniFile.GetValue("general", "DebugLog", "0") == "1";
            }
            catch
            { }
            try
            {
                OpenGacheMs = int.Parse(iniFile.GetValue("options", "OpenGacheMs", "0"));
            }
            catch
            {
                OpenGacheMs = 0;
            }
            try
            {
                CmdGetStatus_CheckNullStatus = iniFile.GetValue("options", "CmdGetStatus_CheckNullStatus", "0") == "1";
            }
            catch
            { }
            try
            {
                ScanLecteurNoResponse = iniFile.GetValue("options", "ScanLecteurNoResponse", "0") == "1";
            }
            catch
            { }
            try
            {
                // The ini default here is "0", so a missing key sets the flag to false even though
                // the field starts as true.
                MAJBaseOnEachUserChange = iniFile.GetValue("options", "MAJBaseOnEachUserChange", "0") == "1";
            }
            catch
            { }
            try
            {
                SaveUserScore = iniFile.GetValue("general", "SaveUserScore", "0") == "1";
            }
            catch
            { }
            try
            {
                SaveAutoActivated = iniFile.GetValue("save", "SaveAutoActivated", "0") == "1";
            }
            catch
            { }
            try
            {
                ArchiveActivated = iniFile.GetValue("save", "ArchiveActivated", "0") == "1";
            }
            catch
            { }
            try
            {
                SaveAutoDirectory = iniFile.GetValue("save", "SaveAutoDirectory", "");
            }
            catch
            { }
            try
            {
                // An empty or malformed value makes TimeSpan.Parse throw and leaves the earlier
                // value, which is zero on a fresh instance; Save writes it with TimeSpan.ToString,
                // a form that TimeSpan.Parse reads back.
                SaveAutoTime = TimeSpan.Parse(iniFile.GetValue("save", "SaveAutoTime", ""));
            }
            catch
            { }
            try
            {
                BeepInactive = iniFile.GetValue("options", "BeepInactive", "0") == "1";
            }
            catch
            { }
            try
            {
                AfficheurComNum = int.Parse(iniFile.GetValue("options", "AfficheurComNum", "0"));
            }
            catch
            { }
            try
            {
                AfficheurListLecteurs = iniFile.GetValue("options", "AfficheurListLecteurs", "");
            }
            catch
            { }

            try
            {
                restartAutoHours = iniFile.GetValue("options", "restartAutoHours", "");
            }
            catch
            { }

            // [TIME_OUT_SCAN_lABEL]
            try
            {
                // A negative or non-numeric value fails uint.Parse and keeps the current value,
                // which the range check below then tests.
                TimeOutms_GetStatus = uint.Parse(iniFile.GetValue("time_out_scan", "TimeOutms_GetStatus", "1000"));
            }
            catch
            { }
            // Values outside 100 to 2000 ms become 1000, so 50 and 5000 both give 1000; the checks
            // below apply the same rule to the other timeouts with their own bounds and defaults.
            if (TimeOutms_GetStatus > 2000 || TimeOutms_GetStatus < 100)
                TimeOutms_GetStatus = 1000;
            try
            {
                TimeOutms_DefautSerial = uint.Parse(iniFile.GetValue("time_out_scan", "TimeOutms_DefautSerial", "2000"));
            }
            catch
            { }
            if (TimeOutms_DefautSerial > 6000 || TimeOutms_DefautSerial < 100)
                TimeOutms_DefautSerial = 2000;
            try
            {
                TimeOutms_LongOperation = uint.Parse(iniFile.GetValue("time_out_scan", "TimeOutms_LongOperation", "20000"));
            }
            catch
            { }
            // Long operations accept 1000 to 50000 ms, so 60000 becomes 20000.
            if (TimeOutms_LongOperation > 50000 || TimeOutms_LongOperation < 1000)
                TimeOutms_LongOperation = 20000;
            try
            {
                TimerPollms = int.Parse(iniFile.GetValue("time_out_scan", "TimerPollms", "100"));
            }
            catch
            { }
            // The poll period accepts 10 to 1000 ms, so 5 becomes 100.
            if (TimerPollms > 1000 || TimerPollms < 10)
                TimerPollms = 100;

            try
            {
                LockTimeOutMs = int.Parse(iniFile.GetValue("time_out_scan", "LockTimeOutMs", "2000"));
            }
            catch
            { }
            if (LockTimeOutMs > 10000 || LockTimeOutMs < 500)
                LockTimeOutMs = 2000;

            try
            {
                // Unlike the timeouts, this value has no range check; a bad value keeps the
                // current one, which is 120 on a fresh instance.
                MaxHandPassDelaySec = int.Parse(iniFile.GetValue("options", "MaxHandPassDelaySec", "120"));
            }
            catch
            { }

            try
            {
                lecteurIsProx = iniFile.GetValue("options", "lecteurIsProx", "0") == "1";
            }
            catch
            { }

            // Stored as read, spaces included; lecteurIsManaged trims each entry when it compares.
            lecteurIDManaged = iniFile.GetValue("options", "lecteurIDManaged", "");
            MultiHandkeyProcess = iniFile.GetValue("options", "MultiHandkeyProcess", "0") == "1";
        }

        /// <summary>
        /// Produces "1", the only text that Load treats as true; any other stored value loads as
        /// false.
        /// </summary>
        private String BoolToString(bool val)
        {
            if (val)
                return "1";
            else
                return "0";
        }

        // Sauvegarde les Params dans le fichier HandKeyControl.ini
        public void Save()
        {
            // Writes to the same application-folder file that Load reads, setting each key from
            // the current field values.
            IniFile iniFile = new IniFile(DMIFileNameFunctions.AddToApplicationPath("HandKeyControl.ini"));
            iniFile.SetValue("general", "com", comport.ToString());
            // The stored flag is saved rather than the LaunchAutoNoResponse property, so a flag
            // masked by ScanLecteurNoResponse is still kept on disk.
            iniFile.SetValue("general", "LaunchAutoNoResponse", BoolToString(_LaunchAutoNoResponse));
            iniFile.SetValue("general", "LoadAllLecteursOnStart", BoolToString(LoadAllLecteursOnStart));
            iniFile.SetValue("general", "SaveResultLog", BoolToString(SaveResultLog));
            iniFile.SetValue("general", "DebugLog", BoolToString(DebugLog));
            iniFile.SetValue("general", "SaveUserScore", BoolToString(SaveUserScore));
            iniFile.SetValue("general", "SavePurge", BoolToString(SavePurge));
            iniFile.SetValue("options", "LaunchAutoNoResponseDelayMs", LaunchAutoNoResponseDelayMs.ToString());

            iniFile.SetValue("options", "OpenGacheMs", OpenGacheMs.ToString());
            iniFile.SetValue("options", "CmdGetStatus_CheckNullStatus", BoolToString(CmdGetStatus_CheckNullStatus));
            iniFile.SetValue("options", "ScanLecteurNoResponse", BoolToString(ScanLecteurNoResponse));
            iniFile.SetValue("options", "MAJBaseOnEachUserChange", BoolToString(MAJBaseOnEachUserChange));
            iniFile.SetValue("options", "MaxHandPassDelaySec", MaxHandPassDelaySec.ToString());
            iniFile.SetValue("options", "AfficheurComNum", AfficheurComNum.ToString());
            iniFile.SetValue("options", "AfficheurListLecteurs", AfficheurListLecteurs);
            iniFile.SetValue("options", "BeepInactive", BoolToString(BeepInactive));
            iniFile.SetValue("options", "MultiHandkeyProcess", BoolToString(MultiHandkeyProcess));
            iniFile.SetValue("options", "lecteurIDManaged", lecteurIDManaged);
            iniFile.SetValue("options", "restartAutoHours", restartAutoHours);

            // [COMPTEURS]
            iniFile.RemoveSection("compteur");
            // The section is removed first, so the per-port keys are dropped and only the raw
            // _Compteurs text remains. On reload, the per-port fallback then runs only if that
            // text yields no numbers.
            iniFile.SetValue("compteur", "Compteurs", _Compteurs);

            // [TIME_OUT_SCAN_lABEL]
            iniFile.SetValue("time_out_scan", "TimeOutms_GetStatus", TimeOutms_GetStatus.ToString());
            iniFile.SetValue("time_out_scan", "TimeOutms_DefautSerial", TimeOutms_DefautSerial.ToString());
            iniFile.SetValue("time_out_scan", "TimeOutms_LongOperation", TimeOutms_LongOperation.ToString());
            iniFile.SetValue("time_out_scan", "TimerPollms", TimerPollms.ToString());
            iniFile.SetValue("time_out_scan", "LockTimeOutMs", LockTimeOutMs.ToString());

            // [AFFICHAGE]
            iniFile.SetValue("affichage", "DisplaySolde", BoolToString(DisplaySolde));

            // [SAVE]
            iniFile.SetValue("save", "SaveAutoActivated", BoolToString(SaveAutoActivated));
            iniFile.SetValue("save", "ArchiveActivated", BoolToString(ArchiveActivated));
            iniFile.SetValue("save", "SaveAutoTime", SaveAutoTime.ToString());
            iniFile.SetValue("save", "SaveAutoDirectory", SaveAutoDirectory);

            iniFile.SetValue("options", "lecteurIsProx", BoolToString(lecteurIsProx));

            iniFile.Save();
        }

        public static void WriteConsoleIfAsked(string val)
        {
            // Writes only when a shared Params exists, its DebugLog is on and the console is
            // active; in every other case the text is dropped.
            if (Parametres != null && Parametres.DebugLog && DMIConsole.Active)
                DMIConsole.WriteLine(val);
        }


    }

    /// <summary>
    /// Starts the Stop_handkey.exe helper, either only to stop or to stop and restart, and returns
    /// the result of ProcessTools.CreateProcess.
    /// </summary>
    public class HKRestart
    {
        public static bool LancerStop_HandKey()
        {
            // A plain stop passes no arguments.
            return LancerStop_HandKey(false, false);
        }
        public static bool LancerStop_HandKey(bool RestartHK, bool NoLoadOnStart)
        {
            string pathStop = "Stop_handkey.exe";
            string param = "";
            if (RestartHK)
            {
                // A restart asks for a two-second delay. no_load is added only in this branch, so
                // NoLoadOnStart has no effect when RestartHK is false; (true, true) gives "restart
                // delay_sec=2 no_load".
                param = "restart delay_sec=2";
                if (NoLoadOnStart)
                    param += " no_load";
            }
                
            // The helper's path is relative: ProcessTools.CreateProcess looks for it beside this
            // program, then in the current folder.
            return ProcessTools.CreateProcess(pathStop, param);
        }
    }
}
