/*
 * A Windows Forms dialog that shows a list of readers in an editable ReadersComponent and writes
 * that list to the database when the save button is clicked. The caller hands the list in through
 * LoadReaders, which both fills the component and keeps the same list for saving. When the form
 * loads, the component is switched to edit mode and set to show all readers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FirebirdSql.Data.Isql;
using MiscUtil;
using FirebirdSql.Data.FirebirdClient;


namespace HandKeyControl
{
    public class ReadersForm : Form
    {
        #region Variables

        /// <summary>
        /// Starts as an empty list, so saving before LoadReaders passes an empty list rather than
        /// null.
        /// </summary>
        private ArrayList _readers =   new ArrayList();

        public static ReadersForm readersForm;


        #endregion

        public ReadersForm()
        {
            InitializeComponent();
        }

        public void LoadDataset(DatasetReaderInfo datasetReaderInfo)
        {

    
        }
        public void LoadReaders(ArrayList vreaders)
        {
            // The list is passed on as given and kept in _readers for Enregistrer.
            _readers = vreaders;
            readersComponent1.LoadReaders(vreaders);
        }

        /// <summary>
        /// Releases designer-created components only when disposing is true, meaning a direct
        /// Dispose call rather than a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.readersComponent1 = new HandKeyControl.ReadersComponent();
            this.buttonSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // readersComponent1
            // 
            this.readersComponent1.Location = new System.Drawing.Point(3, 3);
            this.readersComponent1.Name = "readersComponent1";
            this.readersComponent1.Size = new System.Drawing.Size(619, 140);
            this.readersComponent1.TabIndex = 0;
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(538, 149);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 1;
            this.buttonSave.Text = "Enregistrer";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // ReadersForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(625, 185);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.readersComponent1);
            this.Name = "ReadersForm";
            this.Text = "Propriétés des lecteurs";
            this.Load += new System.EventHandler(this.ReadersForm_Load);
            this.ResumeLayout(false);

        }


        #endregion

        private CurrencyManager currencyManager;

        private System.ComponentModel.IContainer components;
        
        
        private void readersComponent1_Load(object sender, EventArgs e)
        {

        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
        private ReadersComponent readersComponent1;
        private Button buttonSave;

        /// <summary>
        /// Runs at form load, switching the component to editable, show-all mode.
        /// </summary>
        private void ReadersForm_Load(object sender, EventArgs e)
        {
            readersComponent1.EditMode = true;
            readersComponent1.showAll = true;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Saves the list last given to LoadReaders, or the initial empty list; the form stays
            // open afterwards.
            DataHK.Data.SaveReadersToBase(_readers);
        }

    }
}
