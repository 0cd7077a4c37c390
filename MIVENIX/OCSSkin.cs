/*
 * Keeps one process-wide OCSSkin, which each CreateOCSSkin call replaces. DeclareSkinWinControl
 * walks a control tree, maps each control's type to a skin name and passes it to ApplySkin.
 * ApplySkin only records the last non-empty name in the static SkinName, and only while a skin
 * object is present.
 */
using System.Windows.Forms;

namespace MIVENIX
{
    public class OCSSkin
    {
        //Nouveau fond d'ecran Enfants rouge
        public const string FormEnfant = "FormEnfant";

        public static void CreateOCSSkin(object vSkin, string filename)
        {
            _ocsSkin = new OCSSkin(vSkin, filename);
        }
        public static void CreateOCSSkin(string filename)
        {
            // Passes a new object so that Skin is not null and ApplySkin records names.
            _ocsSkin = new OCSSkin(new object(), filename);
        }

        /// <summary>
        /// Skin 
        /// </summary>
        private object _Skin = null;

        private OCSSkin(object vSkin, string filename)
        {
            _Skin = vSkin;
        }

        public static OCSSkin ocsSkin
        {
            get { return _ocsSkin; }
        }
        private static OCSSkin _ocsSkin = null;

        private static string SkinName = "";

        private object Skin
        {
            get { return _Skin; }
        }

        public void ApplySkin(Control control, string vSkinName)
        {
            try
            {
                // With no skin object, nothing is recorded.
                if (Skin == null) return;

                // An empty name keeps the name recorded before.
                if (vSkinName != "")
                    SkinName = vSkinName;
            }
            catch
            {
            }
        }

        public void DeclareSkinWinControl(Control control)
        {
            DeclareSkinControl(control);
            // A container is declared by the first step of the recursive call, so each control
            // gets exactly one DeclareSkinControl call.
            for (int i = 0; i < control.Controls.Count; i++)
            {
                if (isConteneur(control.Controls[i]))
                    DeclareSkinWinControl(control.Controls[i]);
                else
                    DeclareSkinControl(control.Controls[i]);
            }
        }

        public void DeclareSkinControl(Control control)
        {
            // TabPage derives from Panel, so it takes the panel skin. Form, TabControl and
            // unlisted types match no branch and get no ApplySkin call.
            if (control is System.Windows.Forms.GroupBox)
                ApplySkin(control, "PanelCarreTitreBeige");
            else if (control is System.Windows.Forms.Panel)
                ApplySkin(control, "PanelRondNoTitreGris");
            else if (control is System.Windows.Forms.RadioButton)
                ApplySkin(control, "RadioButton");
            else if (control is System.Windows.Forms.CheckBox)
                ApplySkin(control, "CheckBox");
            else if (control is System.Windows.Forms.TextBox)
                ApplySkin(control, "Edit");
            else if (control is System.Windows.Forms.Button)
                ApplySkin(control, "Button");
        }

        private bool isConteneur(Control Control)
        {
            // Only these types are descended into, so children of any other control type are not
            // visited.
            return ((Control is TabPage) || (Control is Panel) || (Control is TabControl) || (Control is Form)
                    || (Control is System.Windows.Forms.GroupBox));
        }

    }
}
