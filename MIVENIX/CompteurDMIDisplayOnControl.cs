/*
 * Shows a counter's name and value in a Windows Forms control, or on the DMI console when the
 * control is null. Updates go through Invoke when the caller is not on the control's thread. start
 * shows a started message, stop does nothing, and test always succeeds.
 */
using System.Windows.Forms;
using DMI;

namespace MIVENIX
{
    /// <summary>
    /// Affiche le total dans la console DMI
    /// </summary>
    public class CompteurDMIDisplayOnControl : CompteurDMIDisplayInterface
    {
        Control _displayControl;
        string _name = "Compteur";


        public CompteurDMIDisplayOnControl(string name, Control displayControl)
        {
            _displayControl = displayControl;
            _name = name;
        }

        #region MIVENIX Implementations
        public override string ToString()
        {
            return "DMIConsole";
        }

        public bool displayCount(int value)
        {
            display(_name + " : " + value.ToString());
            return true;
        }

        void display(string msg)
        {
            if (_displayControl == null)
                DMIConsole.WriteLine(msg);
            else
            {
                // The update is wrapped in a delegate so it can run either directly or through
                // Invoke on the thread that owns the control.
                MethodInvoker method = delegate() { _displayControl.Text = msg; };
                if (_displayControl.InvokeRequired)
                    _displayControl.Invoke(method);
                else
                    method();
            }
        }
        public bool start()
        {
            display(_name + " démarré");
            return true;
        }
        public void stop()
        {
        }
        public bool test()
        {
            return true;
        }
        #endregion
    }
}
