/*
 * Polls a set of counters on a one-shot System.Threading.Timer that is re-armed after each run,
 * every 1000 ms. Each tick runs checkCount under a static lock. It recomputes counts only when a
 * new passage exists or the reservation meal date changed, then updates displays and raises
 * OnCountChange. The first manager constructed becomes compteurManagerDefaut. stop ends the cycle
 * by disposing the timer under lock_timer, which the callback also takes before re-arming.
 */
using System;
using System.Collections.Generic;
using System.Threading;


using DMI;

namespace MIVENIX
{
    public class CompteurManager
    {


        #region event delegate

        public event CountChangeEventDelegate OnCountChange;
        #endregion event delegate

        List<CompteurDMI> _compteurList;
        Timer _timer;

        DataConnectionOCS  _dataConnection;
        /// <summary>
        /// Assigned only when still null, so later managers do not replace the first one.
        /// </summary>
        public static CompteurManager  compteurManagerDefaut = null;

        bool _threadtest;
        /// <summary>
        /// Used as the due time with a period of -1, so each arming gives one callback.
        /// </summary>
        int _timerInterval_ms = 1000;

        public CompteurManager(DataConnectionOCS  vdataConnection, List<CompteurDMI> v_compteurList)
        {
            _compteurList = v_compteurList;
            _dataConnection = vdataConnection;

            if (compteurManagerDefaut == null)
                compteurManagerDefaut = this;

        }

        public void start()
        {
            // With a null or empty list, nothing starts and no timer is created. Calling start
            // again re-arms the existing timer instead of making a second one.
            if (_compteurList != null && _compteurList.Count>0)
            {
                foreach (CompteurDMI cdmi in _compteurList)
                {
                    try
                    {
                        // A failure on one counter is logged, and the remaining counters still
                        // start.
                        cdmi.start();
                    }
                    catch (Exception e)
                    {
                        DMIConsole.WriteLine("Erreur au démarrage du compteur :" + e.Message);
                    }
                }


                if (_timer != null)
                    _timer.Change(_timerInterval_ms, -1);
                else
                    _timer = new System.Threading.Timer(new System.Threading.TimerCallback(timerCheckCountOnTimer), null, _timerInterval_ms, -1);


                
                
            }

        }


        public void stop()
        {
            try
            {


                foreach (CompteurDMI cdmi in _compteurList)
                {
                    try
                    {
                        cdmi.stop();
                    }
                    catch
                    {
                    }
                }

                // Under lock_timer, so that a finishing callback never re-arms a disposed timer.
                lock (lock_timer)
                {
                    if (_timer == null)
                        return;

                    _timer.Change(-1, -1); //INF	Désactive l'appel de la méthode de rappel
                    _timer.Dispose();
                    _timer = null;
                }
            }
            catch (Exception e)
            {
                DisplayMsg("Erreur compteur : " + e.Message, DMIConsole.LogLevel.Error);
            }

        }

        public List<CompteurDMI> compteurList
        {
            get { return _compteurList; }
        }

        /// <summary>
        /// Returns one line per counter, built from its ToString, marked OK or Echec.
        /// </summary>
        public string test()
        {

            string retstr = "";
            foreach (CompteurDMI cpt in _compteurList)
            {
                if (cpt.test())
                    retstr = retstr + cpt.ToString() + " : OK " + Environment.NewLine;
                else
                    retstr = retstr + cpt.ToString() + " : Echec "+ Environment.NewLine;
            }

            return retstr;
            
        }

        /// <summary>
        /// Static, so forced checks and timer checks of all managers run one at a time.
        /// </summary>
        private static object lock_checkCount = new object();

        /// <summary>
        /// Guards _timer between stop and the callback that re-arms it.
        /// </summary>
        private object lock_timer = new object();

        /// <summary>
        /// A forced check skips change detection and resends every counter's value to its display.
        /// </summary>
        public void checkCountForce()
        {
            lock(lock_checkCount)
            {
                checkCount(true);
            }
        }

        /// <summary>
        /// Returns the last value recorded on the matching counter without querying the database,
        /// or -1 when no counter matches.
        /// </summary>
        public int getCountfromCompteurOnTouchPanel(int readerID_touchpanel)
        {
            CompteurDMI cpt = getCompteurOnTouchpanel(readerID_touchpanel);
            if (cpt != null)
                return cpt.currentCount;
            else
                return -1;
        }
        
        public CompteurDMI getCompteurOnTouchpanel(int readerID)
        {
            // Returns the first counter in list order whose touch-panel ID matches.
            foreach (CompteurDMI cpt in _compteurList)
                if (cpt.idTouchpanel == readerID)
                    return cpt;
            
            return null;
        }
       

        private void checkCount(bool forceCkeck)
        {
            try
            {
                // Short-circuits. A forced check runs neither database test. When a new passage is
                // found, the meal-date test is skipped, so its stored date is not updated on that
                // tick.
                if (forceCkeck ||
                        CompteurDMI.newPassageAdded(_dataConnection) ||
                        currentDateRepasResaChange())
                {
                    foreach (CompteurDMI cpt in _compteurList)
                    {
                        int currentValue = cpt.currentCount;
                        int newCount = 0;
                        {
                            newCount = cpt.getCountPassage(_dataConnection);

                            // Counters whose value did not change get no display update and no
                            // event, unless the check is forced.
                            if (forceCkeck || newCount != currentValue)
                            {
                                cpt.displayCount(newCount, forceCkeck);

                                if (OnCountChange != null)
                                {
                                    // Calls through a copy so that the delegate tested above is
                                    // the one invoked.
                                    CountChangeEventDelegate temp = OnCountChange;
                                    temp(cpt, new CountChangeEventArgs(newCount,cpt.Id));
                                }
                          
                                
                            }
                            
                        }
                    }
                }


            }
            catch (Exception e)
            {
                // An exception ends the loop for the counters not yet processed on this tick. It
                // is logged, and the next tick tries again.
                DisplayMsg("Erreur compteur : " + e.Message, DMIConsole.LogLevel.Error);
            }

        }

        /// <summary>
        /// Starts at the current time, so the first comparison reports a change unless the query
        /// returns exactly that value.
        /// </summary>
        DateTime _currentDateRepasResa = DateTime.Now;

        private bool currentDateRepasResaChange()
        {
            DateTime dt = CompteurResaDejeuner.getCurrentDateRepasResa(_dataConnection);
            if (_currentDateRepasResa != dt)
            {
                _currentDateRepasResa = dt;
                return true;
            }
            else
                return false;

        }

        //==========================================================================
        //Thread
        //==========================================================================

        private void timerCheckCountOnTimer(object target)
        {
            // The check finishes before the timer is re-armed.
            lock (lock_checkCount)
            {
                checkCount(false);

            }
            // Re-arms only while _timer is non-null. After stop has disposed it and set it to
            // null, the callback leaves it alone.
            lock (lock_timer)
                if (_timer != null)
                    _timer.Change(_timerInterval_ms, -1);
        }


        protected void DisplayMsg(string msg,DMIConsole.LogLevel msgType)
        {
            DMIConsole.WriteLine(msg, msgType);
        }

        //==========================================================================
        //Debug Thread test
        //==========================================================================
        public void Threadtest(bool value)
        {
                // Switches the timer to a repeating 150 ms schedule. The flag is only stored here.
                _threadtest = value;

                if (_timer != null)
                    _timer.Change(150, 150);  //150 ms de timeout au départ, puis 150ms
            }
    }
}
