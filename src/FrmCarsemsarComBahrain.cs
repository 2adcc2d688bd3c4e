/*
 * Runs a browser-driven scrape of one listing site and pushes the collected results to a cloud
 * list. SetupBrowser builds an embedded browser for the current category and subscribes its
 * lifecycle events: OnBrowserInitiated shows a user-agent label, OnBrowserReady restores the
 * category and connects the automation driver, and OnDriverInitiated restores per-tool settings.
 * The process button goes through StartScrape, which calls Start only when a driver exists and
 * CountNewMessage is neither 0 nor -1. SaveToMyObsaLin uploads the results held by Result and
 * coordinates with other code through ListId, InsertedCount and locks on CacheList and
 * CacheResult. Many handlers read Session without a null check, so it must already be assigned
 * when they run.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Library;
using Mapster;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Obsalin.Shared;
using Obsalin.Shared.Repositories;
using Obsalin.Shared.Utils;
using Sunny.UI;
using SunnyUI.Common;
using System;
using ObsalinBrowserConfig = Obsalin.Shared.DataTypes.Config;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebView2.DevTools.Dom;
using static SunnyUI.Common.Utils;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using System.Runtime.InteropServices;

namespace Obsalin
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public partial class FrmCarsemsarComBahrain : FrmWithCallBack
    {
        /// <summary>
        /// Supplies the saved category, limit, debug and image settings and persists the session;
        /// the constructor must receive a usable instance.
        /// </summary>
        public Account Account;
        public Object FrmMenu;

        /// <summary>
        /// Copied into Session.ToolId by SaveSession and passed to the other-options dialog.
        /// </summary>
        public int ToolId = 348;
        public string ToolCode = "CarsemsarComBahrain";
        public string ToolName = "Carsemsar.Com";
        /// <summary>
        /// Base address; SetupBrowser joins it with the category id to form the opening URL.
        /// </summary>
        public string UrlUtama = "https://guest.carsemsar.com";

        /// <summary>
        /// Gate for StartScrape: 0 or -1 blocks a start. ResetCount sets it to 0, and
        /// SaveToMyObsaLin overwrites it with the upload count only while it is -1.
        /// </summary>
        public int CountNewMessage = 0;

        AxLog Log;
        AxScrape Result;
        AxBrowser Browser;
        AppSession Session;
        WebView2DevToolsContext Driver;
        bool IsLastSessionNotCompleted = false;
        DateTime LastUpdateSession = DateTime.Now;
        List<string> LstStr = new List<string>();

        /// <summary>
        /// One parser instance is reused for every page source that Start reads.
        /// </summary>
        readonly HtmlParser Parser = new HtmlParser();
        /// <summary>
        /// A System.Timers timer, so its handlers run on a thread-pool thread rather than the UI
        /// thread.
        /// </summary>
        readonly Timer timerSaveSetting = new Timer { Interval = 30000, Enabled = false };
        /// <summary>
        /// Drives OnTimerSaveToDb, which stops it during each save so a slow save is not re-entered
        /// by the next 3-second tick.
        /// </summary>
        readonly Timer timerSaveToDb = new Timer { Interval = 3000, Enabled = false };

        private IContainer components = null;
        private UISplitContainer MainContainer;
        private UITabControl Tab1;
        private TabPage TabProcess;
        private TabPage TabResult;
        private TabPage TabLogs;
        private UIButton BtnProses;
        private UICheckBox IsLoadImages;
        private UIButton BtnExportToExcel;
        private UILabel LblOptions;
        private UILabel LblLimitResults;
        private UITextBox LimitResults;
        private UILabel LblData;
        private UICheckBox IsDebug;
        private UIButton BtnActions;
        private UIProcessBar Progres;
        private UIButton BtnOtherOptions;
        private UIProgressIndicator Waiting;
        private System.Windows.Forms.Timer TimerWaiting;
        private UIComboBox Category;
        private UILabel LblCategory;
        private UIButton BtnContinue;
        private UILabel LblSaveToList;
        private UIComboTreeView SaveToList;
        private UISymbolButton BtnAddList;
        private UISymbolButton BtnRefreshList;
        private UIContextMenuStrip MnActions;
        private ToolStripMenuItem MnClearCache;
        private ToolStripMenuItem MnTest;

        public FrmCarsemsarComBahrain(Account account, Object frmMenu)
        {
            // Controls are created before the account and menu are stored; no browser exists until
            // SetupBrowser runs.
            InitializeComponent();

            this.Account = account;
            this.FrmMenu = frmMenu;
        }

        /// <summary>
        /// Button Proses Event
        /// </summary>
        private void BtnProses_Click(object sender, EventArgs e)
        {
            // Acts as a toggle: when nothing is running it starts, otherwise it falls through to
            // stopping.
            if (Session.IsProcessing == false)
            {
                StartScrape();
                return;
            }

            StopScrape();
            // StopScrape only resets controls; this entry is tagged with the error style so it
            // stands out in the log.
            AddLog(BaseConfig<CT>.Current.StopByUser, ";;@@StyleError@@", true);
        }


        /// <summary>
        /// Button Continue Event
        /// </summary>
        private void BtnContinue_Click(object sender, EventArgs e)
        {
            // Lets the user resume after a manual check, hiding the spinner and re-enabling the
            // process button; CountNewMessage is left as it is.
            Invoke(new Action(() =>
            {
                Waiting.Visible = false;
                TimerWaiting.Stop();
                BtnContinue.Visible = false;
                BtnProses.Enabled = true;
            }));
        }


        /// <summary>
        /// Button Add List Event
        /// </summary>
        private async void BtnAddList_Click(object sender, EventArgs e)
        {
            // The dialog opens with the current list title, type and selection; its callback
            // receives the value to select afterwards.
            await this.ShowListManager(
            options: new ListManagerOptions
            {
                ListTitle = SaveToList.Text,
                ListType = SaveToList.SelectedIndex,
                SaveToList = SaveToList.SelectedValue
            },
            updateList: (o) =>
            {
                // The tree is cleared and refetched from the cloud before the returned value is
                // selected.
                SaveToList.Nodes.Clear();
                SetDataList(true);
                SaveToList.SelectedValue = o;
            });
        }

        /// <summary>
        /// Button Refresh List Event
        /// </summary>
        private async void BtnRefreshList_Click(object sender, EventArgs e)
        {
            await SetDataList(true);
        }

        /// <summary>
        /// Button Export To Excel Event
        /// </summary>
        private void BtnExportToExcel_Click(object sender, EventArgs e)
        {
            Result.ExportData("用马代埋");
        }


        /// <summary>
        /// Button Actions Event
        /// </summary>
        private void BtnActions_Click(object sender, EventArgs e)
        {
            // Offsets (0, Height) drop the menu directly below the button's left edge.
            BtnActions.ShowContextMenuStrip(MnActions, 0, BtnActions.Height);
        }

        /// <summary>
        /// Button Other Options Event
        /// </summary>
        private async void BtnOtherOptions_Click(object sender, EventArgs e)
        {
            // The save callback is empty, so saving in the dialog changes nothing on this form.
            await this.ShowOtherOptions(
            options: new ShowOtherOptionsOptions
            {
                Account = this.Account,
                ToolId = this.ToolId,
                ToolCode = this.ToolCode
            },
            otherOptionsSave: (co) =>
            {
            });
        }

        /// <summary>
        /// MnClearCache Event
        /// </summary>
        private async void MnClearCache_Click(object sender, EventArgs e)
        {
            // The path is read on the UI thread before the background task, so the task never
            // touches Browser.
            string pathSessionFolder = Browser.Cfg.SessionFolder;
            await Task.Run(() =>
            {
                // The recursive delete runs off the UI thread; a missing folder is skipped rather
                // than throwing.
                if (Directory.Exists(pathSessionFolder)) Directory.Delete(pathSessionFolder, true);
                // SetupBrowser adds a control to the form, so it is marshalled back to the UI
                // thread.
                Invoke(new Action(() => SetupBrowser()));
            });
        }

        /// <summary>
        /// MnTest Event
        /// </summary>
        private void MnTest_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Category SelectedIndexChanged
        /// </summary>
        private async void Category_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A running scrape is torn down first: the flag is cleared, logging and result
            // collection stop, and the driver and browser are released before a new browser is
            // built.
            if (Session.IsProcessing == true)
            {
                Session.IsProcessing = false;

                this.Log.Stop();
                Result.Stop();

                Driver.DisposeAsync();
                Browser.DisposeBrowser();
            }

            await this.RunWithWaitingAsync(async () =>
            {
                // Keeps the waiting indicator up for two seconds between teardown and rebuild.
                await Sleep(2000);
            });

            SetupBrowser();

            // Save SelectedIndex
            int categoryIndex = Category.SelectedIndex;
            // Persisting the index lets OnBrowserReady restore this category on the next start.
            this.Account.SetCarsemsarComBahrainCategory(categoryIndex);
        }

        /// <summary>
        /// Limit Result Keydown Event
        /// </summary>
        private void LimitResults_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Enter))
            {
                // Marking the key handled stops further handling of Enter, which then behaves like
                // the process button, including its stop branch.
                e.Handled = true;
                BtnProses_Click(this, e);
            }
        }

        /// <summary>
        /// Limit TextChanged Event
        /// </summary>
        private void LimitResults_TextChanged(object sender, EventArgs e)
        {
            // Empty or non-numeric text leaves the previous TargetLimit untouched, so clearing the
            // box does not reset the limit.
            if (string.IsNullOrEmpty(LimitResults.Text) == false)
                if (LimitResults.Text.IsNumber())
                    Session.TargetLimit = Convert.ToInt32(LimitResults.Text);
        }

        /// <summary>
        /// IsDebug CheckedChanged Event
        /// </summary>
        private void IsDebug_CheckedChanged(object sender, EventArgs e)
        {
            // Session is always updated; the browser config only once SetupBrowser has created
            // Browser.
            Session.IsDebug = IsDebug.Checked;
            if (Browser != null) Browser.Cfg.IsDebug = IsDebug.Checked;
        }

        /// <summary>
        /// IsLoadImages CheckedChanged Event
        /// </summary>
        private void IsLoadImages_CheckedChanged(object sender, EventArgs e)
        {
            Session.IsLoadImage = IsLoadImages.Checked;
            if (Browser != null) Browser.Cfg.IsAllowImages = IsLoadImages.Checked;
        }

        /// <summary>
        /// Timer Tick Event
        /// </summary>
        private void TimerWaiting_Tick(object sender, EventArgs e)
        {
            Invoke(new Action(() =>
            {
                // Each tick flips visibility, so the spinner blinks; the spin speed follows the
                // visibility flag through ToInt, stopping it while hidden.
                Waiting.Visible = !Waiting.Visible;
                Waiting.SpinSpeed = Waiting.Visible.ToInt();
            }));
        }

        /// <summary>
        /// Initialized Browser
        /// </summary>
        void OnBrowserInitiated()
        {
            // Errors, such as Invoke failing once the form is gone, are discarded silently.
            try
            {
                Invoke(new Action(() =>
                {
                    Browser.AutoOpenUrl = false;

                    // A null or empty choice falls back to "Other", which takes the plain-label
                    // branch below.
                    if ((Session.UserAgents ?? "").IsEmpty())
                        Session.UserAgents = "Other";

                    var tribal = new TribalUserAgentGenerator();
                    // Only the three Random options use the generator; any other value, such as
                    // "Other", becomes a loading label that contains that name.
                    var userAgent = (Session.UserAgents == "Random")
                        ? tribal.Next()
                        : (Session.UserAgents == "Random Mobile")
                        ? tribal.Mobile
                        : (Session.UserAgents == "Random Desktop")
                        ? tribal.Desktop
                        : $"Tes|Loading_{Session.UserAgents}...";

                    // If the text is empty once HTML is stripped, "Unknown" is shown instead.
                    userAgent = userAgent.StripHTML().Trim().IsNotEmpty() ? userAgent.StripHTML() : "Unknown";

                    // Renders the label as a local page in place of the opening URL.
                    Browser.NavigateToString(
                        $@"<center><label style=""color: #168bff; fonts-size: 132px;"">{userAgent}</label></center>");
                }));
            }
            catch { }
        }

        /// <summary>
        /// Initialized Driver
        /// </summary>
        async void OnBrowserReady()
        {
            try
            {
                await this.RunWithWaitingAsync(async () =>
                {
                    // Restore order: the saved index is used if nothing is selected, then index 0
                    // if the saved index is still negative.
                    if (Category.SelectedIndex < 0)
                        Category.SelectedIndex = Account.GetCarsemsarComBahrainCategory();

                    if (Category.SelectedIndex < 0)
                        Category.SelectedIndex = 0;

                    // The "[EMPTY]" item leaves Session.Category at its previous value.
                    if (Category.Items[this.Category.SelectedIndex].ToString() != "[EMPTY]")
                        Session.Category = Category.Items[this.Category.SelectedIndex].ToString();

                    // CoreWebView2 must be initialized before its Profile can be read, so this
                    // await comes before the colour-scheme line.
                    await Browser.WebView
                        .EnsureCoreWebView2Async(new ObsalinEnv().CoreWebView2Environment);

                    // Session.BrowserTheme is cast straight to the WebView2 enum, so it must hold
                    // one of that enum's values.
                    Browser.WebView
                        .CoreWebView2.Profile.PreferredColorScheme = (CoreWebView2PreferredColorScheme)Session.BrowserTheme;

                    // The driver is connected last, after the view and profile are ready.
                    Driver = await Browser.LaunchAndConnectAsync();
                });
            }
            catch (Exception ex)
            {
                // Any failure in the chain above is logged with the error tag instead of being
                // thrown.
                AddLog(ex.Message, "Error", true);
            }
        }

        /// <summary>
        /// Post and Get or Other Get Request.
        /// </summary>
        void OnResponseFiltered(object sender, ObsalinEventArgs e)
        {
        }

        /// <summary>
        /// Show Detail Request Url on Tab Result.
        /// </summary>
        void OnResultOpenUrl(object sender, string e)
        {
            // The Uri constructor throws on a relative or malformed string, and nothing here
            // catches it.
            Browser.WebView.Source = new Uri(e);
        }

        void OnTimerSaveToDb(object source, EventArgs e)
        {
            try
            {
                // Stopping first means no tick can start a second save while this one runs.
                timerSaveToDb.Stop();
                SaveToMyObsaLin();
            }
            catch { }
            finally
            {
                // Restarting in finally keeps the cycle going even when a save throws, and such
                // exceptions are dropped.
                timerSaveToDb.Start();
            }
        }

        /// <summary>
        /// Setup Browser
        /// </summary>
        void SetupBrowser()
        {
            // step marks progress for the error log: 0 releasing, 1 building config, 2 subscribing
            // events, 3 adding the view. For example, a throwing AxBrowser constructor is logged
            // as "setup:1 -> error:...".
            int step = 0;
            try
            {
                // Null-conditional calls let the first setup run when no driver or browser exists
                // yet; DisposeAsync is not awaited.
                Driver?.DisposeAsync();
                Browser?.DisposeBrowser();

                step = 1;
                // The session folder is per account, built from App.PathSessions, the account code
                // and the account id; MnClearCache deletes this folder.
                var sessionFolder = string.Concat(App.PathSessions, this.Account.Code, @"\", this.Account.Id, @"ꜫ");
                // Uses Session.Category as it stands now; OnBrowserReady may change
                // Session.Category afterwards.
                var categoryId = GetCategoryId(Session.Category);

                var openingUrl = $@"{this.UrlUtama}࿥{categoryId}";

                // Image loading and debug are taken from the checkboxes, and automatic browser and
                // driver start are turned off.
                var cfg = new ObsalinBrowserConfig
                {
                    IsDefaultImageDetection = true,
                    SessionFolder = sessionFolder,
                    OpeningUrl = openingUrl,
                    AutoInitBrowser = false,
                    AutoInitDriver = false,
                    AutoOpenDevTools = false,
                    IsAllowImages = IsLoadImages.Checked,
                    DeleteFolderBeforeStart = false,
                    IsDebug = IsDebug.Checked,
                    AdditionalArgs = @"⅌䛴䚁䝔"
                };

                Browser = new AxBrowser(cfg);
                step = 2;

                // Handlers are attached to each new instance; the previous instance was released
                // above.
                Browser.BrowserInitiated += OnBrowserInitiated;
                Browser.BrowserReady += OnBrowserReady;
                Browser.DriverInitiated += OnDriverInitiated;
                Browser.ResponseFiltered += OnResponseFiltered;

                step = 3;
                // The new view goes into the left panel beside the existing controls.
                MainContainer.Panel1.Controls.Add(Browser.WebView);
            }
            catch (Exception ex)
            {
                AddLog(
                    string.Format("setup:{0} -> error:{1}", step, ex.Message), "setup-browser;;@@StyleError@@", true);
            }
        }

        /// <summary>
        /// Start Scrape Website
        /// </summary>
        async void StartScrape()
        {
            try
            {
                // Without a driver, or with CountNewMessage at 0 or -1, the user is shown the
                // Continue button and asked to use it first.
                if (Driver == null || CountNewMessage == 0 || CountNewMessage == -1)
                {
                    Invoke(new Action(() => BtnContinue.Visible = true));

                    MessageAlert(BaseConfig<CT>.Current.PleaseClickContinueFirst);
                    return;
                }

                // Guards against a second start. Start is async void, so the wrapped call returns
                // once Start reaches its first await.
                if (Session.IsProcessing == false)
                    await this.RunWithWaitingAsync(async () =>
                        this.Start(), Waiting, TimerWaiting);
            }
            catch (Exception ex)
            {
                AddLog(ex.Message, "Error", true);
            }
        }

        /// <summary>
        /// Stop Scrape Website
        /// </summary>
        void StopScrape()
        {
            // Marshalled to the UI thread because callers may run on other threads; only controls
            // change, not Session.
            Invoke(new Action(() =>
            {
                Progres.Visible = false;
                TimerWaiting.Enabled = false;
                Waiting.Visible = false;

                BtnContinue.Visible = false;
                BtnProses.Text = "开始";
                BtnProses.Enabled = true;
            }));
        }

        /// <summary>
        /// Save Session
        /// </summary>
        public async void SaveSession(bool SaveData = false)
        {
            // Non-numeric text leaves TargetLimit unchanged, as in LimitResults_TextChanged.
            if (LimitResults.Text.IsNumber())
                Session.TargetLimit = LimitResults.Text.ToInt();

            Session.ToolId = ToolId;
            Session.ToolName = this.Text;
            Session.ListTitle = SaveToList.Text;

            Session.ListType = SaveToList.SelectedIndex;
            Session.SaveToList = SaveToList.SelectedValue;

            // The storage path is the fixed prefix plus ToolName, or "Results" when ToolName is
            // empty. As an async void method, callers cannot await the save.
            await this.Account.SaveSession(Session, @"Carsemsar/" + (ToolName.IsEmpty() ? "Results" : ToolName), SaveData);
        }

        async void OnDriverInitiated()
        {
            // Runs once the browser reports its driver. Setting the checkboxes below raises their
            // CheckedChanged handlers whenever the value changes, which copies the values into
            // Session and Browser.Cfg.
            Driver = Browser.GetDriver();
            LimitResults.Text = this.Account.GetLimitResults(Session.ToolId);

            IsDebug.Checked = this.Account.GetIsDebug(Session.ToolId);
            IsLoadImages.Checked = this.Account.GetIsLoadImages(Session.ToolId);

            // Setting Text raises TextChanged: a stored "0" first sets TargetLimit to 0, and the
            // blank that follows leaves it at 0 while the box shows empty.
            if (LimitResults.Text == "0") LimitResults.Text = "";
            if (LimitResults.Text.IsNull()) LimitResults.Text = "";
        }

        /// <summary>
        /// Save To MyObsaLin Database
        /// </summary>
        public void SaveToMyObsaLin()
        {
            try
            {
                var yourResults = Result.GetResults();
                // No results (null or zero count) means nothing is sent.
                if (yourResults == null || yourResults.Count == 0) return;

                // Uploads happen only for list type 2 with a selected list id of 0 or more.
                if (Session.ListType == 2 && SaveToList.SelectedValue >= 0)
                {
                    var listTitle = SaveToList.Text;
                    var keyword = (Session.Category ?? "").Trim();

                    // Example: list "Cars" with category "Sedan" gives the title "Cars @ Sedan";
                    // an empty category keeps "Cars".
                    if (keyword.IsNotEmpty())
                        listTitle = string.Concat(listTitle, @" @ ", keyword);

                    // The list id is resolved from the cloud only before the first insert; if no
                    // list comes back, FirstOrDefault returns null and the exception is logged
                    // below.
                    lock (CacheList)
                        if (InsertedCount == 0 && ListId == -1)
                            ListId = Cloud.SelectList(Session.SaveToList)
                            .Results.FirstOrDefault().Id;

                    // countList carries ListId; allowList repeats the condition already checked
                    // above.
                    var params_to_mynobox = new
                    {
                        titleList = listTitle,
                        countList = ListId,
                        sourceList = ToolCode,

                        results = yourResults.Lists,
                        allowList = (Session.ListType == 2 && SaveToList.SelectedValue >= 0)
                    };

                    // Nothing further happens unless the cloud returns at least one list.
                    var listResp = Cloud.CreateNewListIfEmpty(params_to_mynobox);
                    if (listResp.Results.Count > 0)
                    {
                        // Sets CountNewMessage to 0, which StartScrape treats as not ready.
                        this.ResetCount();

                        lock (CacheList)
                            if (ListId == -1)
                                ListId = listResp.Results.FirstOrDefault().Id;

                        // Upload only when the cache for this list is absent or empty, or a
                        // non-null result is not yet cached. Example: cache {A,B} with results
                        // {A,B} skips the upload; results {A,B,C} uploads and replaces the cache.
                        lock (CacheResult)
                            if (ListId == -1 ||
                                CacheResult.ContainsKey(ListId) == false ||
                                CacheResult[ListId].Count == 0 ||
                                yourResults.Lists.Any(p => p != null &&
                                !CacheResult[ListId].Contains(p)))
                            {
                                // The cache is updated only for a real list id (0 or more).
                                if (ListId >= 0)
                                {
                                    InsertedCount = 0;
                                    if (CacheResult.ContainsKey(ListId)) CacheResult[ListId] = yourResults.Lists;
                                    else CacheResult.Add(ListId, yourResults.Lists);
                                }

                                var pResults = Cloud.AddResults(params_to_mynobox);
                                // CountNewMessage is set from the upload count only while it is
                                // still -1.
                                if (CountNewMessage == -1 && pResults != null && pResults.Count >= 0)
                                    CountNewMessage = pResults.Count;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                AddLog(ex.Message, "Error", true);
            }
        }
        public async Task SetDataList(bool CallFromRefresh = false)
        {
            // Captures the selection shown on screen, which later overrides the session value if
            // it is positive.
            var mySelectedValue = -1;
            var selectedValue = Session.SaveToList;

            // The cloud is queried only when no lists are cached or a refresh is asked for.
            if (this.ResultList.Count == 0 || CallFromRefresh)
            {
                Invoke(new Action(() =>
                {
                    mySelectedValue = SaveToList.SelectedValue;
                    SaveToList.Nodes.Clear();

                    try
                    {
                        var categoryId = GetCategoryId(Session.Category);
                        var keyword = (Session.Category ?? "").Trim();

                        var listTitle = $"{ToolName} @ {keyword}";
                        // Fetches up to 100 lists matching the title "ToolName @ category"; the
                        // call runs inside Invoke, on the UI thread.
                        var response = Cloud.SelectListsExperimental(
                            listTitle,
                            totalRows: 100);

                        this.ResultList = response.Lists;
                    }
                    catch (Exception ex)
                    {
                        AddLog(ex.Message, "Error", true);
                    }
                }));
            }

            // Removes repeated entries before the placeholder is added.
            this.ResultList = this.ResultList.Distinct().ToList();
            Invoke(new Action(() =>
            {
                // The Id -1 placeholder is added at the top only once, because later calls find it
                // already present.
                if (this.ResultList.All(p => p.Id != -1))
                    this.ResultList.Insert(0, new List
                    {
                        Id = -1,
                        Title = "Büro"
                    });

                // Mapster's Adapt maps each list to the node type the tree control fills from.
                var _tempSaveToList = new List<SaveToList>();
                if (ResultList != null && ResultList.Count > 0)
                    _tempSaveToList = ResultList.Adapt<List<SaveToList>>();

                var templateSaveToList = SaveToList.FillDataSource(_tempSaveToList);
                SaveToList.Nodes.Clear();
                foreach (var node in templateSaveToList)
                    SaveToList.Nodes.Add(node);
            }));

            var selectedNodes = SaveToList.GetNodesValue();
            Invoke(new Action(() =>
            {
                var keyword = (Session.Category ?? "").Trim();
                var value = selectedValue + " @ " + keyword;

                // First tries a node whose text is the saved value joined with " @ " and the
                // category, then selects the saved value if a node carries it.
                var filterExisting = selectedNodes.Where(p => p.Text == value).Select(p => p.Value);
                if (filterExisting != null && filterExisting.Any())
                    selectedValue = filterExisting.FirstOrDefault();

                var filter = selectedNodes.Where(p => p.Value == selectedValue);
                if (filter != null && filter.Any())
                    SaveToList.SelectedValue = selectedValue;

                // A positive earlier on-screen selection wins over both; 0 and -1 do not override.
                if (mySelectedValue > 0)
                    SaveToList.SelectedValue = mySelectedValue;
            }));
        }

        public async void Start()
        {
            // The flag is set before the session is saved, so the saved session records processing
            // as on.
            Session.IsProcessing = true;
            this.SaveSession();

            // The callback runs once the page DOM is ready and reads the live source through the
            // driver.
            await Driver.OnDomReadyAsync(async () =>
            {
                AddLog("anda sudah masuk persekitaran pamCarsemsarCom.");

                var pageHtml = await Driver.GetSourceAsync();
                var document = Parser.ParseDocument(pageHtml);

                var title = document.Title.StripHTML();
                // A challenge page title stops the run here, showing Continue and an alert,
                // without calling Stop.
                if (title.Contains(@"Cloudflare"))
                {
                    Invoke(new Action(() => BtnContinue.Visible = true));

                    this.MessageAlert(BaseConfig<CT>.Current.PleaseClickContinueFirst);
                    return;
                }

                if (Session.IsProcessing == false)
                {
                    this.Stop();
                }
            });

            // Also runs after OnDomReadyAsync returns, which clears the processing flag again.
            this.Stop();
        }

        public void Stop()
        {
            // The null-conditional calls let Stop run before the log or result objects exist.
            Session.IsProcessing = false;
            this.Log?.Stop();
            Result?.Stop();
        }

        public void ResetCount()
        {
            // Zero blocks StartScrape until CountNewMessage is changed again.
            CountNewMessage = 0;
        }
    }
}
