using Obsalin.Shared;
using Sunny.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obsalin
{
    public partial class FrmCarsemsarComBahrain
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                timerSaveSetting.Dispose();
                timerSaveToDb.Dispose();
                Driver?.DisposeAsync();
                Browser?.DisposeBrowser();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.MainContainer = new UISplitContainer { Name = "MainContainer", Size = new Size(1100, 650), SplitterDistance = 640, Dock = DockStyle.Fill };
            this.Tab1 = new UITabControl { Name = "Tab1", Dock = DockStyle.Fill };
            this.TabProcess = new TabPage { Name = "TabProcess", Text = "Process" };
            this.TabResult = new TabPage { Name = "TabResult", Text = "Result" };
            this.TabLogs = new TabPage { Name = "TabLogs", Text = "Logs" };
            this.LblOptions = new UILabel { Name = "LblOptions", Text = "Options", Location = new Point(10, 10), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            this.LblCategory = new UILabel { Name = "LblCategory", Text = "Category", Location = new Point(10, 45), AutoSize = true };
            this.Category = new UIComboBox { Name = "Category", Location = new Point(130, 42), Width = 220, DropDownStyle = ComboBoxStyle.DropDownList };
            this.LblLimitResults = new UILabel { Name = "LblLimitResults", Text = "Limit results", Location = new Point(10, 80), AutoSize = true };
            this.LimitResults = new UITextBox { Name = "LimitResults", Location = new Point(130, 77), Width = 100 };
            this.IsDebug = new UICheckBox { Name = "IsDebug", Text = "Debug", Location = new Point(130, 110), AutoSize = true };
            this.IsLoadImages = new UICheckBox { Name = "IsLoadImages", Text = "Load images", Location = new Point(230, 110), AutoSize = true };
            this.LblData = new UILabel { Name = "LblData", Text = "Data", Location = new Point(10, 150), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            this.LblSaveToList = new UILabel { Name = "LblSaveToList", Text = "Save to list", Location = new Point(10, 185), AutoSize = true };
            this.SaveToList = new UIComboTreeView { Name = "SaveToList", Location = new Point(130, 182), Width = 220 };
            this.BtnAddList = new UISymbolButton { Name = "BtnAddList", Text = "+", Location = new Point(355, 181), Size = new Size(30, 25) };
            this.BtnRefreshList = new UISymbolButton { Name = "BtnRefreshList", Text = "↻", Location = new Point(390, 181), Size = new Size(30, 25) };
            this.BtnProses = new UIButton { Name = "BtnProses", Text = "开始", Location = new Point(10, 230), Size = new Size(120, 35) };
            this.BtnContinue = new UIButton { Name = "BtnContinue", Text = "Continue", Location = new Point(140, 230), Size = new Size(120, 35), Visible = false };
            this.Waiting = new UIProgressIndicator { Name = "Waiting", Location = new Point(270, 238), Size = new Size(100, 20), Visible = false };
            this.TimerWaiting = new System.Windows.Forms.Timer(this.components) { Interval = 500 };
            this.BtnExportToExcel = new UIButton { Name = "BtnExportToExcel", Text = "Export to Excel", Location = new Point(10, 275), Size = new Size(120, 35) };
            this.BtnActions = new UIButton { Name = "BtnActions", Text = "Actions", Location = new Point(140, 275), Size = new Size(120, 35) };
            this.BtnOtherOptions = new UIButton { Name = "BtnOtherOptions", Text = "Other Options", Location = new Point(270, 275), Size = new Size(120, 35) };
            this.Progres = new UIProcessBar { Name = "Progres", Location = new Point(10, 320), Size = new Size(380, 20), Visible = false };
            this.MnActions = new UIContextMenuStrip { Name = "MnActions" };
            this.MnClearCache = new ToolStripMenuItem { Name = "MnClearCache", Text = "Clear cache" };
            this.MnTest = new ToolStripMenuItem { Name = "MnTest", Text = "Test" };

            this.Category.Items.AddRange(new object[] { "[EMPTY]", "Cars", "Motorcycles", "Boats", "Spare Parts", "Number Plates" });
            this.MnActions.Items.AddRange(new ToolStripItem[] { this.MnClearCache, this.MnTest });
            this.TabProcess.Controls.AddRange(new Control[]
            {
                this.LblOptions, this.LblCategory, this.Category, this.LblLimitResults, this.LimitResults, this.IsDebug,
                this.IsLoadImages, this.LblData, this.LblSaveToList, this.SaveToList, this.BtnAddList, this.BtnRefreshList,
                this.BtnProses, this.BtnContinue, this.Waiting, this.BtnExportToExcel, this.BtnActions, this.BtnOtherOptions, this.Progres
            });
            this.Tab1.TabPages.AddRange(new[] { this.TabProcess, this.TabResult, this.TabLogs });
            this.MainContainer.Panel2.Controls.Add(this.Tab1);

            this.BtnProses.Click += new EventHandler(this.BtnProses_Click);
            this.BtnContinue.Click += new EventHandler(this.BtnContinue_Click);
            this.BtnAddList.Click += new EventHandler(this.BtnAddList_Click);
            this.BtnRefreshList.Click += new EventHandler(this.BtnRefreshList_Click);
            this.BtnExportToExcel.Click += new EventHandler(this.BtnExportToExcel_Click);
            this.BtnActions.Click += new EventHandler(this.BtnActions_Click);
            this.BtnOtherOptions.Click += new EventHandler(this.BtnOtherOptions_Click);
            this.MnClearCache.Click += new EventHandler(this.MnClearCache_Click);
            this.MnTest.Click += new EventHandler(this.MnTest_Click);
            this.Category.SelectedIndexChanged += new EventHandler(this.Category_SelectedIndexChanged);
            this.LimitResults.KeyDown += new KeyEventHandler(this.LimitResults_KeyDown);
            this.LimitResults.TextChanged += new EventHandler(this.LimitResults_TextChanged);
            this.IsDebug.CheckedChanged += new EventHandler(this.IsDebug_CheckedChanged);
            this.IsLoadImages.CheckedChanged += new EventHandler(this.IsLoadImages_CheckedChanged);
            this.TimerWaiting.Tick += new EventHandler(this.TimerWaiting_Tick);
            this.Load += new EventHandler(this.FrmCarsemsarComBahrain_Load);

            this.Name = "FrmCarsemsarComBahrain";
            this.Text = "Carsemsar.Com";
            this.ClientSize = new Size(1100, 650);
            this.Controls.Add(this.MainContainer);
        }

        /// <summary>
        /// Creates the session, its logs and results, the browser and the list tree, and runs the timers.
        /// </summary>
        private void FrmCarsemsarComBahrain_Load(object sender, EventArgs e)
        {
            Session = new AppSession(ToolCode, ToolName, new AppSettings()) { ToolId = ToolId };
            this.Log = new AxLog(() => Session.Logs);
            Result = new AxScrape(() => Session.Results);
            Result.OpenUrl += OnResultOpenUrl;
            TabLogs.Controls.Add(this.Log);
            TabResult.Controls.Add(Result);

            SetupBrowser();
            SetDataList();

            timerSaveToDb.SynchronizingObject = this;
            timerSaveToDb.Elapsed += OnTimerSaveToDb;
            timerSaveToDb.Start();
            timerSaveSetting.SynchronizingObject = this;
            timerSaveSetting.Elapsed += (s, a) => SaveSession();
            timerSaveSetting.Start();
        }

        /// <summary>
        /// Adds a line to the Logs tab.
        /// </summary>
        void AddLog(string message, string tag = "", bool isError = false)
        {
            Session.Logs.Add(new Log { Time = DateTime.Now, Message = message, Tag = tag, IsError = isError });
        }

        /// <summary>
        /// The category's place in the Category list; 0 for none.
        /// </summary>
        int GetCategoryId(string category)
        {
            return Math.Max(0, Category.Items.IndexOf(category ?? ""));
        }

        /// <summary>
        /// Opens the tool's options dialog on the window's own session; otherOptionsSave runs when it is closed with OK.
        /// </summary>
        public async Task ShowOtherOptions(ShowOtherOptionsOptions options, Action<ShowOtherOptionsOptions> otherOptionsSave)
        {
            if (await ShowDialogAsync(new FrmCarsemsarComBahrainSetting(Session)) == DialogResult.OK)
                otherOptionsSave(options);
        }
    }
}
