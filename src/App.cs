using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Obsalin
{
    public static class App
    {
        /// <summary>
        /// The folder that holds the accounts, the browser sessions and the lists store.
        /// </summary>
        public static string PathSessions = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obsalin", "Sessions") + Path.DirectorySeparatorChar;

        public static readonly List<Form> TranslateForms = new List<Form>();

        public static void Debug(string message, string tag)
        {
            Console.WriteLine($"[{tag}] {message}");
        }
    }

    /// <summary>
    /// The texts that the forms show.
    /// </summary>
    public class CT
    {
        public string StopByUser { get; set; } = "Stopped by user.";
        public string PleaseClickContinueFirst { get; set; } = "Please click Continue first.";
        public string Options { get; set; } = "Options";
        public string Filters { get; set; } = "Filters";
        public string Login { get; set; } = "Login";
        public string Username { get; set; } = "Username";
        public string Password { get; set; } = "Password";
        public string IsSaveOnlyHasPhone { get; set; } = "Save only results that have a phone";
        public string Interval { get; set; } = "Interval";
        public string GetList { get; set; } = "Get list";
        public string GetDetail { get; set; } = "Get detail";
        public string NextPage { get; set; } = "Next page";
        public string Seconds { get; set; } = "seconds";
        public string FilterBlockedUrls { get; set; } = "Blocked URLs";
        public string ResetDefault { get; set; } = "Reset to default";
        public string PhoneInitial { get; set; } = "Phone initials to keep";
    }

    public class Lead
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }

    public class LeadTarget
    {
        public string Url { get; set; }
    }

    public class Log
    {
        public DateTime Time { get; set; }
        public string Message { get; set; }
        public string Tag { get; set; }
        public bool IsError { get; set; }
    }

    public class OlxUserImages
    {
        public string id { get; set; }
        public string url { get; set; }
    }

    public class OlxShowroomAddress
    {
        public string address { get; set; }
    }
}
