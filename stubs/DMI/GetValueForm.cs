// Replacement for the DMI utility library (not part of the sources): a small window that asks
// the user for a value.
using System;
using System.Windows.Forms;

namespace DMI
{
    public class GetValueForm : Form
    {
        readonly DateTimePicker picker = new DateTimePicker();

        GetValueForm(string caption)
        {
            Text = caption;
            ClientSize = new System.Drawing.Size(320, 70);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = "dd/MM/yyyy HH:mm";
            picker.SetBounds(10, 10, 300, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(235, 40, 75, 23);
            Controls.Add(picker);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>A date and time the user enters; throws when the window is closed without OK.</summary>
        public static DateTime getDateTime(string caption)
        {
            using (GetValueForm form = new GetValueForm(caption))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    throw new Exception("Traitement abandonné");
                return form.picker.Value;
            }
        }
    }
}
