using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Obsalin.Shared
{
    /// <summary>
    /// A read-only grid that follows a list of the session.
    /// </summary>
    public class AxGrid<T> : DataGridView
    {
        readonly Timer timer = new Timer { Interval = 500 };
        protected readonly Func<List<T>> Source;

        public AxGrid(Func<List<T>> source)
        {
            Source = source;
            Dock = DockStyle.Fill;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            timer.Tick += (s, e) => Stop();
            timer.Start();
        }

        /// <summary>
        /// Shows the rows as they stand now, without waiting for the next refresh.
        /// </summary>
        public void Stop()
        {
            var rows = Source() ?? new List<T>();
            if (rows.Count != RowCount) DataSource = rows.ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The Logs tab: the session's logs.
    /// </summary>
    public class AxLog : AxGrid<Log>
    {
        public AxLog(Func<List<Log>> logs) : base(logs) { }
    }

    /// <summary>
    /// The Result tab: the session's results; a double click hands a result's URL to OpenUrl.
    /// </summary>
    public class AxScrape : AxGrid<Lead>
    {
        public event EventHandler<string> OpenUrl;

        public AxScrape(Func<List<Lead>> results) : base(results)
        {
            CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0) OpenUrl?.Invoke(this, ((Lead)Rows[e.RowIndex].DataBoundItem).Url);
            };
        }

        public class ScrapeResults
        {
            public List<Lead> Lists { get; set; }
            public int Count => Lists.Count;
        }

        /// <summary>
        /// The results as they stand now.
        /// </summary>
        public ScrapeResults GetResults() => new ScrapeResults { Lists = (Source() ?? new List<Lead>()).ToList() };

        /// <summary>
        /// Writes the results to a CSV file that Excel opens, in the user's documents; returns its path.
        /// </summary>
        public string ExportData(string name)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(folder, name + ".csv");
            var columns = typeof(Lead).GetProperties();
            var lines = GetResults().Lists.Select(r =>
                string.Join(",", columns.Select(c => "\"" + $"{c.GetValue(r)}".Replace("\"", "\"\"") + "\"")));

            Directory.CreateDirectory(folder);
            File.WriteAllLines(path, new[] { string.Join(",", columns.Select(c => c.Name)) }.Concat(lines), new UTF8Encoding(true));
            return path;
        }
    }
}
