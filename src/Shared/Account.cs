using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Obsalin.Shared
{
    /// <summary>
    /// The user's account: what the tools save on it is kept in a JSON file of its own, read back by the next run.
    /// </summary>
    public class Account
    {
        public string Code { get; set; } = Environment.UserName;
        public int Id { get; set; } = 1;

        string FilePath => Path.Combine(App.PathSessions, $"{Code}_{Id}.json");

        JObject Read() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        void Write(string key, JToken value)
        {
            lock (typeof(Account))
            {
                var data = Read();
                data[key] = value;
                Directory.CreateDirectory(App.PathSessions);
                File.WriteAllText(FilePath, data.ToString());
            }
        }

        /// <summary>
        /// Saves the session under the path; its results and logs only when saveData is set.
        /// </summary>
        public Task SaveSession(AppSession session, string path, bool saveData)
        {
            var saved = JObject.FromObject(session);
            if (saveData == false)
            {
                saved.Remove(nameof(session.Results));
                saved.Remove(nameof(session.Logs));
            }
            Write(path, saved);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The session last saved by the tool, null when it has saved none.
        /// </summary>
        JObject SavedSession(int toolId) =>
            Read().PropertyValues().OfType<JObject>().FirstOrDefault(s => (int?)s[nameof(AppSession.ToolId)] == toolId);

        public string GetLimitResults(int toolId) => (string)SavedSession(toolId)?[nameof(AppSession.TargetLimit)];

        public bool GetIsDebug(int toolId) => (bool?)SavedSession(toolId)?[nameof(AppSession.IsDebug)] ?? false;

        public bool GetIsLoadImages(int toolId) => (bool?)SavedSession(toolId)?[nameof(AppSession.IsLoadImage)] ?? false;

        public void SetCarsemsarComBahrainCategory(int i) => Write("CarsemsarComBahrainCategory", i);

        public int GetCarsemsarComBahrainCategory() => (int?)Read()["CarsemsarComBahrainCategory"] ?? -1;
    }
}
