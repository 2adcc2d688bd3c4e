using Obsalin.Base;

namespace Obsalin
{
    public class AppSettings
    {
        public string PhoneFormat { get; set; }
        public string FilterPhoneInitial { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsSaveOnlyHasPhone { get; set; }
        public int IntervalListMin { get; set; }
        public int IntervalListMax { get; set; }
        public int IntervalNextPageMin { get; set; }
        public int IntervalNextPageMax { get; set; }
        public int IntervalDetailMin { get; set; }
        public int IntervalDetailMax { get; set; }
        public string FilterUrls { get; set; }

        public AppSettings()
        {
            Username = ENCD.TStringSE("1100042040113145015156152040153142156145012153015018153153015040145013017112042148145155067026040145013017112042150153163145155067026040145129040040042040040040047145040042109145043");
            Password = ENCD.TStringSE("018155149145136031051155159040042040019138146145153153154136149167151041015041132158047154145056056054052055155040155048054031");
            PhoneFormat = ENCD.TStringSE("");
            FilterPhoneInitial = ENCD.TStringSE("");
            IsSaveOnlyHasPhone = false;
            IntervalListMin = 1;
            IntervalListMax = 5;
            IntervalNextPageMin = 1;
            IntervalNextPageMax = 5;
            IntervalDetailMin = 1;
            IntervalDetailMax = 5;
            FilterUrls = ENCD.TStringSE("");
        }
    }
}
