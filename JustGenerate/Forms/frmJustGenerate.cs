/*
 * Main window of a table-driven code generator. It reads table names from SQL Server or DB2
 * metadata and lets the user move tables into a grid of table-to-object mappings. It also lets the
 * user define custom filter methods per table, then runs generation on a BackgroundWorker. Every
 * mapping row lives in one typed DataSet: Visible decides whether the grid shows a row and
 * Selected decides whether it is generated, so the available-table list and the grid split one set
 * of names between them. Generate copies the options into fields, builds itemsToGen and starts the
 * worker, whose DoWork calls the stored procedure, business object, business manager, data access,
 * helper, logging, exception and config generators in that order. Worker code reaches controls
 * only through the SynchronizationContext captured in Load, so Load must run before any
 * generation; projects go through ProjectManager, and the target database and DB2 schema persist
 * in settings.
 */
namespace JustGenerate.Forms
{
    using JustGenerate.Classes;
    using JustGenerate.Constants;
    using JustGenerate.Data;
    using JustGenerate.Interfaces;
    using MySqlStoredProcGenerator.Data;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    public class frmJustGenerate : Form
    {
        /// <summary>
        /// Rebuilt from the CRUD check boxes on Generate and on Save, or replaced by an opened
        /// project; DoWork hands it to the stored procedure, business manager and data access
        /// generators.
        /// </summary>
        private CRUDOptions crudOption;
        /// <summary>
        /// Rebuilt on each Generate from rows that are both visible and selected; the worker reads
        /// it for the item loop, the progress total and the WCF service map, so it must not be
        /// replaced while a run is active.
        /// </summary>
        private List<GenerationItem> itemsToGen;
        /// <summary>
        /// Set from the .NET version combo at Generate and Save or from an opened project, and read
        /// in DoWork through GetDotNetVersion.
        /// </summary>
        private Enums.DotNetVersion _dotNetVersion;
        /// <summary>
        /// Chooses the metadata manager for refreshes, custom columns and generation;
        /// cmbDBVersion_SelectedIndexChanged keeps it equal to the combo's selected name.
        /// </summary>
        private Enums.DBVersion _dbVersion;
        /// <summary>
        /// Per table name, the field list fetched the first time that table is picked on the Custom
        /// tab; its IsCustom and MethodFamily flags are edited in place as columns are ticked.
        /// </summary>
        private Dictionary<string, List<CustomField>> customFields;
        /// <summary>
        /// Method name mapped to its own copied field list; filled by btAdd, emptied by btRemove
        /// and DefaultProjectSettings, and replaced wholesale when a project is opened.
        /// </summary>
        private Dictionary<string, List<CustomField>> customMethods;
        private Label label2;
        private Button btGenerate;
        private ListBox lbxGeneratedFiles;
        private Label label3;
        private Button btRefresh;
        private GroupBox groupBox1;
        private ComboBox cmbDotNetVersion;
        private Label label4;
        private TextBox txtNamespace;
        private Label label5;
        private Label label6;
        private StatusStrip statusStrip1;
        /// <summary>
        /// Null means no project and the title is mainTitle alone; otherwise the value is appended
        /// to the title by SetProjectTitle.
        /// </summary>
        private string currentProject;
        /// <summary>
        /// The designer's form text, captured once in Load and used as the base of every title.
        /// </summary>
        private string mainTitle;
        private string outputPath;
        private Enums.Language languageType;
        /// <summary>
        /// Counts UpdateUI messages in a run; it is incremented only on the UI thread through ctx
        /// and is the numerator of every progress report.
        /// </summary>
        private int generatedCount;
        /// <summary>
        /// Copy of txtNamespace taken at Generate; every generator and the WCF service map use this
        /// copy rather than the text box.
        /// </summary>
        private string _namespace;
        /// <summary>
        /// Progress denominator, zeroed at Generate and computed in DoWork only after stored
        /// procedures are done; while it is 0 the UpdateUI handlers list messages without reporting
        /// progress.
        /// </summary>
        private int totalItemsToGen;
        private ToolStripStatusLabel lbStatus;
        private Button btView;
        private CheckBox cbGenerateBO;
        private CheckBox cbGenerateDA;
        private CheckBox cbGenerateBusinessLayer;
        private CheckBox cbWCFServices;
        private CheckedListBox lbxTable;
        private CheckBox cbSelectAllTables;
        /// <summary>
        /// This flag and the five below hold the layer and option check boxes as they were at the
        /// Generate click; DoWork decides which layers to build from these copies.
        /// </summary>
        bool hasBusinessLayer;
        bool hasBusinessObject;
        bool hasDataAccess;
        bool hasWCF;
        bool hasLoggingException;
        bool hasTransactions;
        Button btSelectInto;
        Button btSelectFrom;
        Label label7;
        CheckBox cbDelete;
        CheckBox cbGetById;
        CheckBox cbUpdate;
        CheckBox cbGetAll;
        CheckBox cbAdd;
        TabControl tabControl1;
        TabPage tbStandard;
        TabPage tbCustom;
        Label label9;
        Label label8;
        Button btRefreshTable;
        CheckedListBox cbxColumns;
        ListBox lbxCustomMethod;
        Label label11;
        Label label10;
        TextBox txtGetByName;
        Button btRemove;
        Button btAdd;
        CheckBox cbSelectAllGeneration;
        Label label12;
        CheckBox cbUseTransactions;
        GroupBox groupBox3;
        Button btSPGen;
        /// <summary>
        /// The UI thread's context, captured in Load; a Send from the worker blocks it until the UI
        /// thread has run the delegate.
        /// </summary>
        SynchronizationContext ctx;
        private BackgroundWorker backgroundWorker1;
        private CheckBox cbCustom;
        private ListBox lbxTables;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem mnFile;
        private ToolStripMenuItem mnOpenProject;
        private ToolStripMenuItem mnCloseProject;
        private ToolStripMenuItem mnQuit;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem mnDatabaseConfig;
        private ToolStripMenuItem mnHelp;
        /// <summary>
        /// Assigned from DoWork's return value on the worker thread and shown by
        /// RunWorkerCompleted; an empty string means nothing is shown.
        /// </summary>
        private string generationSummary;
        private ToolStripMenuItem mnSaveProject;
        private ToolStripMenuItem mnAbout;
        private ToolStripMenuItem mnNewProject;
        private ToolStripMenuItem mnContent;
        private ToolStripMenuItem mnOutputPath;
        private RadioButton rbVB;
        private RadioButton rbCSharp;
        private Label label1;
        private ProgressBar progressBar1;
        /// <summary>
        /// Backing field for GenerationItemDataSet; it holds every mapping row, hidden ones
        /// included, and only DefaultProjectSettings clears them.
        /// </summary>
        private GenerationItemData _generationItemDataSet;
        private Button btUpdateDB;
        private CheckBox cbAutoUpdate;
        private RadioButton rbDeleteBy;
        private RadioButton rbUpdateBy;
        private RadioButton rbGetBy;
        private CheckBox cbLogException;
        private ToolStripMenuItem mnUtilities;
        private ToolStripMenuItem mnWCF;
        private ToolStripContainer toolStripContainer1;
        private ToolStrip toolStrip1;
        private ToolStripButton newToolStripButton;
        private ToolStripButton openToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripButton helpToolStripButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripLabel toolStripLabel1;
        private ToolStripComboBox cmbDBVersion;
        private ToolStripButton tsbDatabaseConnection;
        private ToolStripButton tsbOutputPath;
        private Label label13;
        private TextBox txtSchema;
        private ToolTip toolTip1;
        private CheckBox cbUseEntLib;
        private ToolStripMenuItem bUYNOWToolStripMenuItem;
        private ToolStripMenuItem bUYNOWToolStripMenuItem1;
        private CheckBox cbComplexObject;
        private DataGridView dgObjectsToGen;
        private BindingSource tableObjectMappingBindingSource;
        private DataGridViewTextBoxColumn tableNameDataGridViewTextBoxColumn;
        private GenerationItemData generationItemData;
        private DataGridViewTextBoxColumn dBTableNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn objectNameDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn selectedDataGridViewCheckBoxColumn;
        private IContainer components;
        /// <summary>
        /// Lazily created set that holds the table-to-object rows. The designer binds the grid to
        /// the separate generationItemData instance, so rows added here appear in the grid only
        /// after SetObjectMappingGridBinding points the binding source at this set.
        /// </summary>
        private GenerationItemData GenerationItemDataSet
        {
            get
            {
                if (this._generationItemDataSet == null)
                {
                    this._generationItemDataSet = new GenerationItemData();
                }
                return this._generationItemDataSet;
            }
        }

        /// <summary>
        /// Only builds the controls; the dictionaries, ctx, title and target database are set later
        /// in Load, which every handler that uses them relies on.
        /// </summary>
        public frmJustGenerate()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Reloads the available-table list for the current target and appends one hidden,
        /// unselected mapping row per fetched table through LoadTableObjectMapping.
        /// </summary>
        private void btRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Clears only the list; mapping rows from earlier refreshes stay in the table.
                this.lbxTable.Items.Clear();
                if (this._dbVersion == Enums.DBVersion.SQLSERVER)
                {
                    IMetaData metaData = new SqlMetaDataManager(Enums.DBVersion.SQLSERVER);
                    // GetDBTables is called once for the null test and again for the data, so two
                    // metadata queries run per refresh.
                    if (metaData.GetDBTables(Enums.DBVersion.SQLSERVER) != null)
                    {
                        var tables = metaData.GetDBTables(Enums.DBVersion.SQLSERVER);
                        this.lbxTable.Items.AddRange(tables);
                        LoadTableObjectMapping(tables);
                    }
                }
                else if (this._dbVersion == Enums.DBVersion.DB2 && (Assembly.LoadWithPartialName("IBM.Data.DB2") != null))
                {
                    IMetaData metaData = new DB2MetaDataManager(Enums.DBVersion.DB2);
                    if (metaData.GetDBTables(Enums.DBVersion.DB2)!=null)
                    {
                        var tables = metaData.GetDBTables(Enums.DBVersion.DB2);
                        this.lbxTable.Items.AddRange(tables);
                        LoadTableObjectMapping(tables);
                    }
                }
                // Freshly loaded tables start unchecked.
                if (this.lbxTable.Items.Count > 0)
                    CheckUnCheckAllItems(false, "table");
                this.lbxTable.Sorted = true;
            }
            catch (ApplicationException ae)
            {
                // Only ApplicationException is caught here; its message is shown and logged, and
                // the cursor is reset after the catch.
                MessageBox.Show(ae.Message);
                ExceptionLogger.LogException(ae);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Checks the grid selection against Yearn.Lim, copies every option the worker needs into
        /// fields and starts backgroundWorker1; no code is generated on the UI thread.
        /// </summary>
        private void btGenerate_Click(object sender, EventArgs e)
        {
            // A generation still running keeps its settings; the click is ignored.
            if (this.backgroundWorker1.IsBusy)
                return;
            // Commits a pending cell edit so that a just-typed object name or a ticked Generate
            // box is in the table before rows are counted.
            dgObjectsToGen.EndEdit();
            int objectCount = 0;
            // Only rows that are both visible in the grid and ticked are counted. Hidden rows may
            // keep a Selected flag but are ignored.
            foreach (GenerationItemData.TableObjectMappingRow tableObjectMappingRow in GenerationItemDataSet.TableObjectMapping)
            {
                if (tableObjectMappingRow.Selected && tableObjectMappingRow.Visible)
                    objectCount++;
            }
            // Generation goes ahead when Yearn.Lim is set. Otherwise it goes ahead only when
            // exactly one visible row is selected, since the right side reduces to objectCount ==
            // 1.
            if (Yearn.Lim || (!Yearn.Lim && objectCount == 1))
            {
                // DoWork reads these fields on the worker thread, so the layer choices are fixed
                // at click time.
                hasBusinessLayer = cbGenerateBusinessLayer.Checked;
                hasBusinessObject = cbGenerateBO.Checked;
                hasDataAccess = cbGenerateDA.Checked;
                hasWCF = cbWCFServices.Checked;
                hasLoggingException = cbLogException.Checked;
                hasTransactions = cbUseTransactions.Checked;
                _namespace = txtNamespace.Text;
                // ReportProgress throws when WorkerReportsProgress is false, so this is set before
                // the worker starts even though the designer also sets it.
                this.backgroundWorker1.WorkerReportsProgress = true;
                generatedCount = 0;
                totalItemsToGen = 0;
                progressBar1.Value = 0;
                this.lbxGeneratedFiles.Items.Clear();
                // Any text other than exactly "2.0", an empty combo included, selects VERSION3_5.
                if (cmbDotNetVersion.Text == "2.0")
                {
                    _dotNetVersion = Enums.DotNetVersion.VERSION2;
                }
                else
                {
                    _dotNetVersion = Enums.DotNetVersion.VERSION3_5;
                }
                // The View and Update buttons stay hidden during the run; RunWorkerCompleted makes
                // them visible again.
                btView.Visible = false;
                btUpdateDB.Visible = false;
                // A new CRUDOptions replaces one loaded from a project, so the check boxes as they
                // stand now decide the CRUD methods.
                crudOption = new CRUDOptions();
                crudOption.Add = cbAdd.Checked;
                crudOption.Delete = cbDelete.Checked;
                crudOption.GetAll = cbGetAll.Checked;
                crudOption.GetById = cbGetById.Checked;
                crudOption.Modify = cbUpdate.Checked;
                crudOption.Custom = cbCustom.Checked;

                // Language follows the C# radio button alone; any other state means Visual Basic.
                if (rbCSharp.Checked)
                {
                    this.languageType = Enums.Language.CSharp;
                }
                else
                {
                    this.languageType = Enums.Language.VisualBasic;
                }

                // Zero reaches this check only when Yearn.Lim is set; the else branch below
                // handles zero otherwise.
                if (objectCount > 0)
                {

                    itemsToGen = new List<GenerationItem>();
                    foreach (GenerationItemData.TableObjectMappingRow tableObjectMappingRow in GenerationItemDataSet.TableObjectMapping)
                    {
                        // An empty mapped object name falls back to the table name, so every item
                        // has a class name.
                        if (tableObjectMappingRow.Selected && tableObjectMappingRow.Visible)
                            itemsToGen.Add(new GenerationItem(tableObjectMappingRow.DBTableName, (!string.IsNullOrEmpty(tableObjectMappingRow.ObjectName) ? tableObjectMappingRow.ObjectName : tableObjectMappingRow.DBTableName), tableObjectMappingRow.Selected));
                    }
                    // Returns at once; the IsBusy check at the top turns away further clicks until
                    // RunWorkerCompleted.
                    this.backgroundWorker1.RunWorkerAsync();
                }
                else
                {
                    MessageBox.Show(this, "No items selected");
                }
            }
            else
            {
                if (objectCount == 0)
                {
                    MessageBox.Show(this, "No items selected");
                }
                else
                {
                    // Reached when Yearn.Lim is false and two or more visible rows are ticked; no
                    // field has been changed yet, so the form keeps its previous run's state.
                    MessageBox.Show("Trial Version allows generation for no more than 1 table at one instant");
                    return;
                }
            }
        }
        /// <summary>
        /// Appends one message to the generated-file list and advances the bar. With Maximum 100, 9
        /// expected messages and the 3rd arriving, progress is 3 * 100 / 9 = 33 by integer
        /// division.
        /// </summary>
        private void WriteDAUpdatesToList(string message)
        {
            // Runs on the UI thread through the context captured in Load. Send blocks the worker
            // until the delegate finishes, so the list box and generatedCount are only touched on
            // the UI thread.
            ctx.Send(delegate
            {
                this.lbxGeneratedFiles.Items.Add(message);
                generatedCount++;
                // Skips the report while the total is 0, which would otherwise be a division by
                // zero.
                if (totalItemsToGen != 0)
                    backgroundWorker1.ReportProgress((generatedCount * progressBar1.Maximum) / totalItemsToGen);
            }, null);
        }

        /// <summary>
        /// Same marshalling and progress rule as WriteDAUpdatesToList. The try keeps a failing UI
        /// update from propagating back into the generator that raised the event.
        /// </summary>
        void daGen_UpdateUI(UIEventArgs arg)
        {
            try
            {
                ctx.Send(delegate
                {
                    this.lbxGeneratedFiles.Items.Add(arg.Message);
                    generatedCount++;
                    if (totalItemsToGen != 0)
                        backgroundWorker1.ReportProgress((generatedCount * progressBar1.Maximum) / totalItemsToGen);
                }, null);
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Handler for BusinessManagerGenerator.UpdateUI with the same marshalling, counting and
        /// progress rule as daGen_UpdateUI.
        /// </summary>
        void bmGen_UpdateUI(UIEventArgs arg)
        {
            try
            {
                ctx.Send(delegate
                {
                    this.lbxGeneratedFiles.Items.Add(arg.Message);
                    generatedCount++;
                    if (totalItemsToGen != 0)
                        backgroundWorker1.ReportProgress((generatedCount * progressBar1.Maximum) / totalItemsToGen);
                }, null);
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Handler for BusinessObjectGenerator.UpdateUI; each message counts as one of the
        /// totalItemsToGen expected files.
        /// </summary>
        void boGen_UpdateUI(UIEventArgs arg)
        {
            try
            {
                ctx.Send(delegate
                {
                    this.lbxGeneratedFiles.Items.Add(arg.Message);
                    generatedCount++;
                    if (totalItemsToGen != 0)
                        backgroundWorker1.ReportProgress((generatedCount * progressBar1.Maximum) / totalItemsToGen);
                }, null);
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
            }
        }
        /// <summary>
        /// "table" checks or unchecks the available table list. "generation" changes only visible
        /// grid rows, so hidden rows keep their flag. Any other value does nothing.
        /// </summary>
        private void CheckUnCheckAllItems(bool check, string listType)
        {
            if (listType == "table")
                for (int i = 0; i < this.lbxTable.Items.Count; i++)
                {
                    this.lbxTable.SetItemChecked(i, check);
                }
            if (listType == "generation")
            {
                foreach (GenerationItemData.TableObjectMappingRow tableObjectMappingRow in GenerationItemDataSet.TableObjectMapping)
                {
                    if(tableObjectMappingRow.Visible)
                    tableObjectMappingRow.Selected = check;
                }
            }
        }
        /// <summary>
        /// Returns the value fixed at Generate, not the combo's current text, so later edits to the
        /// combo do not reach a running generation.
        /// </summary>
        private Enums.DotNetVersion GetDotNetVersion()
        {
            return _dotNetVersion;
        }
        /// <summary>
        /// Returns _dbVersion as it stands at the moment of the call; unlike the layer flags it is
        /// not copied at Generate.
        /// </summary>
        private Enums.DBVersion GetTargetDB()
        {
            return _dbVersion;
        }
        /// <summary>
        /// Opens Explorer at the configured output folder. A failure is shown to the user and
        /// logged.
        /// </summary>
        private void btView_Click(object sender, EventArgs e)
        {
            try
            {
                // Explorer is given the output folder stored in settings, the same value
                // mnOutputPath writes.
                Process.Start(@"c:\Windows\Explorer.exe", Properties.Settings.Default.GenerationWritePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Problem opening folder");
                ExceptionLogger.LogException(ex);
            }
        }
        /// <summary>
        /// The log is created first so that later failures in this handler can be logged. ctx must
        /// be set here before any generation starts.
        /// </summary>
        private void frmJustGenerate_Load(object sender, EventArgs e)
        {
            try
            {
                ExceptionLogger.CreateLog();

                // Index 1 is "3.5" in the designer's item list.
                cmbDotNetVersion.SelectedIndex = 1;
                // Both dictionaries must exist before DefaultProjectSettings, btAdd or the Custom
                // tab handlers touch them.
                this.customFields = new Dictionary<string, List<CustomField>>();
                this.customMethods = new Dictionary<string, List<CustomField>>();
                currentProject = null;
                // Taken before SetProjectTitle, which with currentProject null just restores this
                // text.
                mainTitle = this.Text;
                SetProjectTitle();
                outputPath = null;
                // Must be captured here, on the UI thread. On the worker thread
                // SynchronizationContext.Current is not this form's context, and every ctx.Send in
                // DoWork and the UpdateUI handlers depends on this value.
                ctx = SynchronizationContext.Current;
                // These options are enabled only when Yearn.Lim is set.
                cbWCFServices.Enabled = Yearn.Lim;
                cbAutoUpdate.Checked = Yearn.Lim;
                cbAutoUpdate.Enabled = Yearn.Lim;
                cbCustom.Enabled = Yearn.Lim;
                mnOutputPath.Enabled = Yearn.Lim;
                btUpdateDB.Enabled = Yearn.Lim;
                // One item per DBVersion name, in the enum's order.
                cmbDBVersion.Items.AddRange(Enum.GetNames(typeof(Enums.DBVersion)));

                // DB2 is removed from the choices when its provider cannot be loaded, so it cannot
                // be selected without the provider.
                if (Assembly.LoadWithPartialName("IBM.Data.DB2") == null)
                {
                    cmbDBVersion.Items.Remove("DB2");
                }
                // A saved DB version is restored only if it is still offered. A saved "DB2"
                // without the provider falls back to SQLSERVER.
                if (!string.IsNullOrEmpty(Properties.Settings.Default.DBVersion) && (cmbDBVersion.Items.Contains(Properties.Settings.Default.DBVersion)))
                {
                    // Setting SelectedItem raises SelectedIndexChanged, so _dbVersion is already
                    // set once this line returns.
                    cmbDBVersion.SelectedItem = Properties.Settings.Default.DBVersion;
                }
                else
                {
                    cmbDBVersion.Text = Enums.DBVersion.SQLSERVER.ToString();
                }
                if (!string.IsNullOrEmpty(Properties.Settings.Default.DB2Schema))
                {
                    // An empty saved schema leaves the box with its designer text.
                    txtSchema.Text = Properties.Settings.Default.DB2Schema;
                }
                // Requires the branches above to have selected an item; a null SelectedItem ends
                // in the catch below.
                _dbVersion = (Enums.DBVersion)Enum.Parse(typeof(Enums.DBVersion), cmbDBVersion.SelectedItem.ToString());
            }
            catch (Exception ex)
            {
                // Every failure in Load shares this message; fields assigned before the failure
                // keep their values, so ctx may still be null if the failure came earlier.
                MessageBox.Show("There was a problem loading table data");
                ExceptionLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Example: "JustGenerate - C#/VB Code Generator for .NET  - New Project". mainTitle must
        /// be captured in Load before the first call.
        /// </summary>
        private void SetProjectTitle()
        {
            if (string.IsNullOrEmpty(this.currentProject))
            {
                this.Text = mainTitle;
                return;
            }
            this.Text = mainTitle + " - " + this.currentProject;
        }

        /// <summary>
        /// Applies the box's new state to every item of the available-table list.
        /// </summary>
        private void cbSelectAllTables_CheckedChanged(object sender, EventArgs e)
        {
            if (cbSelectAllTables.Checked == true)
                CheckUnCheckAllItems(true, "table");
            else
                CheckUnCheckAllItems(false, "table");
        }

        /// <summary>
        /// Moves ticked tables from the available list into the grid by making their mapping rows
        /// visible and selected.
        /// </summary>
        private void btSelectInto_Click(object sender, EventArgs e)
        {
            if (this.lbxTable.CheckedItems != null && this.lbxTable.CheckedItems.Count > 0)
            {
                // Items are collected and removed after the loop, because removing from lbxTable
                // while enumerating CheckedItems would invalidate the enumeration.
                var removeItems = new List<object>();
                foreach (var item in lbxTable.CheckedItems)
                {
                    // Single quotes are doubled for the DataTable filter expression, so O'Brien
                    // becomes DBTableName='O''Brien'. Only the first matching row is used.
                    var rows = GenerationItemDataSet.TableObjectMapping.Select(String.Format("DBTableName='{0}'", item.ToString().Replace("'", "''")));
                    if (rows != null && rows.Length > 0)
                    {
                        // The DataRow array from Select is cast to the typed row type so Visible
                        // and Selected can be used as properties.
                        var r = (GenerationItemData.TableObjectMappingRow[])rows;
                        // A row already in the grid is left as is, and its list entry stays.
                        if (!r[0].Visible)
                        {
                            r[0].Visible = true;
                            r[0].Selected = true;
                            removeItems.Add(item);
                        }                        
                    }
                }
                // Rebinds before the list items are removed, so the grid shows the newly visible
                // rows.
                SetObjectMappingGridBinding();
                foreach (var removeItem in removeItems)
                {
                    this.lbxTable.Items.Remove(removeItem);
                }
            }
        }

        /// <summary>
        /// Moves grid rows back to the list. Any row whose table name is not listed is re-added
        /// checked and then hidden. Rows whose name is still listed are not touched.
        /// </summary>
        private void btSelectFrom_Click(object sender, EventArgs e)
        {
            // Example: table Orders shown in the grid and missing from the list is added back
            // ticked, then its row is hidden but stays in the set.
            var itemsToMove = new List<object>();
            foreach (GenerationItemData.TableObjectMappingRow tableObjectMappingRow in GenerationItemDataSet.TableObjectMapping)
            {
                if (!lbxTable.Items.Contains(tableObjectMappingRow.DBTableName))
                {
                    // Added already ticked, so a following >> moves it straight back.
                    lbxTable.Items.Add(tableObjectMappingRow.DBTableName, true);
                    itemsToMove.Add(tableObjectMappingRow.DBTableName);
                }
            }
            foreach (var item in itemsToMove)
            {
                var rows = GenerationItemDataSet.TableObjectMapping.Select(String.Format("DBTableName='{0}'", item.ToString().Replace("'", "''")));
                if (rows != null && rows.Length > 0)
                {
                    var r = (GenerationItemData.TableObjectMappingRow[])rows;
                    if (r[0].Visible)
                    {
                        r[0].Visible = false;
                    }
                }
            }

            this.lbxTable.Sorted = true;
            // Rebinding reapplies the Visible filter, so the hidden rows drop out of the grid.
            SetObjectMappingGridBinding();
        }

        /// <summary>
        /// Changes only the data rows; the grid shows the new values through its binding.
        /// </summary>
        private void cbSelectAllGeneration_CheckedChanged(object sender, EventArgs e)
        {
            if (cbSelectAllGeneration.Checked == true)
                CheckUnCheckAllItems(true, "generation");
            else
                CheckUnCheckAllItems(false, "generation");
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cleared first so the completion handler never shows a summary from an earlier run.
            // If DoWork throws outside its own catches, the exception goes to e.Error in
            // RunWorkerCompleted, which shows it, and the summary stays empty.
            generationSummary = "";
            generationSummary = DoWork();
        }

        /// <summary>
        /// Runs on the worker thread. Stored procedures come first. Then, for each item, the
        /// business object, business manager and data access classes are generated. After that come
        /// the helper, logging and exception classes, the config file and the optional server
        /// update. Each step has its own try, so a failure is logged, noted once in the summary,
        /// and the remaining steps still run. Returns the summary shown on completion.
        /// </summary>
        private string DoWork()
        {
            // Collects one line per failed step; an empty builder at the end selects the success
            // message.
            StringBuilder summarySB = new StringBuilder();
            bool boerr = false;
            bool buerr = false;
            bool daerr = false;
            // Shows the bar before any work; it is hidden at the end of this method, or by
            // RunWorkerCompleted when an exception escapes.
            ctx.Send(delegate
            {
                this.progressBar1.Visible = true;
            }, null);
            generatedCount = 0;
            int spCount = 0;
            IMetaData metaData = null;
            // DB2 gets its own manager; every other target, SQL Server included, uses
            // SqlMetaDataManager with the version passed through.
            if (_dbVersion == Enums.DBVersion.DB2)
            {
                metaData = new DB2MetaDataManager(Enums.DBVersion.DB2);
            }
            else
            {
                metaData = new SqlMetaDataManager(_dbVersion);
            }
            var tables = new List<string>();

            // Uses the same Selected and Visible test that built itemsToGen, reading the rows
            // rather than the list.
            foreach (GenerationItemData.TableObjectMappingRow tableObjectMappingRow in GenerationItemDataSet.TableObjectMapping)
            {
                if (tableObjectMappingRow.Selected && tableObjectMappingRow.Visible)
                {
                    tables.Add(tableObjectMappingRow.DBTableName);
                }
            }

            // SQL Server always uses dbo; the schema box applies only to DB2. The box is read on
            // the UI thread.
            var schema = "";
            ctx.Send(delegate { schema = txtSchema.Text; }, null);
            if (_dbVersion == Enums.DBVersion.SQLSERVER)
            {
                schema = "dbo";
            }
            //sp gen
            StoredProcGenerator spGenerate = new StoredProcGenerator(_dbVersion, tables.ToArray(), customMethods, crudOption, schema);

            try
            {
                // Procedure status goes only to the status label through WriteUIMessage and never
                // advances generatedCount.
                spGenerate.StatusMessageUpdate += new StoredProcGenerator.UpdateStatusEventHandler(spGenerate1_StatusMessageUpdate);
                // spCount stays 0 if procedure generation throws, and the final
                // message then reports no procedures.
                spCount = spGenerate.Create();
            }
            catch (Exception ex)
            {
                summarySB.AppendLine("An interruption occurred during generation of stored procedures. Partial code may result");
                ExceptionLogger.LogException(ex);
            }

            // Expected number of UpdateUI messages, used as the progress denominator.
            // Each enabled layer counts one file per item, and the last term counts
            // the data access pass that WCF alone forces below. Example: 3 items with
            // business objects and WCF but no data access give 3 + 3 + 3 = 9. Stored
            // procedures are not counted, because their messages go to WriteUIMessage
            // and never advance generatedCount.
            totalItemsToGen = ((hasBusinessObject) ? (itemsToGen.Count) : 0) +
                ((hasBusinessLayer) ? (itemsToGen.Count) : 0) +
                ((hasDataAccess) ? (itemsToGen.Count) : 0) +
                ((hasWCF) ? (itemsToGen.Count) : 0) +
                ((hasWCF && !hasDataAccess) ? (itemsToGen.Count) : 0);
            // For each item the business object, business manager and data access steps run in
            // that order, each asking the metadata manager for the table's fields again.
            for (int i = 0; i < itemsToGen.Count; i++)
            {
                // Active carries the Selected value stored when the item was built at Generate.
                if (itemsToGen.Count > 0 && itemsToGen[i].Active)
                {
                    //business object gen
                    if (hasBusinessObject)
                    {
                        try
                        {
                            WriteUIMessage("Creating Objects ... ");
                            // ObjectName names the generated class while Item, the table name,
                            // drives the field lookup; cbComplexObject is read straight from its
                            // control.
                            BusinessObjectGenerator boGenerator = new BusinessObjectGenerator(GetTargetDB(), itemsToGen[i].ObjectName.ToString(), this._namespace, metaData.GetFieldsFromTableStructure(itemsToGen[i].Item.ToString(), _dbVersion), null, GetDotNetVersion(), hasWCF, languageType, cbComplexObject.Checked);
                            boGenerator.UpdateUI += new BusinessObjectGenerator.UIEventHandler(boGen_UpdateUI);
                            boGenerator.Create();
                        }
                        catch (Exception ex)
                        {
                            // Sets a flag instead of stopping, so the remaining
                            // layers and tables still run. The summary line is
                            // added once, after the loop.
                            boerr = true;
                            ExceptionLogger.LogException(ex);
                        }
                    }
                    //biz mgr layer gen
                    if (hasBusinessLayer)
                    {
                        try
                        {
                            WriteUIMessage("Creating Business Manager Classes ... ");
                            // Gets the same fields and object name as the business object step,
                            // plus crudOption and customMethods.
                            BusinessManagerGenerator bmGen = new BusinessManagerGenerator(GetTargetDB(), itemsToGen[i].ObjectName.ToString(), _namespace, metaData.GetFieldsFromTableStructure(itemsToGen[i].Item.ToString(), _dbVersion), null, GetDotNetVersion(), crudOption, languageType, customMethods);
                            bmGen.UpdateUI += new BusinessManagerGenerator.UIEventHandler(bmGen_UpdateUI);
                            bmGen.Create();
                        }
                        catch (Exception ex)
                        {
                            buerr = true;
                            ExceptionLogger.LogException(ex);
                        }
                    }
                    //DAL
                    if (hasDataAccess || hasWCF)
                    {
                        try
                        {
                            WriteUIMessage("Creating Data Access Classes ... ");
                            // This block also runs when only WCF is ticked, which is the extra
                            // term in totalItemsToGen; the schema chosen above is passed here.
                            DataAccessGenerator daGenerator = new DataAccessGenerator(GetTargetDB(), itemsToGen[i].ObjectName.ToString(), itemsToGen[i].Item.ToString(), _namespace,
                                metaData.GetFieldsFromTableStructure(itemsToGen[i].Item.ToString(), _dbVersion), new string[] { }, GetDotNetVersion(), crudOption, hasTransactions, hasWCF, customMethods,
                                languageType, hasLoggingException, schema, cbUseEntLib.Checked);
                            daGenerator.UpdateUI += new DataAccessGenerator.UIEventHandler(daGen_UpdateUI);
                            daGenerator.Create();
                        }
                        catch (Exception ex)
                        {
                            daerr = true;
                            ExceptionLogger.LogException(ex);
                        }
                    }
                }
            }

            // Summary lines are added in layer order, only after every item has been tried.
            if (boerr)
            {
                summarySB.AppendLine("An interruption occurred during generation of business objects. Partial code may result");
            }
            if (buerr)
            {
                summarySB.AppendLine("An interruption occurred during generation of business layer. Partial code may result");
            }
            if (daerr)
            {
                summarySB.AppendLine("An interruption occurred during generation of data access items. Partial code may result");
            }
            //no helper class for EntLib
            if (generatedCount > 0 && !cbUseEntLib.Checked)
            {
                //helper class generation
                try
                {
                    // Reached only when this run produced at least one UpdateUI message and the
                    // Enterprise Library box is unticked.
                    WriteUIMessage("Creating Helper Class ... ");
                    HelperClassGenerator helpClGen = new HelperClassGenerator(GetTargetDB(), null, _namespace, null, null, GetDotNetVersion(), languageType);
                    helpClGen.Create();
                }
                catch (Exception ex)
                {
                    summarySB.AppendLine("An interruption occurred during generation of helper class. None or partial code may result");
                    ExceptionLogger.LogException(ex);
                }
            }
            //exception and logging class generation
            if (hasLoggingException)
            {
                // The logging and exception classes share one try,
                // so a failure in the logging class skips the
                // exception class too.
                try
                {
                    // Called once per run, outside the item loop, with null object name and field
                    // arguments.
                    LoggingClassGenerator logGen = new LoggingClassGenerator(GetTargetDB(), null, _namespace, null, null, GetDotNetVersion(), languageType);
                    logGen.Create();
                    //exception
                    ExceptionClassGenerator exGen = new ExceptionClassGenerator(GetTargetDB(), null, _namespace, null, null, GetDotNetVersion(), languageType);
                    exGen.Create();
                }
                catch (Exception ex)
                {
                    summarySB.AppendLine("An interruption occurred during generation of logging and custom exception code. None or partial code may result");
                    ExceptionLogger.LogException(ex);
                }
            }
            //configuration file
            try
            {
                // Stays null unless WCF is ticked, so the config
                // generator then gets no service entries.
                Dictionary<string, string> serviceProfileMap = null;
                // With WCF ticked, each item contributes one map entry keyed by its capitalised
                // name.
                if (itemsToGen.Count > 0 && hasWCF)
                {
                    serviceProfileMap = new Dictionary<string, string>();
                    foreach (GenerationItem item in itemsToGen)
                    {
                        if (!serviceProfileMap.ContainsKey(Helper.CapitaliseFirstChar(item.ToString())))
                        {
                            // Maps the capitalised object name to its interface
                            // name. Object "customer" in namespace "Acme" gives
                            // "Customer" -> "Acme.ICustomer".
                            serviceProfileMap.Add(Helper.CapitaliseFirstChar(item.ObjectName.ToString()), _namespace + ".I" + Helper.CapitaliseFirstChar(item.ObjectName.ToString()));
                        }
                    }
                }
                // The SQL Server connection string is the default,
                // and a DB2 target replaces it.
                string dbConnection = Properties.Settings.Default.SqlServerConnection;

                if (_dbVersion == Enums.DBVersion.DB2)
                {
                    dbConnection = Properties.Settings.Default.DB2Connection;
                }

                // The config generator runs whether or not any class was generated, and also
                // receives the Enterprise Library flag and target.
                ConfigurationFileGenerator cfgGenerator = new ConfigurationFileGenerator(dbConnection, serviceProfileMap, _namespace, cbUseEntLib.Checked, _dbVersion);
                cfgGenerator.Create();
            }
            catch (Exception ex)
            {
                summarySB.AppendLine("An interruption occurred during generation of app.config file. None or partial code may result");
                ExceptionLogger.LogException(ex);
            }
            // The server update runs only after every file has
            // been written, and only when the auto update box is
            // ticked.
            if (spGenerate != null && cbAutoUpdate.Checked)
            {
                // This call is not inside a try, so an exception from it leaves DoWork and reaches
                // RunWorkerCompleted as e.Error with an empty summary.
                WriteUIMessage("Updating Database server procedures");
                spGenerate.UpdateServer();
            }


            // Example: 2 items with business objects and data
            // access give 4 class files. With 10 procedures the
            // total is 4 + 10 + 1 = 15, where the 1 is
            // App.config. Helper, logging and exception classes
            // are not counted.
            WriteUIMessage(string.Format("Generation Finished. {0} artifacts generated ({1} Class files, 1 App.config, {2} Stored Procedures)", (totalItemsToGen + spCount + 1).ToString(), totalItemsToGen.ToString(), spCount.ToString()));

            ctx.Send(delegate
                    {
                        this.progressBar1.Visible = false;
                    }, null);
            // An empty summary means no step recorded a failure.
            if (summarySB.Length > 0)
            {
                // Returns every recorded failure line, in the order the steps ran.
                return summarySB.ToString();
            }
            else
            {
                return "All artifacts were successfully generated";
            }
        }

        /// <summary>
        /// Raised by the stored procedure generator during a run; routes through WriteUIMessage,
        /// which marshals to the UI thread, unlike spGenerate_StatusMessageUpdate.
        /// </summary>
        private void spGenerate1_StatusMessageUpdate(StatusArg arg)
        {

            WriteUIMessage(arg.StatusMessage);
        }

        /// <summary>
        /// Writes only the status label; it adds nothing to the file list and does not advance
        /// progress. A failing Send is logged and swallowed so generation continues.
        /// </summary>
        void WriteUIMessage(string message)
        {
            try
            {
                ctx.Send(delegate
                {
                    lbStatus.Text = message;
                }, null);
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread, so ctx.Send runs the delegate inline.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //update ui - finish task
            ctx.Send(delegate
            {
                this.btView.Visible = true;
                btUpdateDB.Visible = true;
            }, null);
            // An exception that escaped DoWork's own catches is shown and logged, and the
            // progress bar DoWork would have hidden goes away.
            if (e.Error != null)
            {
                this.progressBar1.Visible = false;
                MessageBox.Show(e.Error.Message);
                ExceptionLogger.LogException(e.Error);
            }
            // Shown after any error box; after an escaped exception the summary is empty and this
            // box is skipped.
            if (!string.IsNullOrEmpty(generationSummary))
            {
                MessageBox.Show(generationSummary);
            }
        }

        private void FinishWork()
        {
            this.btView.Visible = true;
            btUpdateDB.Visible = true;
        }

        /// <summary>
        /// Refreshes only the Custom tab's table list; unlike btRefresh it adds no mapping rows and
        /// catches every exception type.
        /// </summary>
        private void btRefreshTable_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.lbxTables.Items.Clear();
                // Columns are cleared as well, since they belong to a table that may no longer be
                // listed.
                this.cbxColumns.Items.Clear();
                if (this._dbVersion == Enums.DBVersion.SQLSERVER)
                {
                    IMetaData metaData = new SqlMetaDataManager(Enums.DBVersion.SQLSERVER);
                    if (metaData.GetDBTables(Enums.DBVersion.SQLSERVER) != null)
                        this.lbxTables.Items.AddRange(metaData.GetDBTables(Enums.DBVersion.SQLSERVER));
                }
                else if (this._dbVersion == Enums.DBVersion.DB2 && (Assembly.LoadWithPartialName("IBM.Data.DB2") != null))
                {
                    IMetaData metaData = new DB2MetaDataManager(Enums.DBVersion.DB2);
                    if (metaData.GetDBTables(Enums.DBVersion.DB2) != null)
                        this.lbxTables.Items.AddRange(metaData.GetDBTables(Enums.DBVersion.DB2));
                }
                this.lbxTables.Sorted = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was a problem refreshing table data");
                ExceptionLogger.LogException(ex);
            }
            this.Cursor = Cursors.Default;
        }


        /// <summary>
        /// Only switches tabs; crudOption.Custom is read from this box at Generate and Save.
        /// </summary>
        private void cbCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (cbCustom.Checked == true)
            {
                tabControl1.SelectedTab = tbCustom;
            }
            else
            {
                tabControl1.SelectedTab = tbStandard;
            }

        }

        /// <summary>
        /// Field metadata is fetched on every selection, but only the first list for a table is
        /// kept in customFields. Flags set on that list survive reselecting the table.
        /// </summary>
        private void lbxTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.cbxColumns.Items.Clear();
            // The as-cast turns a null or non-string selection into null, which the check below
            // ignores.
            string itemToCheck = this.lbxTables.SelectedItem as string;
            if (!string.IsNullOrEmpty(itemToCheck))
            {
                List<CustomField> fieldList = new List<CustomField>();

                IMetaData metaData = null;
                if (_dbVersion == Enums.DBVersion.DB2)
                {
                    metaData = new DB2MetaDataManager(Enums.DBVersion.DB2);
                }
                else
                {
                    metaData = new SqlMetaDataManager(_dbVersion);
                }
                Field[] fields = metaData.GetFieldsFromTableStructure(itemToCheck, _dbVersion);
                // Null after a metadata error, which the manager has already shown.
                if (fields == null)
                    return;
                foreach (Field field in fields)
                {
                    this.cbxColumns.Items.Add(field.Name);
                    // Each field is wrapped in a CustomField tagged with this table's name and the
                    // manager's DbName.
                    CustomField cf = new CustomField(field);
                    cf.TableName = itemToCheck;
                    cf.DbName = metaData.DbName;
                    fieldList.Add(cf);
                }
                this.cbxColumns.Sorted = true;
                if (customFields != null &&
                    !customFields.ContainsKey(itemToCheck))
                {
                    customFields.Add(itemToCheck, fieldList);
                }
            }
        }

        /// <summary>
        /// Builds the proposed method name from the checked columns in list order. For table
        /// "orders" with Get By, and CustomerId and Status checked, the name is
        /// "OrdersGetByCustomerIdStatus". With nothing checked the name is cleared.
        /// </summary>
        private void cbxColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            string methodName = "";
            string methodType = "";
            // Walks items in display order, which is sorted, so column names join in alphabetical
            // order.
            for (int i = 0; i < this.cbxColumns.Items.Count; i++)
            {
                if (this.cbxColumns.GetItemChecked(i))
                {
                    if (customFields != null && this.lbxTables.SelectedItem != null &&
                        customFields.ContainsKey(this.lbxTables.SelectedItem.ToString()))
                    {
                        // The same cached list is rewritten once for every ticked column, giving
                        // the same result on each pass.
                        List<CustomField> fieldList = customFields[this.lbxTables.SelectedItem.ToString()];

                        foreach (CustomField field in fieldList)
                        {
                            // IsCustom follows the column's check box, so an unchecked column
                            // is no longer custom.
                            field.IsCustom = this.cbxColumns.CheckedItems.Contains(field.Name);

                            // Every field of the table gets the chosen method family. Only
                            // IsCustom is limited to the checked columns.
                            if (rbDeleteBy.Checked)
                            {
                                field.MethodFamily = Enums.MethodType.DELETE;
                                methodType = "DeleteBy";
                            }
                            else if (rbGetBy.Checked)
                            {
                                field.MethodFamily = Enums.MethodType.SELECT;
                                methodType = "GetBy";
                            }
                            else if (rbUpdateBy.Checked)
                            {
                                field.MethodFamily = Enums.MethodType.UPDATE;
                                methodType = "ModifyBy";
                            }
                        }
                        // Stores back the very list it was read from.
                        this.customFields[this.lbxTables.SelectedItem.ToString()] = fieldList;
                    }

                    methodName += this.cbxColumns.Items[i].ToString();
                }
            }

            // The table name gets its first letter capitalised before the method type and the
            // column names are appended.
            if (!string.IsNullOrEmpty(methodName))
                this.txtGetByName.Text = Helper.CapitaliseFirstChar(this.lbxTables.SelectedItem.ToString()) + methodType + methodName;
            else
                this.txtGetByName.Text = "";
        }

        /// <summary>
        /// A method is added only when its name is non-empty and unused, and the selected table's
        /// fields are cached.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            if (this.customMethods != null && !this.customMethods.ContainsKey(this.txtGetByName.Text)
                && this.customFields != null && this.lbxTables.SelectedItem != null
                && customFields.ContainsKey(lbxTables.SelectedItem.ToString())
                && !string.IsNullOrEmpty(this.txtGetByName.Text))
            {

                // Each field is copied so the stored method keeps its own flags. The originals are
                // reset to not custom, so the next method starts clean.
                List<CustomField> newFieldList = new List<CustomField>();
                List<CustomField> fieldList = customFields[this.lbxTables.SelectedItem.ToString()];
                foreach (CustomField field in fieldList)
                {
                    // SpName is stamped on the cached originals first, so each copy below carries
                    // the method name.
                    field.SpName = this.txtGetByName.Text;
                }
                for (int i = 0; i < fieldList.Count; i++)
                {
                    Field tempField = new Field();
                    tempField.DBDataType = fieldList[i].DBDataType;
                    tempField.FK = fieldList[i].FK;
                    tempField.length = fieldList[i].length;
                    tempField.Name = fieldList[i].Name;
                    tempField.Nullable = fieldList[i].Nullable;
                    tempField.PK = fieldList[i].PK;
                    CustomField tempCustomField = new CustomField(tempField);
                    newFieldList.Add(tempCustomField);
                    newFieldList[i].DbName = fieldList[i].DbName;
                    newFieldList[i].IsCustom = fieldList[i].IsCustom;
                    newFieldList[i].MethodFamily = fieldList[i].MethodFamily;
                    newFieldList[i].SpName = fieldList[i].SpName;
                    newFieldList[i].TableName = fieldList[i].TableName;
                    // The next method for this table starts with no column marked custom, though
                    // MethodFamily and SpName stay on the originals.
                    fieldList[i].IsCustom = false;
                }

                // The method name is the key, kept unique by the ContainsKey test at the top.
                this.customMethods.Add(this.txtGetByName.Text, newFieldList);
                this.lbxCustomMethod.Items.Add(this.txtGetByName.Text);

                this.txtGetByName.Text = "";
                this.cbxColumns.Items.Clear();
                // Clearing the selection raises lbxTables_SelectedIndexChanged, which clears the
                // columns again and does nothing more for a null item.
                this.lbxTables.SelectedIndex = -1;

            }
        }

        /// <summary>
        /// Both removals use the selected text. The dictionary entry goes first, while the list box
        /// still has its selection.
        /// </summary>
        private void btRemove_Click(object sender, EventArgs e)
        {
            if (this.lbxCustomMethod.SelectedItem != null)
            {

                if (this.customMethods != null && this.customMethods.ContainsKey(this.lbxCustomMethod.SelectedItem.ToString()))
                {
                    this.customMethods.Remove(this.lbxCustomMethod.SelectedItem.ToString());
                    this.lbxCustomMethod.Items.Remove(this.lbxCustomMethod.SelectedItem.ToString());
                }
            }
            else
            {
                // Shown only when nothing is selected; a selected name that is not in the
                // dictionary is left in the list silently.
                MessageBox.Show(this, "Please select a method", "No Selection Made");
            }
        }

        /// <summary>
        /// Once a project file has been read, the form is reset as New project does and the
        /// project's rows are added, visible and selected. customMethods and crudOption are replaced
        /// by the project's values. A cancelled dialog leaves the form as it was.
        /// </summary>
        private void mnOpenProject_Click(object sender, EventArgs e)
        {

            this.Cursor = Cursors.WaitCursor;

            // Created for the current target; the project's own target replaces _dbVersion further
            // down.
            ProjectManager pm = new ProjectManager(_dbVersion);

            try
            {
                ProjectSettings settings = pm.Open();
                if (settings == null)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                // Reset first because it clears the mapping rows, lists and custom methods that
                // the project then refills.
                DefaultProjectSettings();
                cbUseTransactions.Checked = settings.adoTransaction;
                cbWCFServices.Checked = settings.wcfLayer;
                cbGenerateBusinessLayer.Checked = settings.businessLayer;
                cbGenerateDA.Checked = settings.dataAccess;
                cbGenerateBO.Checked = settings.businessObjects;
                cbAdd.Checked = settings.crudOptions.Add;
                cbCustom.Checked = settings.crudOptions.Custom;
                cbDelete.Checked = settings.crudOptions.Delete;
                cbGetAll.Checked = settings.crudOptions.GetAll;
                cbGetById.Checked = settings.crudOptions.GetById;
                cbUpdate.Checked = settings.crudOptions.Modify;
                // The server update stays behind the trial check, as Load leaves it.
                cbAutoUpdate.Checked = settings.AutoUpdateServer && Yearn.Lim;
                cbLogException.Checked = settings.Logging;
                txtNamespace.Text = settings.nameSpace;
                if (!string.IsNullOrEmpty(settings.TableSchema))
                {
                    this.txtSchema.Text = settings.TableSchema;
                }
                // Only VERSION2 shows "2.0"; every other value shows "3.5".
                if (settings.dotNetVersion == Enums.DotNetVersion.VERSION2)
                    cmbDotNetVersion.SelectedItem = "2.0";
                else
                    cmbDotNetVersion.SelectedItem = "3.5";

                _dbVersion = settings.dbVersion;
                _dotNetVersion = settings.dotNetVersion;
                // Selecting the item raises the combo's handler, which parses it back to the same
                // value.
                cmbDBVersion.SelectedItem = _dbVersion.ToString();
                // The project's dictionary replaces the one from Load; customFields stays empty
                // until a table is picked on the Custom tab.
                customMethods = settings.customMethods;
                crudOption = settings.crudOptions;

                // Rows are only appended, never matched to existing ones; the reset above cleared
                // the table, so no duplicates arise here.
                foreach (GenerationItem item in settings.objectsToGen)
                {
                    var newRow = GenerationItemDataSet.TableObjectMapping.NewTableObjectMappingRow();
                    newRow.DBTableName = item.Item.ToString();
                    newRow.ObjectName = item.ObjectName.ToString();
                    newRow.Selected = true;
                    newRow.Visible = true;
                    GenerationItemDataSet.TableObjectMapping.AddTableObjectMappingRow(newRow);
                }
                SetObjectMappingGridBinding();

                // A project whose customMethods is null makes this loop throw into the catch
                // below.
                foreach (string method in customMethods.Keys)
                {
                    lbxCustomMethod.Items.Add(method);
                }

                currentProject = settings.CurrentProject;
                SetProjectTitle();
            }
            catch (Exception ex)
            {
                // A failure partway leaves whatever was applied before it, including the reset
                // form.
                MessageBox.Show("Problem Opening this file", "Project Open Problem");
                ExceptionLogger.LogException(ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Clears the title suffix and resets the form the same way New Project does.
        /// </summary>
        private void mnCloseProject_Click(object sender, EventArgs e)
        {
            this.currentProject = null;
            SetProjectTitle();
            DefaultProjectSettings();
        }

        /// <summary>
        /// Saves the mapping rows the grid shows, with their Selected flag. Unlike
        /// generation, an empty object name is saved as is.
        /// </summary>
        private void mnSaveProject_Click(object sender, EventArgs e)
        {
            // Commits a pending grid edit so the saved rows include it.
            dgObjectsToGen.EndEdit();
            // Rebuilt from the check boxes, replacing any options loaded from a project.
            crudOption = new CRUDOptions();
            crudOption.Add = cbAdd.Checked;
            crudOption.Delete = cbDelete.Checked;
            crudOption.GetAll = cbGetAll.Checked;
            crudOption.GetById = cbGetById.Checked;
            crudOption.Modify = cbUpdate.Checked;
            crudOption.Custom = cbCustom.Checked;
            List<GenerationItem> list = new List<GenerationItem>();
            foreach (GenerationItemData.TableObjectMappingRow tableObjectMappingRow in GenerationItemDataSet.TableObjectMapping)
            {
                if (tableObjectMappingRow.Visible)
                    list.Add(new GenerationItem(tableObjectMappingRow.DBTableName, tableObjectMappingRow.ObjectName, tableObjectMappingRow.Selected));
            }
            // Same "2.0" test as Generate, so the saved version matches what a run would use.
            _dotNetVersion = cmbDotNetVersion.Text == "2.0" ? Enums.DotNetVersion.VERSION2 : Enums.DotNetVersion.VERSION3_5;
            ProjectManager pm = new ProjectManager(_dbVersion);
            // The returned string replaces currentProject and therefore the title suffix.
            string proj = pm.Save(cbGenerateBusinessLayer.Checked, cbGenerateDA.Checked, cbGenerateBO.Checked,
                                list.ToArray(), crudOption, cbUseTransactions.Checked,
                                cbWCFServices.Checked, txtNamespace.Text, _dotNetVersion, this._dbVersion, customMethods, cbLogException.Checked, cbAutoUpdate.Checked, txtSchema.Text, currentProject);
            currentProject = proj;
            SetProjectTitle();
        }

        /// <summary>
        /// Settings are saved only when a DB version is shown. Application.Exit also raises
        /// FormClosing, which saves the same values.
        /// </summary>
        private void mnQuit_Click(object sender, EventArgs e)
        {

            if (!string.IsNullOrEmpty(cmbDBVersion.Text))
            {
                Properties.Settings.Default.DBVersion = cmbDBVersion.Text;
                Properties.Settings.Default.DB2Schema = this.txtSchema.Text;
                Properties.Settings.Default.Save();
            }
            Application.Exit();
        }

        /// <summary>
        /// Opens the connection dialog modally; the using block disposes it once it closes.
        /// </summary>
        private void mnDatabaseConfig_Click(object sender, EventArgs e)
        {
            using (frmDatasource2 dialog = new frmDatasource2())
            {
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ShowDialog();
            }
        }

        private void mnAbout_Click(object sender, EventArgs e)
        {
            using (AboutBox1 dialog= new AboutBox1())
            {
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// The title becomes mainTitle plus " - New Project" until a save returns a real name.
        /// </summary>
        private void mnNewProject_Click(object sender, EventArgs e)
        {
            currentProject = "New Project";
            SetProjectTitle();
            DefaultProjectSettings();
        }

        /// <summary>
        /// Resets the form to new-project defaults. It requires customMethods and customFields to
        /// exist, which Load guarantees.
        /// </summary>
        private void DefaultProjectSettings()
        {
            this.cbCustom.Checked = false;
            this.cbGenerateBO.Checked = true;
            this.cbGenerateBusinessLayer.Checked = true;
            this.cbGenerateDA.Checked = true;
            this.cbGetAll.Checked = true;
            this.cbGetById.Checked = true;
            this.cbSelectAllGeneration.Checked = true;
            this.cbUpdate.Checked = true;
            this.cbUseTransactions.Checked = false;
            this.cbWCFServices.Checked = false;
            this.cbAdd.Checked = true;
            this.lbxTable.Items.Clear();
            this.lbxCustomMethod.Items.Clear();
            this.lbxTable.Items.Clear();
            this.lbxTables.Items.Clear();
            this.customMethods.Clear();
            this.customFields.Clear();
            _dbVersion = Enums.DBVersion.SQLSERVER;
            // The reset default is 2.0, whereas Load selects 3.5.
            _dotNetVersion = Enums.DotNetVersion.VERSION2;
            cmbDotNetVersion.SelectedItem = "2.0";
            // Raises the combo handler when the item is present, which sets _dbVersion to the same
            // SQLSERVER value.
            cmbDBVersion.SelectedItem = _dbVersion.ToString();
            this.lbxGeneratedFiles.Items.Clear();
            // Removes every mapping row, hidden ones included; the grid follows through its
            // binding.
            GenerationItemDataSet.TableObjectMapping.Clear();
            this.cbxColumns.Items.Clear();

        }

        /// <summary>
        /// Opens the help file at a fixed install location; a failure is reported and logged.
        /// </summary>
        private void mnContent_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(@"C:\Program Files\Just Generate\HelpDoc.chm");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Problem opening Help");
                ExceptionLogger.LogException(ex);
            }
        }

        /// <summary>
        /// The choice is stored only when the dialog returns OK. The dialog opens at the current
        /// output path.
        /// </summary>
        private void mnOutputPath_Click(object sender, EventArgs e)
        {
            using (
                FolderBrowserDialog folderBrowserDialog =
                    new FolderBrowserDialog {SelectedPath = Properties.Settings.Default.GenerationWritePath, ShowNewFolderButton = true}) {
                // Show the dialog and get the folder selection
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK) {
                    Properties.Settings.Default.GenerationWritePath = folderBrowserDialog.SelectedPath;
                    Properties.Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// Pushes stored procedures to the server on the UI thread, outside the worker.
        /// </summary>
        private void btUpdateDB_Click(object sender, EventArgs e)
        {
            // Updating the database needs the SQL Server Management Objects assemblies. When they
            // are missing, only a SQL Server target gets a message.
            if (InstalledAssemblyManager.LoadSmoAssemblies() != null)
            {
                WriteUIMessage("Updating Database ... ");

                Cursor = Cursors.WaitCursor;
                // Built without arguments and used only for UpdateServer; the call blocks the UI
                // thread, hence the wait cursor.
                StoredProcGenerator spGenerate = new StoredProcGenerator();
                // Uses the handler that writes the label directly, since this call runs on the UI
                // thread.
                spGenerate.StatusMessageUpdate += new StoredProcGenerator.UpdateStatusEventHandler(spGenerate_StatusMessageUpdate);
                spGenerate.UpdateServer();

                WriteUIMessage("Database Update Complete.");
                Cursor = Cursors.Default;
            }
            else 
            {
                if (_dbVersion == Enums.DBVersion.SQLSERVER)
                {
                    MessageBox.Show("You do not have the Sql Server 2008 Management Objects installed to update Stored Procedures. Download from microsoft 'Microsoft SQL Server 2008 Management Objects'");
                }
            }
        }

        /// <summary>
        /// Sets the label directly, without ctx, so it must only be raised on the UI thread.
        /// </summary>
        private void spGenerate_StatusMessageUpdate(StatusArg arg)
        {
            lbStatus.Text = arg.StatusMessage;
        }

        /// <summary>
        /// Raised on the UI thread. The value is already scaled to progressBar1.Maximum by the
        /// UpdateUI handlers.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ctx.Send(delegate
            {
                progressBar1.Value = e.ProgressPercentage;
            }, null);
        }

        /// <summary>
        /// Opens the service host dialog modally; its menu is hidden by the designer.
        /// </summary>
        private void mnWCF_Click(object sender, EventArgs e)
        {
            using (frmServiceHost dialog = new frmServiceHost())
            {
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Writes the target text and DB2 schema whenever the combo shows text, so Load can restore
        /// them on the next start.
        /// </summary>
        private void frmJustGenerate_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!string.IsNullOrEmpty(cmbDBVersion.Text))
            {
                Properties.Settings.Default.DBVersion = cmbDBVersion.Text;
                Properties.Settings.Default.DB2Schema = this.txtSchema.Text;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The items are enum names, so Parse succeeds for any selected item.
        /// </summary>
        private void cmbDBVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            _dbVersion = (Enums.DBVersion)Enum.Parse(typeof(Enums.DBVersion), cmbDBVersion.SelectedItem.ToString());
        }

        /// <summary>
        /// Both buy menu items use this handler; the one under Help is hidden by the designer.
        /// </summary>
        private void bUYNOWToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (BuyForm buyForm = new BuyForm())
            {
                buyForm.ShowDialog();
            }
        }

        /// <summary>
        /// Every fetched table gets a hidden, unselected row, which the grid shows only after
        /// &gt;&gt; makes it visible. Rows are appended, and lookups by table name use the first
        /// match.
        /// </summary>
        private void LoadTableObjectMapping(string[]tables)
        {
            if (tables != null && tables.Length > 0)
            {
                foreach (var table in tables)
                {
                    var newRow = GenerationItemDataSet.TableObjectMapping.NewTableObjectMappingRow();
                    newRow.DBTableName = table;
                    // The object name starts as the table name, so the grid shows an editable
                    // default and generation always has a class name.
                    newRow.ObjectName = table;
                    newRow.Selected = false;
                    newRow.Visible = false;
                    GenerationItemDataSet.TableObjectMapping.AddTableObjectMappingRow(newRow);
                }
            }
        }

        /// <summary>
        /// The grid is detached while the source and filter change and reattached afterwards. It
        /// therefore rebuilds once, from the view filtered to Visible=true.
        /// </summary>
        private void SetObjectMappingGridBinding()
        {
            dgObjectsToGen.DataSource = null;
            tableObjectMappingBindingSource.SuspendBinding();
            tableObjectMappingBindingSource.DataSource = GenerationItemDataSet.TableObjectMapping;
            // DataView filter syntax on the Visible column; hidden rows stay in the table.
            tableObjectMappingBindingSource.Filter = "Visible=true";
            tableObjectMappingBindingSource.ResumeBinding();
            // Forces bound controls to reread the list with the new filter.
            tableObjectMappingBindingSource.ResetBindings(false);
            dgObjectsToGen.DataSource = tableObjectMappingBindingSource;
        }

        /// <summary>
        /// Disposes the designer container, which holds the binding source and tooltip, then the
        /// base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out every control and attaches the event handlers, including Load and
        /// FormClosing. The binding source starts on generationItemData until
        /// SetObjectMappingGridBinding moves it to GenerationItemDataSet.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmJustGenerate));
            this.label2 = new Label();
            this.btGenerate = new Button();
            this.lbxGeneratedFiles = new ListBox();
            this.label3 = new Label();
            this.btRefresh = new Button();
            this.groupBox1 = new GroupBox();
            this.label13 = new Label();
            this.txtSchema = new TextBox();
            this.rbVB = new RadioButton();
            this.rbCSharp = new RadioButton();
            this.cbUseEntLib = new CheckBox();
            this.cbCustom = new CheckBox();
            this.label12 = new Label();
            this.cbComplexObject = new CheckBox();
            this.label7 = new Label();
            this.cbAutoUpdate = new CheckBox();
            this.cbLogException = new CheckBox();
            this.cbUseTransactions = new CheckBox();
            this.cbDelete = new CheckBox();
            this.cbGetById = new CheckBox();
            this.cbUpdate = new CheckBox();
            this.cbGetAll = new CheckBox();
            this.cbAdd = new CheckBox();
            this.cbWCFServices = new CheckBox();
            this.cbGenerateDA = new CheckBox();
            this.cbGenerateBusinessLayer = new CheckBox();
            this.cbGenerateBO = new CheckBox();
            this.label1 = new Label();
            this.label5 = new Label();
            this.cmbDotNetVersion = new ComboBox();
            this.label4 = new Label();
            this.txtNamespace = new TextBox();
            this.label6 = new Label();
            this.statusStrip1 = new StatusStrip();
            this.lbStatus = new ToolStripStatusLabel();
            this.btView = new Button();
            this.lbxTable = new CheckedListBox();
            this.cbSelectAllTables = new CheckBox();
            this.btSelectInto = new Button();
            this.btSelectFrom = new Button();
            this.tabControl1 = new TabControl();
            this.tbStandard = new TabPage();
            this.dgObjectsToGen = new DataGridView();
            this.dBTableNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.objectNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.selectedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            this.tableObjectMappingBindingSource = new BindingSource(this.components);
            this.generationItemData = new GenerationItemData();
            this.progressBar1 = new ProgressBar();
            this.cbSelectAllGeneration = new CheckBox();
            this.btUpdateDB = new Button();
            this.tbCustom = new TabPage();
            this.lbxTables = new ListBox();
            this.groupBox3 = new GroupBox();
            this.rbDeleteBy = new RadioButton();
            this.rbUpdateBy = new RadioButton();
            this.rbGetBy = new RadioButton();
            this.btRemove = new Button();
            this.btAdd = new Button();
            this.lbxCustomMethod = new ListBox();
            this.label11 = new Label();
            this.label10 = new Label();
            this.txtGetByName = new TextBox();
            this.label9 = new Label();
            this.label8 = new Label();
            this.cbxColumns = new CheckedListBox();
            this.btRefreshTable = new Button();
            this.btSPGen = new Button();
            this.backgroundWorker1 = new BackgroundWorker();
            this.menuStrip1 = new MenuStrip();
            this.mnFile = new ToolStripMenuItem();
            this.mnNewProject = new ToolStripMenuItem();
            this.mnOpenProject = new ToolStripMenuItem();
            this.mnCloseProject = new ToolStripMenuItem();
            this.mnSaveProject = new ToolStripMenuItem();
            this.mnQuit = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.mnDatabaseConfig = new ToolStripMenuItem();
            this.mnOutputPath = new ToolStripMenuItem();
            this.mnUtilities = new ToolStripMenuItem();
            this.mnWCF = new ToolStripMenuItem();
            this.mnHelp = new ToolStripMenuItem();
            this.mnAbout = new ToolStripMenuItem();
            this.mnContent = new ToolStripMenuItem();
            this.bUYNOWToolStripMenuItem1 = new ToolStripMenuItem();
            this.bUYNOWToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripContainer1 = new ToolStripContainer();
            this.toolStrip1 = new ToolStrip();
            this.newToolStripButton = new ToolStripButton();
            this.openToolStripButton = new ToolStripButton();
            this.saveToolStripButton = new ToolStripButton();
            this.toolStripSeparator = new ToolStripSeparator();
            this.helpToolStripButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripLabel1 = new ToolStripLabel();
            this.cmbDBVersion = new ToolStripComboBox();
            this.tsbDatabaseConnection = new ToolStripButton();
            this.tsbOutputPath = new ToolStripButton();
            this.toolTip1 = new ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tbStandard.SuspendLayout();
            ((ISupportInitialize)(this.dgObjectsToGen)).BeginInit();
            ((ISupportInitialize)(this.tableObjectMappingBindingSource)).BeginInit();
            ((ISupportInitialize)(this.generationItemData)).BeginInit();
            this.tbCustom.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(16, 31);
            this.label2.Name = "label2";
            this.label2.Size = new Size(75, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Select Tables:";
            // 
            // btGenerate
            // 
            this.btGenerate.Location = new Point(883, 344);
            this.btGenerate.Name = "btGenerate";
            this.btGenerate.Size = new Size(123, 23);
            this.btGenerate.TabIndex = 5;
            this.btGenerate.Text = "Generate NOW!";
            this.btGenerate.UseVisualStyleBackColor = true;
            this.btGenerate.Click += new EventHandler(this.btGenerate_Click);
            // 
            // lbxGeneratedFiles
            // 
            this.lbxGeneratedFiles.FormattingEnabled = true;
            this.lbxGeneratedFiles.HorizontalScrollbar = true;
            this.lbxGeneratedFiles.Location = new Point(883, 47);
            this.lbxGeneratedFiles.Name = "lbxGeneratedFiles";
            this.lbxGeneratedFiles.Size = new Size(145, 290);
            this.lbxGeneratedFiles.Sorted = true;
            this.lbxGeneratedFiles.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(880, 31);
            this.label3.Name = "label3";
            this.label3.Size = new Size(84, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Generated Files:";
            // 
            // btRefresh
            // 
            this.btRefresh.Location = new Point(20, 3);
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.Size = new Size(120, 25);
            this.btRefresh.TabIndex = 1;
            this.btRefresh.Text = "Refresh Tables";
            this.btRefresh.UseVisualStyleBackColor = true;
            this.btRefresh.Click += new EventHandler(this.btRefresh_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.txtSchema);
            this.groupBox1.Controls.Add(this.rbVB);
            this.groupBox1.Controls.Add(this.rbCSharp);
            this.groupBox1.Controls.Add(this.cbUseEntLib);
            this.groupBox1.Controls.Add(this.cbCustom);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.cbComplexObject);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.cbAutoUpdate);
            this.groupBox1.Controls.Add(this.cbLogException);
            this.groupBox1.Controls.Add(this.cbUseTransactions);
            this.groupBox1.Controls.Add(this.cbDelete);
            this.groupBox1.Controls.Add(this.cbGetById);
            this.groupBox1.Controls.Add(this.cbUpdate);
            this.groupBox1.Controls.Add(this.cbGetAll);
            this.groupBox1.Controls.Add(this.cbAdd);
            this.groupBox1.Controls.Add(this.cbWCFServices);
            this.groupBox1.Controls.Add(this.cbGenerateDA);
            this.groupBox1.Controls.Add(this.cbGenerateBusinessLayer);
            this.groupBox1.Controls.Add(this.cbGenerateBO);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cmbDotNetVersion);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.txtNamespace);
            this.groupBox1.Location = new Point(595, 31);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(255, 390);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(6, 367);
            this.label13.Name = "label13";
            this.label13.Size = new Size(100, 13);
            this.label13.TabIndex = 18;
            this.label13.Text = "DB2 Table Schema";
            // 
            // txtSchema
            // 
            this.txtSchema.Location = new Point(115, 364);
            this.txtSchema.Name = "txtSchema";
            this.txtSchema.Size = new Size(131, 20);
            this.txtSchema.TabIndex = 17;
            this.toolTip1.SetToolTip(this.txtSchema, "Required by DB2 prefixing Stored Procedures");
            // 
            // rbVB
            // 
            this.rbVB.AutoSize = true;
            this.rbVB.Location = new Point(160, 21);
            this.rbVB.Name = "rbVB";
            this.rbVB.Size = new Size(39, 17);
            this.rbVB.TabIndex = 8;
            this.rbVB.Text = "VB";
            this.rbVB.UseVisualStyleBackColor = true;
            // 
            // rbCSharp
            // 
            this.rbCSharp.AutoSize = true;
            this.rbCSharp.Checked = true;
            this.rbCSharp.Location = new Point(115, 21);
            this.rbCSharp.Name = "rbCSharp";
            this.rbCSharp.Size = new Size(39, 17);
            this.rbCSharp.TabIndex = 0;
            this.rbCSharp.TabStop = true;
            this.rbCSharp.Text = "C#";
            this.rbCSharp.UseVisualStyleBackColor = true;
            // 
            // cbUseEntLib
            // 
            this.cbUseEntLib.AutoSize = true;
            this.cbUseEntLib.Location = new Point(9, 336);
            this.cbUseEntLib.Name = "cbUseEntLib";
            this.cbUseEntLib.Size = new Size(219, 17);
            this.cbUseEntLib.TabIndex = 16;
            this.cbUseEntLib.Text = "Use Enterprise Library Application Blocks";
            this.cbUseEntLib.UseVisualStyleBackColor = true;
            // 
            // cbCustom
            // 
            this.cbCustom.AutoSize = true;
            this.cbCustom.Location = new Point(94, 244);
            this.cbCustom.Name = "cbCustom";
            this.cbCustom.Size = new Size(105, 17);
            this.cbCustom.TabIndex = 16;
            this.cbCustom.Text = "Custom Methods";
            this.cbCustom.UseVisualStyleBackColor = true;
            this.cbCustom.CheckedChanged += new EventHandler(this.cbCustom_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(9, 264);
            this.label12.Name = "label12";
            this.label12.Size = new Size(36, 13);
            this.label12.TabIndex = 12;
            this.label12.Text = "Other:";
            // 
            // cbComplexObject
            // 
            this.cbComplexObject.AutoSize = true;
            this.cbComplexObject.Location = new Point(159, 97);
            this.cbComplexObject.Name = "cbComplexObject";
            this.cbComplexObject.Size = new Size(96, 17);
            this.cbComplexObject.TabIndex = 14;
            this.cbComplexObject.Text = "Make Complex";
            this.cbComplexObject.UseVisualStyleBackColor = true;
            this.cbComplexObject.Visible = false;
            this.cbComplexObject.CheckedChanged += new EventHandler(this.cbSelectAllGeneration_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(9, 188);
            this.label7.Name = "label7";
            this.label7.Size = new Size(136, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "CRUD Methods generated:";
            // 
            // cbAutoUpdate
            // 
            this.cbAutoUpdate.AutoSize = true;
            this.cbAutoUpdate.Checked = true;
            this.cbAutoUpdate.CheckState = CheckState.Checked;
            this.cbAutoUpdate.Location = new Point(9, 316);
            this.cbAutoUpdate.Name = "cbAutoUpdate";
            this.cbAutoUpdate.Size = new Size(207, 17);
            this.cbAutoUpdate.TabIndex = 13;
            this.cbAutoUpdate.Text = "Update Database following generation";
            this.cbAutoUpdate.UseVisualStyleBackColor = true;
            // 
            // cbLogException
            // 
            this.cbLogException.AutoSize = true;
            this.cbLogException.Checked = true;
            this.cbLogException.CheckState = CheckState.Checked;
            this.cbLogException.Location = new Point(9, 298);
            this.cbLogException.Name = "cbLogException";
            this.cbLogException.Size = new Size(240, 17);
            this.cbLogException.TabIndex = 13;
            this.cbLogException.Text = "Use Custom Logging and Exception Handling";
            this.cbLogException.UseVisualStyleBackColor = true;
            // 
            // cbUseTransactions
            // 
            this.cbUseTransactions.AutoSize = true;
            this.cbUseTransactions.Location = new Point(9, 280);
            this.cbUseTransactions.Name = "cbUseTransactions";
            this.cbUseTransactions.Size = new Size(155, 17);
            this.cbUseTransactions.TabIndex = 13;
            this.cbUseTransactions.Text = "Use ADO.Net Transactions";
            this.cbUseTransactions.UseVisualStyleBackColor = true;
            // 
            // cbDelete
            // 
            this.cbDelete.AutoSize = true;
            this.cbDelete.Checked = true;
            this.cbDelete.CheckState = CheckState.Checked;
            this.cbDelete.Location = new Point(9, 244);
            this.cbDelete.Name = "cbDelete";
            this.cbDelete.Size = new Size(57, 17);
            this.cbDelete.TabIndex = 11;
            this.cbDelete.Text = "Delete";
            this.cbDelete.UseVisualStyleBackColor = true;
            // 
            // cbGetById
            // 
            this.cbGetById.AutoSize = true;
            this.cbGetById.Checked = true;
            this.cbGetById.CheckState = CheckState.Checked;
            this.cbGetById.Location = new Point(94, 226);
            this.cbGetById.Name = "cbGetById";
            this.cbGetById.Size = new Size(70, 17);
            this.cbGetById.TabIndex = 15;
            this.cbGetById.Text = "Get By Id";
            this.cbGetById.UseVisualStyleBackColor = true;
            // 
            // cbUpdate
            // 
            this.cbUpdate.AutoSize = true;
            this.cbUpdate.Checked = true;
            this.cbUpdate.CheckState = CheckState.Checked;
            this.cbUpdate.Location = new Point(9, 226);
            this.cbUpdate.Name = "cbUpdate";
            this.cbUpdate.Size = new Size(61, 17);
            this.cbUpdate.TabIndex = 10;
            this.cbUpdate.Text = "Update";
            this.cbUpdate.UseVisualStyleBackColor = true;
            // 
            // cbGetAll
            // 
            this.cbGetAll.AutoSize = true;
            this.cbGetAll.Checked = true;
            this.cbGetAll.CheckState = CheckState.Checked;
            this.cbGetAll.Location = new Point(94, 207);
            this.cbGetAll.Name = "cbGetAll";
            this.cbGetAll.Size = new Size(57, 17);
            this.cbGetAll.TabIndex = 14;
            this.cbGetAll.Text = "Get All";
            this.cbGetAll.UseVisualStyleBackColor = true;
            // 
            // cbAdd
            // 
            this.cbAdd.AutoSize = true;
            this.cbAdd.Checked = true;
            this.cbAdd.CheckState = CheckState.Checked;
            this.cbAdd.Location = new Point(9, 207);
            this.cbAdd.Name = "cbAdd";
            this.cbAdd.Size = new Size(45, 17);
            this.cbAdd.TabIndex = 9;
            this.cbAdd.Text = "Add";
            this.cbAdd.UseVisualStyleBackColor = true;
            // 
            // cbWCFServices
            // 
            this.cbWCFServices.AutoSize = true;
            this.cbWCFServices.Location = new Point(9, 166);
            this.cbWCFServices.Name = "cbWCFServices";
            this.cbWCFServices.Size = new Size(165, 17);
            this.cbWCFServices.TabIndex = 7;
            this.cbWCFServices.Text = "Generate WCF Service Layer";
            this.cbWCFServices.UseVisualStyleBackColor = true;
            // 
            // cbGenerateDA
            // 
            this.cbGenerateDA.AutoSize = true;
            this.cbGenerateDA.Checked = true;
            this.cbGenerateDA.CheckState = CheckState.Checked;
            this.cbGenerateDA.Location = new Point(10, 143);
            this.cbGenerateDA.Name = "cbGenerateDA";
            this.cbGenerateDA.Size = new Size(163, 17);
            this.cbGenerateDA.TabIndex = 6;
            this.cbGenerateDA.Text = "Generate Data Access Layer";
            this.cbGenerateDA.UseVisualStyleBackColor = true;
            // 
            // cbGenerateBusinessLayer
            // 
            this.cbGenerateBusinessLayer.AutoSize = true;
            this.cbGenerateBusinessLayer.Checked = true;
            this.cbGenerateBusinessLayer.CheckState = CheckState.Checked;
            this.cbGenerateBusinessLayer.Location = new Point(9, 120);
            this.cbGenerateBusinessLayer.Name = "cbGenerateBusinessLayer";
            this.cbGenerateBusinessLayer.Size = new Size(144, 17);
            this.cbGenerateBusinessLayer.TabIndex = 5;
            this.cbGenerateBusinessLayer.Text = "Generate Business Layer";
            this.cbGenerateBusinessLayer.UseVisualStyleBackColor = true;
            // 
            // cbGenerateBO
            // 
            this.cbGenerateBO.AutoSize = true;
            this.cbGenerateBO.Checked = true;
            this.cbGenerateBO.CheckState = CheckState.Checked;
            this.cbGenerateBO.Location = new Point(10, 97);
            this.cbGenerateBO.Name = "cbGenerateBO";
            this.cbGenerateBO.Size = new Size(154, 17);
            this.cbGenerateBO.TabIndex = 4;
            this.cbGenerateBO.Text = "Generate Business Objects";
            this.cbGenerateBO.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(5, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(55, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Language";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(5, 47);
            this.label5.Name = "label5";
            this.label5.Size = new Size(63, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = ".net Version";
            // 
            // cmbDotNetVersion
            // 
            this.cmbDotNetVersion.FormattingEnabled = true;
            this.cmbDotNetVersion.Items.AddRange(new object[] {
            "2.0",
            "3.5"});
            this.cmbDotNetVersion.Location = new Point(113, 44);
            this.cmbDotNetVersion.Name = "cmbDotNetVersion";
            this.cmbDotNetVersion.Size = new Size(133, 21);
            this.cmbDotNetVersion.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(6, 74);
            this.label4.Name = "label4";
            this.label4.Size = new Size(101, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Namespace (prefix):";
            // 
            // txtNamespace
            // 
            this.txtNamespace.Location = new Point(113, 71);
            this.txtNamespace.Name = "txtNamespace";
            this.txtNamespace.Size = new Size(133, 20);
            this.txtNamespace.TabIndex = 2;
            this.txtNamespace.Text = "MyNamespace";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(211, 31);
            this.label6.Name = "label6";
            this.label6.Size = new Size(260, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Objects to Generate   (Object Name can be modified):";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.lbStatus});
            this.statusStrip1.Location = new Point(0, 531);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(1044, 22);
            this.statusStrip1.TabIndex = 10;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lbStatus
            // 
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new Size(0, 17);
            // 
            // btView
            // 
            this.btView.Location = new Point(883, 398);
            this.btView.Name = "btView";
            this.btView.Size = new Size(123, 23);
            this.btView.TabIndex = 6;
            this.btView.Text = "View Files";
            this.btView.UseVisualStyleBackColor = true;
            this.btView.Visible = false;
            this.btView.Click += new EventHandler(this.btView_Click);
            // 
            // lbxTable
            // 
            this.lbxTable.CheckOnClick = true;
            this.lbxTable.FormattingEnabled = true;
            this.lbxTable.HorizontalScrollbar = true;
            this.lbxTable.Location = new Point(19, 47);
            this.lbxTable.Name = "lbxTable";
            this.lbxTable.Size = new Size(132, 319);
            this.lbxTable.Sorted = true;
            this.lbxTable.TabIndex = 0;
            // 
            // cbSelectAllTables
            // 
            this.cbSelectAllTables.AutoSize = true;
            this.cbSelectAllTables.Location = new Point(19, 368);
            this.cbSelectAllTables.Name = "cbSelectAllTables";
            this.cbSelectAllTables.Size = new Size(70, 17);
            this.cbSelectAllTables.TabIndex = 14;
            this.cbSelectAllTables.Text = "Select All";
            this.cbSelectAllTables.UseVisualStyleBackColor = true;
            this.cbSelectAllTables.CheckedChanged += new EventHandler(this.cbSelectAllTables_CheckedChanged);
            // 
            // btSelectInto
            // 
            this.btSelectInto.Location = new Point(166, 168);
            this.btSelectInto.Name = "btSelectInto";
            this.btSelectInto.Size = new Size(34, 23);
            this.btSelectInto.TabIndex = 2;
            this.btSelectInto.Text = ">>";
            this.btSelectInto.UseVisualStyleBackColor = true;
            this.btSelectInto.Click += new EventHandler(this.btSelectInto_Click);
            // 
            // btSelectFrom
            // 
            this.btSelectFrom.Location = new Point(166, 197);
            this.btSelectFrom.Name = "btSelectFrom";
            this.btSelectFrom.Size = new Size(34, 23);
            this.btSelectFrom.TabIndex = 15;
            this.btSelectFrom.Text = "<<";
            this.btSelectFrom.UseVisualStyleBackColor = true;
            this.btSelectFrom.Click += new EventHandler(this.btSelectFrom_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tbStandard);
            this.tabControl1.Controls.Add(this.tbCustom);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Location = new Point(0, 45);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(1044, 508);
            this.tabControl1.TabIndex = 16;
            // 
            // tbStandard
            // 
            this.tbStandard.BackColor = System.Drawing.Color.Beige;
            this.tbStandard.Controls.Add(this.dgObjectsToGen);
            this.tbStandard.Controls.Add(this.progressBar1);
            this.tbStandard.Controls.Add(this.label2);
            this.tbStandard.Controls.Add(this.groupBox1);
            this.tbStandard.Controls.Add(this.btSelectFrom);
            this.tbStandard.Controls.Add(this.lbxGeneratedFiles);
            this.tbStandard.Controls.Add(this.btSelectInto);
            this.tbStandard.Controls.Add(this.label3);
            this.tbStandard.Controls.Add(this.cbSelectAllGeneration);
            this.tbStandard.Controls.Add(this.cbSelectAllTables);
            this.tbStandard.Controls.Add(this.btUpdateDB);
            this.tbStandard.Controls.Add(this.btView);
            this.tbStandard.Controls.Add(this.lbxTable);
            this.tbStandard.Controls.Add(this.label6);
            this.tbStandard.Controls.Add(this.btRefresh);
            this.tbStandard.Controls.Add(this.btGenerate);
            this.tbStandard.Location = new Point(4, 22);
            this.tbStandard.Name = "tbStandard";
            this.tbStandard.Padding = new Padding(3);
            this.tbStandard.Size = new Size(1036, 482);
            this.tbStandard.TabIndex = 0;
            this.tbStandard.Text = "Standard";
            // 
            // dgObjectsToGen
            // 
            this.dgObjectsToGen.AllowUserToAddRows = false;
            this.dgObjectsToGen.AllowUserToDeleteRows = false;
            this.dgObjectsToGen.AllowUserToResizeRows = false;
            this.dgObjectsToGen.AutoGenerateColumns = false;
            this.dgObjectsToGen.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgObjectsToGen.BackgroundColor = System.Drawing.Color.White;
            this.dgObjectsToGen.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgObjectsToGen.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgObjectsToGen.Columns.AddRange(new DataGridViewColumn[] {
            this.dBTableNameDataGridViewTextBoxColumn,
            this.objectNameDataGridViewTextBoxColumn,
            this.selectedDataGridViewCheckBoxColumn});
            this.dgObjectsToGen.DataSource = this.tableObjectMappingBindingSource;
            this.dgObjectsToGen.Location = new Point(214, 47);
            this.dgObjectsToGen.Name = "dgObjectsToGen";
            this.dgObjectsToGen.RowHeadersVisible = false;
            this.dgObjectsToGen.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgObjectsToGen.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgObjectsToGen.Size = new Size(375, 317);
            this.dgObjectsToGen.TabIndex = 17;
            // 
            // dBTableNameDataGridViewTextBoxColumn
            // 
            this.dBTableNameDataGridViewTextBoxColumn.DataPropertyName = "DBTableName";
            this.dBTableNameDataGridViewTextBoxColumn.HeaderText = "Table Name";
            this.dBTableNameDataGridViewTextBoxColumn.Name = "dBTableNameDataGridViewTextBoxColumn";
            this.dBTableNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // objectNameDataGridViewTextBoxColumn
            // 
            this.objectNameDataGridViewTextBoxColumn.DataPropertyName = "ObjectName";
            this.objectNameDataGridViewTextBoxColumn.HeaderText = "Mapped Object Name";
            this.objectNameDataGridViewTextBoxColumn.Name = "objectNameDataGridViewTextBoxColumn";
            // 
            // selectedDataGridViewCheckBoxColumn
            // 
            this.selectedDataGridViewCheckBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.selectedDataGridViewCheckBoxColumn.DataPropertyName = "Selected";
            this.selectedDataGridViewCheckBoxColumn.HeaderText = "Generate";
            this.selectedDataGridViewCheckBoxColumn.Name = "selectedDataGridViewCheckBoxColumn";
            this.selectedDataGridViewCheckBoxColumn.Width = 57;
            // 
            // tableObjectMappingBindingSource
            // 
            this.tableObjectMappingBindingSource.DataMember = "TableObjectMapping";
            this.tableObjectMappingBindingSource.DataSource = this.generationItemData;
            // 
            // generationItemData
            // 
            this.generationItemData.DataSetName = "GenerationItemData";
            this.generationItemData.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.progressBar1.Location = new Point(0, 441);
            this.progressBar1.MarqueeAnimationSpeed = 2000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(1036, 23);
            this.progressBar1.TabIndex = 16;
            this.progressBar1.Visible = false;
            // 
            // cbSelectAllGeneration
            // 
            this.cbSelectAllGeneration.AutoSize = true;
            this.cbSelectAllGeneration.Checked = true;
            this.cbSelectAllGeneration.CheckState = CheckState.Checked;
            this.cbSelectAllGeneration.Location = new Point(214, 367);
            this.cbSelectAllGeneration.Name = "cbSelectAllGeneration";
            this.cbSelectAllGeneration.Size = new Size(70, 17);
            this.cbSelectAllGeneration.TabIndex = 14;
            this.cbSelectAllGeneration.Text = "Select All";
            this.cbSelectAllGeneration.UseVisualStyleBackColor = true;
            this.cbSelectAllGeneration.CheckedChanged += new EventHandler(this.cbSelectAllGeneration_CheckedChanged);
            // 
            // btUpdateDB
            // 
            this.btUpdateDB.Location = new Point(883, 370);
            this.btUpdateDB.Name = "btUpdateDB";
            this.btUpdateDB.Size = new Size(123, 23);
            this.btUpdateDB.TabIndex = 6;
            this.btUpdateDB.Text = "Update Database";
            this.btUpdateDB.UseVisualStyleBackColor = true;
            this.btUpdateDB.Visible = false;
            this.btUpdateDB.Click += new EventHandler(this.btUpdateDB_Click);
            // 
            // tbCustom
            // 
            this.tbCustom.BackColor = System.Drawing.Color.Beige;
            this.tbCustom.Controls.Add(this.lbxTables);
            this.tbCustom.Controls.Add(this.groupBox3);
            this.tbCustom.Controls.Add(this.btRemove);
            this.tbCustom.Controls.Add(this.btAdd);
            this.tbCustom.Controls.Add(this.lbxCustomMethod);
            this.tbCustom.Controls.Add(this.label11);
            this.tbCustom.Controls.Add(this.label10);
            this.tbCustom.Controls.Add(this.txtGetByName);
            this.tbCustom.Controls.Add(this.label9);
            this.tbCustom.Controls.Add(this.label8);
            this.tbCustom.Controls.Add(this.cbxColumns);
            this.tbCustom.Controls.Add(this.btRefreshTable);
            this.tbCustom.Location = new Point(4, 22);
            this.tbCustom.Name = "tbCustom";
            this.tbCustom.Padding = new Padding(3);
            this.tbCustom.Size = new Size(1036, 482);
            this.tbCustom.TabIndex = 1;
            this.tbCustom.Text = " Custom Methods";
            // 
            // lbxTables
            // 
            this.lbxTables.FormattingEnabled = true;
            this.lbxTables.HorizontalScrollbar = true;
            this.lbxTables.Location = new Point(8, 52);
            this.lbxTables.Name = "lbxTables";
            this.lbxTables.Size = new Size(148, 394);
            this.lbxTables.Sorted = true;
            this.lbxTables.TabIndex = 31;
            this.lbxTables.SelectedIndexChanged += new EventHandler(this.lbxTables_SelectedIndexChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbDeleteBy);
            this.groupBox3.Controls.Add(this.rbUpdateBy);
            this.groupBox3.Controls.Add(this.rbGetBy);
            this.groupBox3.Location = new Point(162, 52);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(87, 102);
            this.groupBox3.TabIndex = 30;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Method Type";
            // 
            // rbDeleteBy
            // 
            this.rbDeleteBy.AutoSize = true;
            this.rbDeleteBy.Location = new Point(6, 64);
            this.rbDeleteBy.Name = "rbDeleteBy";
            this.rbDeleteBy.Size = new Size(71, 17);
            this.rbDeleteBy.TabIndex = 0;
            this.rbDeleteBy.Text = "Delete By";
            this.rbDeleteBy.UseVisualStyleBackColor = true;
            // 
            // rbUpdateBy
            // 
            this.rbUpdateBy.AutoSize = true;
            this.rbUpdateBy.Location = new Point(6, 41);
            this.rbUpdateBy.Name = "rbUpdateBy";
            this.rbUpdateBy.Size = new Size(71, 17);
            this.rbUpdateBy.TabIndex = 0;
            this.rbUpdateBy.Text = "Modify By";
            this.rbUpdateBy.UseVisualStyleBackColor = true;
            // 
            // rbGetBy
            // 
            this.rbGetBy.AutoSize = true;
            this.rbGetBy.Checked = true;
            this.rbGetBy.Location = new Point(6, 18);
            this.rbGetBy.Name = "rbGetBy";
            this.rbGetBy.Size = new Size(57, 17);
            this.rbGetBy.TabIndex = 0;
            this.rbGetBy.TabStop = true;
            this.rbGetBy.Text = "Get By";
            this.rbGetBy.UseVisualStyleBackColor = true;
            // 
            // btRemove
            // 
            this.btRemove.Location = new Point(582, 87);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new Size(36, 23);
            this.btRemove.TabIndex = 23;
            this.btRemove.Text = "<<";
            this.btRemove.UseVisualStyleBackColor = true;
            this.btRemove.Click += new EventHandler(this.btRemove_Click);
            // 
            // btAdd
            // 
            this.btAdd.Location = new Point(582, 58);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new Size(36, 23);
            this.btAdd.TabIndex = 23;
            this.btAdd.Text = ">>";
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new EventHandler(this.btAdd_Click);
            // 
            // lbxCustomMethod
            // 
            this.lbxCustomMethod.FormattingEnabled = true;
            this.lbxCustomMethod.HorizontalScrollbar = true;
            this.lbxCustomMethod.Location = new Point(622, 58);
            this.lbxCustomMethod.Name = "lbxCustomMethod";
            this.lbxCustomMethod.Size = new Size(214, 381);
            this.lbxCustomMethod.Sorted = true;
            this.lbxCustomMethod.TabIndex = 22;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(619, 42);
            this.label11.Name = "label11";
            this.label11.Size = new Size(145, 13);
            this.label11.TabIndex = 21;
            this.label11.Text = "Custom Methods to Generate";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(403, 41);
            this.label10.Name = "label10";
            this.label10.Size = new Size(133, 13);
            this.label10.TabIndex = 21;
            this.label10.Text = "Method Name to Generate";
            // 
            // txtGetByName
            // 
            this.txtGetByName.Location = new Point(406, 58);
            this.txtGetByName.Multiline = true;
            this.txtGetByName.Name = "txtGetByName";
            this.txtGetByName.Size = new Size(174, 75);
            this.txtGetByName.TabIndex = 20;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(252, 43);
            this.label9.Name = "label9";
            this.label9.Size = new Size(120, 13);
            this.label9.TabIndex = 19;
            this.label9.Text = "Select Filter By Columns";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(8, 36);
            this.label8.Name = "label8";
            this.label8.Size = new Size(76, 13);
            this.label8.TabIndex = 15;
            this.label8.Text = "Select a Table";
            // 
            // cbxColumns
            // 
            this.cbxColumns.CheckOnClick = true;
            this.cbxColumns.FormattingEnabled = true;
            this.cbxColumns.HorizontalScrollbar = true;
            this.cbxColumns.Location = new Point(255, 59);
            this.cbxColumns.Name = "cbxColumns";
            this.cbxColumns.Size = new Size(147, 379);
            this.cbxColumns.Sorted = true;
            this.cbxColumns.TabIndex = 17;
            this.cbxColumns.SelectedIndexChanged += new EventHandler(this.cbxColumns_SelectedIndexChanged);
            // 
            // btRefreshTable
            // 
            this.btRefreshTable.Location = new Point(11, 6);
            this.btRefreshTable.Name = "btRefreshTable";
            this.btRefreshTable.Size = new Size(120, 27);
            this.btRefreshTable.TabIndex = 16;
            this.btRefreshTable.Text = "Refresh Tables";
            this.btRefreshTable.UseVisualStyleBackColor = true;
            this.btRefreshTable.Click += new EventHandler(this.btRefreshTable_Click);
            // 
            // btSPGen
            // 
            this.btSPGen.Location = new Point(154, 47);
            this.btSPGen.Name = "btSPGen";
            this.btSPGen.Size = new Size(75, 23);
            this.btSPGen.TabIndex = 17;
            this.btSPGen.Text = "SP Gen";
            this.btSPGen.UseVisualStyleBackColor = true;
            this.btSPGen.Visible = false;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.backgroundWorker1.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.mnFile,
            this.editToolStripMenuItem,
            this.mnUtilities,
            this.mnHelp,
            this.bUYNOWToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1044, 24);
            this.menuStrip1.TabIndex = 18;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // mnFile
            // 
            this.mnFile.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnNewProject,
            this.mnOpenProject,
            this.mnCloseProject,
            this.mnSaveProject,
            this.mnQuit});
            this.mnFile.Name = "mnFile";
            this.mnFile.ShortcutKeys = ((Keys)((Keys.Alt | Keys.F)));
            this.mnFile.Size = new Size(37, 20);
            this.mnFile.Text = "File";
            // 
            // mnNewProject
            // 
            this.mnNewProject.Name = "mnNewProject";
            this.mnNewProject.Size = new Size(143, 22);
            this.mnNewProject.Text = "New Project";
            this.mnNewProject.Click += new EventHandler(this.mnNewProject_Click);
            // 
            // mnOpenProject
            // 
            this.mnOpenProject.Name = "mnOpenProject";
            this.mnOpenProject.Size = new Size(143, 22);
            this.mnOpenProject.Text = "Open Project";
            this.mnOpenProject.Click += new EventHandler(this.mnOpenProject_Click);
            // 
            // mnCloseProject
            // 
            this.mnCloseProject.Name = "mnCloseProject";
            this.mnCloseProject.Size = new Size(143, 22);
            this.mnCloseProject.Text = "Close Project";
            this.mnCloseProject.Click += new EventHandler(this.mnCloseProject_Click);
            // 
            // mnSaveProject
            // 
            this.mnSaveProject.Name = "mnSaveProject";
            this.mnSaveProject.Size = new Size(143, 22);
            this.mnSaveProject.Text = "Save Project";
            this.mnSaveProject.Click += new EventHandler(this.mnSaveProject_Click);
            // 
            // mnQuit
            // 
            this.mnQuit.Name = "mnQuit";
            this.mnQuit.Size = new Size(143, 22);
            this.mnQuit.Text = "Quit";
            this.mnQuit.Click += new EventHandler(this.mnQuit_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnDatabaseConfig,
            this.mnOutputPath});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.ShortcutKeys = ((Keys)((Keys.Alt | Keys.E)));
            this.editToolStripMenuItem.Size = new Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // mnDatabaseConfig
            // 
            this.mnDatabaseConfig.Name = "mnDatabaseConfig";
            this.mnDatabaseConfig.Size = new Size(185, 22);
            this.mnDatabaseConfig.Text = "Database connection";
            this.mnDatabaseConfig.Click += new EventHandler(this.mnDatabaseConfig_Click);
            // 
            // mnOutputPath
            // 
            this.mnOutputPath.Name = "mnOutputPath";
            this.mnOutputPath.Size = new Size(185, 22);
            this.mnOutputPath.Text = "Output Path";
            this.mnOutputPath.Click += new EventHandler(this.mnOutputPath_Click);
            // 
            // mnUtilities
            // 
            this.mnUtilities.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnWCF});
            this.mnUtilities.Name = "mnUtilities";
            this.mnUtilities.Size = new Size(58, 20);
            this.mnUtilities.Text = "Utilities";
            this.mnUtilities.Visible = false;
            // 
            // mnWCF
            // 
            this.mnWCF.Name = "mnWCF";
            this.mnWCF.Size = new Size(127, 22);
            this.mnWCF.Text = "WCF Host";
            this.mnWCF.Click += new EventHandler(this.mnWCF_Click);
            // 
            // mnHelp
            // 
            this.mnHelp.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnAbout,
            this.mnContent,
            this.bUYNOWToolStripMenuItem1});
            this.mnHelp.Name = "mnHelp";
            this.mnHelp.ShortcutKeys = ((Keys)((Keys.Alt | Keys.H)));
            this.mnHelp.Size = new Size(44, 20);
            this.mnHelp.Text = "Help";
            // 
            // mnAbout
            // 
            this.mnAbout.Name = "mnAbout";
            this.mnAbout.Size = new Size(131, 22);
            this.mnAbout.Text = "About";
            this.mnAbout.Click += new EventHandler(this.mnAbout_Click);
            // 
            // mnContent
            // 
            this.mnContent.Name = "mnContent";
            this.mnContent.Size = new Size(131, 22);
            this.mnContent.Text = "Content";
            this.mnContent.Click += new EventHandler(this.mnContent_Click);
            // 
            // bUYNOWToolStripMenuItem1
            // 
            this.bUYNOWToolStripMenuItem1.Name = "bUYNOWToolStripMenuItem1";
            this.bUYNOWToolStripMenuItem1.Size = new Size(131, 22);
            this.bUYNOWToolStripMenuItem1.Text = "BUY NOW!";
            this.bUYNOWToolStripMenuItem1.Visible = false;
            this.bUYNOWToolStripMenuItem1.Click += new EventHandler(this.bUYNOWToolStripMenuItem_Click);
            // 
            // bUYNOWToolStripMenuItem
            // 
            this.bUYNOWToolStripMenuItem.Name = "bUYNOWToolStripMenuItem";
            this.bUYNOWToolStripMenuItem.Size = new Size(76, 20);
            this.bUYNOWToolStripMenuItem.Text = "BUY NOW!";
            this.bUYNOWToolStripMenuItem.Click += new EventHandler(this.bUYNOWToolStripMenuItem_Click);
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            this.toolStripContainer1.ContentPanel.Size = new Size(1044, 0);
            this.toolStripContainer1.Dock = DockStyle.Top;
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Location = new Point(0, 24);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            this.toolStripContainer1.Size = new Size(1044, 21);
            this.toolStripContainer1.TabIndex = 19;
            this.toolStripContainer1.Text = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = DockStyle.None;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.newToolStripButton,
            this.openToolStripButton,
            this.saveToolStripButton,
            this.toolStripSeparator,
            this.helpToolStripButton,
            this.toolStripSeparator2,
            this.toolStripLabel1,
            this.cmbDBVersion,
            this.tsbDatabaseConnection,
            this.tsbOutputPath});
            this.toolStrip1.Location = new Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(383, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.newToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("newToolStripButton.Image")));
            this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Size = new Size(23, 22);
            this.newToolStripButton.Text = "&New";
            this.newToolStripButton.ToolTipText = "New Project";
            this.newToolStripButton.Click += new EventHandler(this.mnNewProject_Click);
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.openToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripButton.Image")));
            this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.Size = new Size(23, 22);
            this.openToolStripButton.Text = "&Open";
            this.openToolStripButton.ToolTipText = "Open Project";
            this.openToolStripButton.Click += new EventHandler(this.mnOpenProject_Click);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripButton.Image")));
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new Size(23, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.ToolTipText = "Save Project";
            this.saveToolStripButton.Click += new EventHandler(this.mnSaveProject_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new Size(6, 25);
            // 
            // helpToolStripButton
            // 
            this.helpToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.helpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("helpToolStripButton.Image")));
            this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.helpToolStripButton.Name = "helpToolStripButton";
            this.helpToolStripButton.Size = new Size(23, 22);
            this.helpToolStripButton.Text = "He&lp";
            this.helpToolStripButton.Click += new EventHandler(this.mnContent_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new Size(98, 22);
            this.toolStripLabel1.Text = "Target Database :";
            // 
            // cmbDBVersion
            // 
            this.cmbDBVersion.Name = "cmbDBVersion";
            this.cmbDBVersion.Size = new Size(121, 25);
            this.cmbDBVersion.SelectedIndexChanged += new EventHandler(this.cmbDBVersion_SelectedIndexChanged);
            // 
            // tsbDatabaseConnection
            // 
            this.tsbDatabaseConnection.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbDatabaseConnection.Image = Properties.Resources.Connect;
            this.tsbDatabaseConnection.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDatabaseConnection.Name = "tsbDatabaseConnection";
            this.tsbDatabaseConnection.Size = new Size(23, 22);
            this.tsbDatabaseConnection.Text = "toolStripButton1";
            this.tsbDatabaseConnection.ToolTipText = "Set Database Connection";
            this.tsbDatabaseConnection.Click += new EventHandler(this.mnDatabaseConfig_Click);
            // 
            // tsbOutputPath
            // 
            this.tsbOutputPath.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbOutputPath.Image = Properties.Resources.MoveToFolderHS;
            this.tsbOutputPath.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOutputPath.Name = "tsbOutputPath";
            this.tsbOutputPath.Size = new Size(23, 22);
            this.tsbOutputPath.Text = "toolStripButton2";
            this.tsbOutputPath.ToolTipText = "Set Output Path";
            this.tsbOutputPath.Click += new EventHandler(this.mnOutputPath_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // frmJustGenerate
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new Size(1044, 553);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btSPGen);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "frmJustGenerate";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "JustGenerate - C#/VB Code Generator for .NET ";
            this.Load += new EventHandler(this.frmJustGenerate_Load);
            this.FormClosing += new FormClosingEventHandler(this.frmJustGenerate_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tbStandard.ResumeLayout(false);
            this.tbStandard.PerformLayout();
            ((ISupportInitialize)(this.dgObjectsToGen)).EndInit();
            ((ISupportInitialize)(this.tableObjectMappingBindingSource)).EndInit();
            ((ISupportInitialize)(this.generationItemData)).EndInit();
            this.tbCustom.ResumeLayout(false);
            this.tbCustom.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
