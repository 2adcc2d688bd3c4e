/*
 * Drives the tool window end to end on the test thread. Each test opens FrmCarsemsarComBahrain,
 * works its controls by name and reads its private fields by reflection. It then pumps the message
 * loop until an asynchronous effect can be seen. Tests run one at a time because they share the
 * static session path, Application.OpenForms and the console.
 */
using Newtonsoft.Json.Linq;
using Obsalin;
using Obsalin.Shared;
using Obsalin.Shared.Repositories;
using Sunny.UI;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WindowTests : IDisposable
{
    public WindowTests()
    {
        // A random folder name for each test keeps each test's Lists.json and other files under
        // PathSessions apart from every other test's. The trailing separator is needed because
        // callers append file names directly, as in PathSessions + "Lists.json".
        App.PathSessions = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        // With this context, awaits in the window's async handlers post their continuations back
        // to this thread, where Pump runs them, instead of touching controls from a pool thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
    }

    public void Dispose()
    {
        // ToList copies the collection first, since disposing a form removes it from
        // Application.OpenForms while the loop is still enumerating it.
        foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
    }

    /// <summary>
    /// Handles pending window messages, including BeginInvoke calls and posted continuations, every
    /// 20 ms until the condition holds or 15 seconds pass. The final assert fails the test on a
    /// timeout instead of returning quietly.
    /// </summary>
    internal static void Pump(Func<bool> until)
    {
        var end = DateTime.Now.AddSeconds(15);
        while (!until() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        Assert.True(until());
    }

    /// <summary>
    /// Reads a non-public instance field by name, giving the tests access to state the window does
    /// not expose, such as Browser, Driver and Session.
    /// </summary>
    internal static T Get<T>(object owner, string field) =>
        (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    /// <summary>
    /// Searches the whole control tree and takes the first control with that name; if none matches,
    /// indexing the empty array throws.
    /// </summary>
    internal static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

    /// <summary>
    /// Opens the tool window as Program does, and waits until its start-up is over.
    /// </summary>
    internal static FrmCarsemsarComBahrain Open()
    {
        var form = new FrmCarsemsarComBahrain(new Account(), null);
        form.Show();
        // Start-up replaces the Browser field. The wait ends only once a new browser is in place
        // and Driver equals that browser's driver.
        var first = Get<AxBrowser>(form, "Browser");
        Pump(() => Get<AxBrowser>(form, "Browser") != first && Get<object>(form, "Driver") == Get<AxBrowser>(form, "Browser").GetDriver());
        return form;
    }

    static void Click(Control form, string name) => Find<Button>(form, name).PerformClick();

    static AppSession SessionOf(Form form) => Get<AppSession>(form, "Session");

    static FrmCarsemsarComBahrainSetting OpenOptions(FrmCarsemsarComBahrain form)
    {
        Click(form, "BtnOtherOptions");
        // Takes the most recent options dialog that is still alive, so a dialog opened earlier in
        // the same test is not picked.
        return form.OwnedForms.OfType<FrmCarsemsarComBahrainSetting>().Last(f => !f.IsDisposed);
    }

    [Fact]
    public void Start_OpensTheToolWindow()
    {
        var form = Open();
        Assert.Equal(new[] { "Process", "Result", "Logs" }, Find<TabControl>(form, "Tab1").TabPages.Cast<TabPage>().Select(p => p.Text));
        Assert.Contains("Loading_Other", Get<AxBrowser>(form, "Browser").WebView.Text);
        Assert.Equal("Büro", Find<UIComboTreeView>(form, "SaveToList").Nodes.Cast<TreeNode>().Single().Text);
    }

    [Fact]
    public void BrowserSetUp_RestoresTheChoicesSavedOnTheAccount()
    {
        var account = new Account();
        // Both the session and category index 2 are stored before the window opens. Start-up must
        // then read them back: index 2 as Motorcycles, the limit as the text 7, and both check
        // boxes ticked.
        var saved = new AppSession("", "", new AppSettings()) { ToolId = 348, TargetLimit = 7, IsDebug = true, IsLoadImage = true };
        account.SaveSession(saved, "Carsemsar/Carsemsar.Com", false);
        account.SetCarsemsarComBahrainCategory(2);
        var form = Open();
        Assert.Equal("Motorcycles", SessionOf(form).Category);
        Assert.Equal("7", Find<TextBox>(form, "LimitResults").Text);
        Assert.True(Find<CheckBox>(form, "IsDebug").Checked && Find<CheckBox>(form, "IsLoadImages").Checked);
    }

    [Fact]
    public void Proses_WithoutMessageCount_ShowsContinueAndAnAlert()
    {
        var form = Open();
        Click(form, "BtnProses");
        // With no new-message count, Proses stops early and alerts through MessageAlert. That call
        // posts with BeginInvoke and shows the alert as an owned window, hence the pump.
        Pump(() => form.OwnedForms.Length == 1);
        Assert.True(Find<Button>(form, "BtnContinue").Visible);
        // The alert's single label carries the text passed to MessageAlert.
        Assert.Equal(new CT().PleaseClickContinueFirst, form.OwnedForms[0].Controls.OfType<Label>().Single().Text);
        Assert.False(SessionOf(form).IsProcessing);
    }

    [Theory]
    [InlineData("Just a moment... Cloudflare", true)]
    [InlineData("Cars for sale", false)]
    public void Proses_PastTheCheck_ReadsThePageSavesTheSessionAndStops(string title, bool showsContinue)
    {
        var form = Open();
        // A positive count gets past the continue check. The page title then decides the outcome:
        // text from the Cloudflare check leaves Continue shown, and an ordinary title does not.
        form.CountNewMessage = 1;
        Get<AxBrowser>(form, "Browser").NavigateToString($"<html><head><title>{title}</title></head></html>");
        Click(form, "BtnProses");
        Pump(() => SessionOf(form).Logs.Any() && SessionOf(form).IsProcessing == false);
        Assert.Equal(showsContinue, Find<Button>(form, "BtnContinue").Visible);
        // The run ends without rebuilding the browser, and the session it saves reports a limit of
        // 10 on the account.
        Assert.False(Get<AxBrowser>(form, "Browser").WebView.IsDisposed);
        Assert.Equal("10", new Account().GetLimitResults(form.ToolId));
    }

    [Fact]
    public void Proses_WhileRunning_StopsAndLogsStopByUser()
    {
        var form = Open();
        // Setting IsProcessing directly makes the click take the stop branch. That branch runs at
        // once, so the log and the button are checked without pumping.
        SessionOf(form).IsProcessing = true;
        Click(form, "BtnProses");
        Assert.Equal(new CT().StopByUser, SessionOf(form).Logs.Single().Message);
        Assert.True(Find<Button>(form, "BtnProses").Enabled);
    }

    [Fact]
    public void Continue_HidesTheWaitingIndicatorAndEnablesProses()
    {
        var form = Open();
        Click(form, "BtnProses");
        // Proses, with no message count, shows Continue and the waiting indicator; Continue must
        // hide both and enable Proses again.
        Click(form, "BtnContinue");
        Assert.False(Find<Button>(form, "BtnContinue").Visible || Find<Control>(form, "Waiting").Visible);
        Assert.True(Find<Button>(form, "BtnProses").Enabled);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Category_NewChoice_StopsSetsTheBrowserUpAgainAndIsSaved(bool processing)
    {
        var form = Open();
        var browser = Get<AxBrowser>(form, "Browser");
        SessionOf(form).IsProcessing = processing;
        Find<ComboBox>(form, "Category").SelectedIndex = 3;
        // Whether or not a run was active, changing the choice stops processing before any pump.
        // Saving index 3 (Boats) and replacing the browser happen later, so the pump waits for
        // them.
        Assert.False(SessionOf(form).IsProcessing);
        Pump(() => new Account().GetCarsemsarComBahrainCategory() == 3 && SessionOf(form).Category == "Boats");
        Assert.True(browser.WebView.IsDisposed);
        Assert.NotSame(browser, Get<AxBrowser>(form, "Browser"));
    }

    [Fact]
    public void LimitResults_NumberSetsTheTargetAndEnterPressesProses()
    {
        var form = Open();
        var limit = Find<TextBox>(form, "LimitResults");
        limit.Text = "12";
        // Text that is not a number is ignored, so the target keeps the last number, 12.
        limit.Text = "twelve";
        Assert.Equal(12, SessionOf(form).TargetLimit);
        // OnKeyDown is protected, so it is invoked by reflection to simulate Enter. Proses then
        // runs without a message count and shows Continue, as in the alert test.
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(limit, new object[] { new KeyEventArgs(Keys.Enter) });
        Assert.True(Find<Button>(form, "BtnContinue").Visible);
    }

    [Fact]
    public void DebugAndLoadImages_SetTheSessionAndTheBrowserConfig()
    {
        var form = Open();
        Find<CheckBox>(form, "IsDebug").Checked = true;
        Find<CheckBox>(form, "IsLoadImages").Checked = true;
        // Cfg is read after both boxes change, so the browser's config must follow the check boxes
        // as they change.
        var cfg = Get<AxBrowser>(form, "Browser").Cfg;
        Assert.True(SessionOf(form).IsDebug && SessionOf(form).IsLoadImage && cfg.IsDebug && cfg.IsAllowImages);
    }

    [Fact]
    public void Lists_RefreshReadsTheStoreAndAddListChoosesTheNewList()
    {
        var form = Open();
        var tree = Find<UIComboTreeView>(form, "SaveToList");
        // A list created directly in the store is not shown until Refresh. Calling SetDataList
        // afterwards must not add it a second time.
        Cloud.CreateNewListIfEmpty(new { titleList = "Stored", countList = -1 });
        Click(form, "BtnRefreshList");
        Assert.Equal(new[] { "Büro", "Stored" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        form.SetDataList().Wait();
        Assert.Equal(new[] { "Büro", "Stored" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));

        Click(form, "BtnAddList");
        var manager = form.OwnedForms.Single();
        Find<TextBox>(manager, "ListTitle").Text = "Mine";
        // OK creates Mine in the store, and ShowListManager hands its id to updateList. The picker
        // must then select Mine and hold three nodes.
        Click(manager, "btnOK");
        Pump(() => tree.Text == "Mine");
        Assert.Equal(3, tree.Nodes.Count);
    }

    [Fact]
    public void SaveToList_TimerSendsTheResultsNotSentYetToTheChosenList()
    {
        Cloud.CreateNewListIfEmpty(new { titleList = "One", countList = -1 });
        var id = Cloud.CreateNewListIfEmpty(new { titleList = "Two", countList = -1 }).Results[0].Id;
        var form = Open();
        // Two lists make the choice matter: the results must be stored under Two, whose id is
        // selected before any result is added.
        Find<UIComboTreeView>(form, "SaveToList").SelectedValue = id;
        form.SaveSession();

        // Counts the results stored under the chosen id in Lists.json. Adding A and then B must
        // give 1 and then 2, so results already sent are not stored again.
        Func<int> saved = () => JArray.Parse(File.ReadAllText(App.PathSessions + "Lists.json")).Single(l => (int)l["Id"] == id)["Results"].Count();
        SessionOf(form).Results.Add(new Lead { Title = "A", Url = "http://a" });
        Pump(() => saved() == 1);
        SessionOf(form).Results.Add(new Lead { Title = "B", Url = "http://b" });
        Pump(() => saved() == 2);

        // Corrupting the file makes the next send fail, and the failure must appear as an error
        // entry in the session's logs.
        File.WriteAllText(App.PathSessions + "Lists.json", "not json");
        SessionOf(form).Results.Add(new Lead { Title = "C", Url = "http://c" });
        Pump(() => SessionOf(form).Logs.Any(l => l.IsError));
    }

    [Fact]
    public void ExportToExcel_WritesTheResultsToACsvFile()
    {
        var form = Open();
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "用马代埋.csv");
        Click(form, "BtnExportToExcel");
        // With no results, the export still writes the header row.
        Assert.Equal(new[] { "Title,Url" }, File.ReadAllLines(path));

        // A title with a comma and quotes checks the CSV escaping: each field is quoted, inner
        // quotes are doubled, and the URL is quoted too.
        SessionOf(form).Results.Add(new Lead { Title = "Civic, \"red\"", Url = "http://a" });
        Click(form, "BtnExportToExcel");
        Assert.Equal("\"Civic, \"\"red\"\"\",\"http://a\"", File.ReadAllLines(path)[1]);
    }

    [Fact]
    public void Actions_MenuOpensAndClearCacheDeletesTheSessionFolder()
    {
        var form = Open();
        Click(form, "BtnActions");
        // The menu is read from its field, since a ContextMenuStrip is not part of the form's
        // control tree.
        var menu = Get<ContextMenuStrip>(form, "MnActions");
        Assert.True(menu.Visible);

        var browser = Get<AxBrowser>(form, "Browser");
        // The folder is created first so that its deletion can be observed. Clearing the cache
        // must also replace the browser and dispose the old one.
        var folder = Directory.CreateDirectory(browser.Cfg.SessionFolder).FullName;
        menu.Items["MnClearCache"].PerformClick();
        Pump(() => Directory.Exists(folder) == false && Get<AxBrowser>(form, "Browser") != browser);
        Assert.True(browser.WebView.IsDisposed);
    }

    [Fact]
    public void OtherOptions_OpensTheOptionsDialogOnTheWindowsSession()
    {
        var form = Open();
        var dialog = OpenOptions(form);
        Assert.Equal(new CT().Options, dialog.Text);
        // The dialog must share the window's own AppSession object, so its edits apply to that
        // session directly.
        Assert.Same(SessionOf(form), SessionOf(dialog));
    }

    [Fact]
    public void SaveSession_TimerSavesTheSessionOnTheAccount()
    {
        var form = Open();
        Find<TextBox>(form, "LimitResults").Text = "9";
        // Shortening the save timer's interval lets the periodic save happen well within Pump's
        // time limit.
        Get<System.Timers.Timer>(form, "timerSaveSetting").Interval = 100;
        Pump(() => new Account().GetLimitResults(form.ToolId) == "9");
    }

    [Fact]
    public void OpenResult_ShowsItsUrlInTheBrowser()
    {
        var form = Open();
        var page = Path.Combine(App.PathSessions, "car.html");
        File.WriteAllText(page, "<html><body>Red Civic</body></html>");
        // A file URI lets the browser read the page from disk through its Source.
        SessionOf(form).Results.Add(new Lead { Title = "Civic", Url = new Uri(page).AbsoluteUri });
        Find<TabControl>(form, "Tab1").SelectedIndex = 1;
        var grid = Get<AxScrape>(form, "Result");
        // The grid is filled after the Result tab is selected, so the pump waits for the row.
        Pump(() => grid.RowCount == 1);
        // OnCellDoubleClick is protected. Invoking it on row 0 simulates a double click, and the
        // browser text becomes the page with its tags stripped and its whitespace trimmed.
        typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
        Assert.Equal("Red Civic", Get<AxBrowser>(form, "Browser").WebView.Text);
    }

    [Fact]
    public void OptionsDialog_LoadsTheSettingsShowsTheFilterAndResets()
    {
        var dialog = OpenOptions(Open());
        var max = Find<TextBox>(dialog, "IntervalListMax");
        // Five is the default maximum list interval, and Reset restores it after the edit to 9.
        Assert.Equal("5", max.Text);
        Find<ComboBox>(dialog, "PhoneFormat").SelectedIndex = 0;
        Find<TextBox>(dialog, "FilterPhoneInitial").Text = "33";
        var info = Find<Label>(dialog, "FilterPhoneInitialInfo").Text;
        // With the first phone format chosen, the info label starts with the typed prefix and ends
        // with the phone-initial text.
        Assert.True(info.StartsWith("33") && info.EndsWith(new CT().PhoneInitial));

        max.Text = "9";
        Click(dialog, "BtnReset");
        Assert.Equal("5", max.Text);
    }

    [Fact]
    public void OptionsDialog_OkStoresTheFieldsAndThePasswordEncrypted()
    {
        var form = Open();
        var dialog = OpenOptions(form);
        Find<TextBox>(dialog, "Password").Text = "secret";
        Find<TextBox>(dialog, "IntervalDetailMax").Text = "8";
        // OK must copy the fields into the session's Cfg. The stored password differs from what
        // was typed, yet a reopened dialog shows the typed text again.
        Click(dialog, "btnOK");
        Pump(() => dialog.IsDisposed);
        Assert.Equal(8, SessionOf(form).Cfg.IntervalDetailMax);
        Assert.NotEqual("secret", SessionOf(form).Cfg.Password);
        Assert.Equal("secret", Find<TextBox>(OpenOptions(form), "Password").Text);
    }

    [Fact]
    public void OptionsDialog_EmptyIntervalIsReportedAndCancelKeepsTheSettings()
    {
        var form = Open();
        var dialog = OpenOptions(form);
        Find<TextBox>(dialog, "Username").Text = "bob";
        Find<TextBox>(dialog, "IntervalListMax").Text = "7";
        Find<TextBox>(dialog, "IntervalListMin").Text = "";
        var output = Console.Out;
        var console = new StringWriter();
        // The console is redirected to capture the validation message, then restored before any
        // assert can fail.
        Console.SetOut(console);
        Click(dialog, "btnOK");
        Console.SetOut(output);
        Assert.NotEmpty(console.ToString());
        Pump(() => form.OwnedForms.Any(f => f.Controls.OfType<Label>().Any()));
        // The empty minimum fails validation: an alert appears, and the dialog stays open because
        // DialogResult is set back to None before UIEditForm's posted close runs.
        Assert.False(dialog.IsDisposed);

        // Cancel closes without applying anything: the maximum stays 5, the username is not taken,
        // and Proses stays enabled.
        Click(dialog, "btnCancel");
        Pump(() => dialog.IsDisposed);
        Assert.Equal(5, SessionOf(form).Cfg.IntervalListMax);
        Assert.NotEqual("bob", SessionOf(form).Cfg.Username);
        Assert.True(Find<Button>(form, "BtnProses").Enabled);
    }
}
