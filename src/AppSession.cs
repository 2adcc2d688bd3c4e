/*
 * Holds the mutable state of one run: its identity, search inputs, paging and scroll position,
 * flags, settings, target and result lists, logs and insert, update and ignore counters. The
 * constructor starts each list empty and each counter at zero, with TargetLimit 10 and both Page
 * and ScrollKe at 1. SetData later swaps in new result and log lists.
 */
using System;
using System.Collections.Generic;

namespace Obsalin
{
    public class AppSession
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string LastProcess { get; set; }
        public string SearchKeyword { get; set; }
        public string Category { get; set; }
        public int TargetLimit { get; set; }
        public bool IsDebug { get; set; }
        public bool IsLoadImage { get; set; }
        public int Page { get; set; }
        public int ScrollKe { get; set; }
        public bool IsProcessing { get; set; }
        public bool IsStopScroll { get; set; }
        public AppSettings Cfg { get; set; }
        public string UserAgents { get; set; }
        public int BrowserTheme { get; set; }
        public int ToolId { get; set; }
        public string ToolName { get; set; }
        public string ListTitle { get; set; }
        public int ListType { get; set; }
        public int SaveToList { get; set; }

        public List<LeadTarget> Targets { get; set; }

        public List<Lead> Results { get; set; }
        public List<Log> Logs { get; set; }
        public List<string> ListIds { get; set; }
        public List<string> ListIdsStr { get; set; }
        public int JmlInsert { get; set; }
        public int JmlUpdate { get; set; }
        public int JmlIgnored { get; set; }


        /// <summary>
        /// The constructor and SetData both reset this to DateTime.UtcNow, so it is always UTC.
        /// </summary>
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Only Code, Name and Cfg come from the caller; the other strings start empty rather than
        /// null.
        /// </summary>
        public AppSession(string code, string name, AppSettings cfg)
        {
            Code = code;
            Name = name;
            LastProcess = "";
            SearchKeyword = "";
            Category = "";
            TargetLimit = 10;
            IsDebug = false;
            IsLoadImage = false;
            Page = 1;
            ScrollKe = 1;
            IsProcessing = false;
            IsStopScroll = false;
            Cfg = cfg;
            Targets = new List<LeadTarget>();
            Results = new List<Lead>();
            Logs = new List<Log>();
            ListIds = new List<string>();
            ListIdsStr = new List<string>();
            JmlInsert = 0;
            JmlUpdate = 0;
            JmlIgnored = 0;

            LastUpdate = DateTime.UtcNow;
        }

        /// <summary>
        /// Keeps the given list references as they are, so a null argument stays null; Targets,
        /// ListIds and the counters are left untouched.
        /// </summary>
        public void SetData(List<Lead> results, List<Log> logs)
        {
            Results = results;
            Logs = logs;
            LastUpdate = DateTime.UtcNow;
        }

    }
}
