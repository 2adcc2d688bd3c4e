using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Obsalin.Shared.Repositories
{
    /// <summary>
    /// The lists store behind "Save To MyObsaLin Database", kept in a local JSON file (the maker's server cannot be had).
    /// </summary>
    public static class Cloud
    {
        public class Response
        {
            public List<List> Results { get; set; } = new List<List>();
            public List<List> Lists => Results;
            public int Count { get; set; }
        }

        class StoredList : List
        {
            public string Source { get; set; }
            public List<Lead> Results { get; set; } = new List<Lead>();
        }

        static string FilePath => Path.Combine(App.PathSessions, "Lists.json");

        static List<StoredList> Read() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<StoredList>>(File.ReadAllText(FilePath)) : new List<StoredList>();

        static void Write(List<StoredList> lists)
        {
            Directory.CreateDirectory(App.PathSessions);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(lists, Formatting.Indented));
        }

        static Response Answer(IEnumerable<StoredList> lists) =>
            new Response { Results = lists.Select(l => new List { Id = l.Id, Title = l.Title }).ToList() };

        public static Response SelectList(int id) => Answer(Read().Where(l => l.Id == id));

        /// <summary>
        /// Up to totalRows lists, those of the given title first.
        /// </summary>
        public static Response SelectListsExperimental(string title, int totalRows) =>
            Answer(Read().OrderByDescending(l => l.Title == title).Take(totalRows));

        /// <summary>
        /// The list of id countList, else the one titled titleList, else a new list of that title.
        /// </summary>
        public static Response CreateNewListIfEmpty(object parameters)
        {
            var p = JObject.FromObject(parameters);
            var lists = Read();
            var list = lists.FirstOrDefault(l => l.Id == (int)p["countList"])
                ?? lists.FirstOrDefault(l => l.Title == (string)p["titleList"]);

            if (list == null)
            {
                list = new StoredList
                {
                    Id = lists.Select(l => l.Id).DefaultIfEmpty().Max() + 1,
                    Title = (string)p["titleList"],
                    Source = (string)p["sourceList"]
                };
                lists.Add(list);
                Write(lists);
            }
            return Answer(new[] { list });
        }

        /// <summary>
        /// Adds to the list of id countList the results whose URL it does not hold yet; Count is how many.
        /// </summary>
        public static Response AddResults(object parameters)
        {
            var p = JObject.FromObject(parameters);
            var lists = Read();
            var list = lists.FirstOrDefault(l => l.Id == (int)p["countList"]);
            if (list == null || (bool)p["allowList"] == false) return new Response();

            var added = p["results"].ToObject<List<Lead>>().Where(r => list.Results.All(o => o.Url != r.Url)).ToList();
            list.Results.AddRange(added);
            Write(lists);
            return new Response { Count = added.Count };
        }
    }
}
