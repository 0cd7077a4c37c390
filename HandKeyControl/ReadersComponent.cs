/*
 * Shows one grid row per reader, with each row's Tag holding its DMIHandReader. ShowReader copies
 * a reader's values into its row's cells. CellValueChanged goes the other way: it writes an edited
 * cell into the reader, then redraws the row from it. Column names act as the keys between the
 * grid and the readers. The _loading flag tells the handler which cell writes come from the code
 * rather than the user.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace HandKeyControl
{
    /// <summary>
    /// The hand readers in a grid, one row each. By default it shows what a running reader is
    /// (name, id, bus, state, passages); showAll adds its settings (COM ports, active, controls).
    /// In EditMode the settings can be changed in the grid; each change goes at once to the reader
    /// object, and ReadersForm saves them to the database.
    /// </summary>
    public class ReadersComponent : UserControl
    {
        private DataGridView dataGridView1;
        /// <summary>
        /// True while the code writes cells itself, so CellValueChanged ignores those writes
        /// instead of feeding them back to the reader.
        /// </summary>
        private bool _loading = false;
        /// <summary>
        /// The columns showAll hides or shows. The names must match those given by AddColumn in
        /// InitializeComponent, or Columns[name] returns null and the setters fail.
        /// </summary>
        private static string[] settingColumns = { "ComNum", "ComBadge", "IsActif", "NoControl", "AccesChecked", "CreditChecked" };

        public ReadersComponent()
        {
            InitializeComponent();
        }

        public bool EditMode
        {
            set
            {
                dataGridView1.ReadOnly = !value;
                // Read-only even in edit mode, since the handler has no case for them.
                foreach (string name in new string[] { "LecteurID", "State", "CountPassage" })
                    dataGridView1.Columns[name].ReadOnly = true;
            }
        }

        public bool showAll
        {
            set
            {
                foreach (string name in settingColumns)
                    dataGridView1.Columns[name].Visible = value;
            }
        }

        /// <summary>The reader of the selected row, or null.</summary>
        public DMIHandReader SelectedReader
        {
            // The Tag is the reader that LoadReaders stored in the row.
            get { return dataGridView1.CurrentRow == null ? null : (DMIHandReader)dataGridView1.CurrentRow.Tag; }
        }

        /// <summary>Shows the readers; the row selected stays selected.</summary>
        public void LoadReaders(ArrayList readers)
        {
            _loading = true;
            try
            {
                // The index is kept, not the reader: after a reload the same position is selected,
                // with no selection defaulting to 0.
                int selected = dataGridView1.CurrentRow == null ? 0 : dataGridView1.CurrentRow.Index;
                dataGridView1.Rows.Clear();
                foreach (DMIHandReader r in readers)
                {
                    int i = dataGridView1.Rows.Add();
                    dataGridView1.Rows[i].Tag = r;
                    ShowReader(dataGridView1.Rows[i]);
                }
                // With row 3 selected and only 2 readers now, no row is reselected.
                if (selected < dataGridView1.Rows.Count)
                    dataGridView1.CurrentCell = dataGridView1.Rows[selected].Cells[0];
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// Callers set _loading first, because every cell written here raises CellValueChanged.
        /// </summary>
        private void ShowReader(DataGridViewRow row)
        {
            DMIHandReader r = (DMIHandReader)row.Tag;
            row.Cells["Designation"].Value = r.Designation;
            row.Cells["LecteurID"].Value = r.LecteurID;
            row.Cells["Bus"].Value = r.Bus;
            row.Cells["ComNum"].Value = r.ComNum;
            row.Cells["ComBadge"].Value = r.ComBadge;
            row.Cells["IsActif"].Value = r.IsActif;
            row.Cells["NoControl"].Value = r.NoControl;
            row.Cells["AccesChecked"].Value = r.AccesChecked;
            row.Cells["CreditChecked"].Value = r.CreditChecked;
            row.Cells["State"].Value = r.State.ToString();
            row.Cells["CountPassage"].Value = r.CountPassage;
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row.
            if (_loading || e.RowIndex < 0)
                return;
            DataGridViewRow row = dataGridView1.Rows[e.RowIndex];
            DMIHandReader r = (DMIHandReader)row.Tag;
            object value = row.Cells[e.ColumnIndex].Value;
            // Set because the ShowReader call in finally rewrites the row's cells, which would
            // raise this handler again.
            _loading = true;
            try
            {
                switch (dataGridView1.Columns[e.ColumnIndex].Name)
                {
                    case "Designation": r.Designation = Convert.ToString(value); break;
                    case "Bus": r.Bus = Convert.ToByte(value); break;
                    case "ComNum": r.ComNum = Convert.ToInt32(value); break;
                    case "ComBadge": r.ComBadge = Convert.ToInt32(value); break;
                    // Unlike the other settings, activation goes through
                    // HandReaderControl.ActiveReader instead of a property set.
                    case "IsActif": HandReaderControl.Control.ActiveReader(r, Convert.ToBoolean(value)); break;
                    case "NoControl": r.NoControl = Convert.ToBoolean(value); break;
                    case "AccesChecked": r.AccesChecked = Convert.ToBoolean(value); break;
                    case "CreditChecked": r.CreditChecked = Convert.ToBoolean(value); break;
                }
            }
            catch (Exception)
            {
                // A value that does not convert is replaced by the reader's own.
            }
            finally
            {
                // The row is redrawn from the reader whatever happened: a value that failed to
                // convert, or that a setter altered, is replaced by what the reader holds.
                ShowReader(row);
                _loading = false;
            }
        }

        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check box change is applied at once, not when the cell is left. Mono raises no
            // CurrentCellDirtyStateChanged, so the click (CellContentClick) commits it too.
            if (dataGridView1.CurrentCell is DataGridViewCheckBoxCell)
                dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void AddColumn(DataGridViewColumn column, string name, string header, int width)
        {
            column.Name = name;
            column.HeaderText = header;
            column.Width = width;
            dataGridView1.Columns.Add(column);
        }

        /// <summary>
        /// CellContentClick shares the dirty-state handler so that check boxes commit on click.
        /// Setting showAll false at the end hides the setting columns until a caller shows them.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            AddColumn(new DataGridViewTextBoxColumn(), "Designation", "Lecteur", 120);
            AddColumn(new DataGridViewTextBoxColumn(), "LecteurID", "ID", 40);
            AddColumn(new DataGridViewTextBoxColumn(), "Bus", "Bus", 40);
            AddColumn(new DataGridViewTextBoxColumn(), "ComNum", "COM", 40);
            AddColumn(new DataGridViewTextBoxColumn(), "ComBadge", "COM badge", 70);
            AddColumn(new DataGridViewCheckBoxColumn(), "IsActif", "Actif", 45);
            AddColumn(new DataGridViewCheckBoxColumn(), "NoControl", "Sans contrôle", 80);
            AddColumn(new DataGridViewCheckBoxColumn(), "AccesChecked", "Contrôle accès", 90);
            AddColumn(new DataGridViewCheckBoxColumn(), "CreditChecked", "Contrôle crédit", 90);
            AddColumn(new DataGridViewTextBoxColumn(), "State", "Etat", 90);
            AddColumn(new DataGridViewTextBoxColumn(), "CountPassage", "Passages", 60);
            this.showAll = false;
            // 
            // ReadersComponent
            // 
            this.Controls.Add(this.dataGridView1);
            this.Name = "ReadersComponent";
            this.Size = new System.Drawing.Size(619, 140);
            this.ResumeLayout(false);
        }
    }
}
