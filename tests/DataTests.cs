/*
 * Tests two data types without opening a window. A new AppSession starts with empty results and
 * logs, page and scroll counters at 1, and default settings. SetData adopts the caller's lists as
 * they are. OlxUser reads the nested data object of a user's JSON, including its image list.
 */
using Newtonsoft.Json;
using Obsalin;
using System.Collections.Generic;
using Xunit;

public class DataTests
{
    [Fact]
    public void AppSession_StartsEmptyAndSetDataKeepsTheCallersLists()
    {
        var session = new AppSession("CarsemsarComBahrain", "Carsemsar.Com", new AppSettings());
        Assert.Empty(session.Results);
        Assert.Empty(session.Logs);
        Assert.Equal(new[] { 1, 1 }, new[] { session.Page, session.ScrollKe });
        Assert.Equal(new object[] { "", "", 1, 5 }, new object[] { session.Cfg.Username, session.Cfg.Password, session.Cfg.IntervalDetailMin, session.Cfg.IntervalDetailMax });

        var results = new List<Lead>();
        var logs = new List<Log>();
        session.SetData(results, logs);
        // Same, not Equal: SetData must keep the very list objects passed in, so anything the
        // caller adds to them later also appears in the session.
        Assert.Same(results, session.Results);
        Assert.Same(logs, session.Logs);
    }

    [Fact]
    public void OlxUser_ReadsAUsersJson()
    {
        var user = JsonConvert.DeserializeObject<OlxUser>(
            "{\"data\":{\"name\":\"Ali\",\"phone\":\"+97333333333\",\"has_phone\":true,\"images\":[{\"url\":\"http://img/1.jpg\"}]}}");
        Assert.Equal("Ali", user.data.name);
        Assert.Equal("+97333333333", user.data.phone);
        Assert.Equal("http://img/1.jpg", user.data.images[0].url);
    }
}
