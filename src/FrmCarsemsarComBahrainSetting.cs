/*
 * A settings dialog that edits the session's live AppSettings and can undo those edits. Load takes
 * a deep snapshot of Session.Cfg, fills the controls through SetCfg, and only then sets SdhInit so
 * that change handlers start rebuilding the phone-prefix preview. A few handlers write to
 * Session.Cfg as soon as the user edits a control, and OK copies every field across, parsing the
 * interval boxes as integers. Closing with any result other than OK puts the snapshot back. Reset
 * only refills the controls from a new AppSettings; most values reach Session.Cfg on OK.
 */
using Obsalin.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;


namespace Obsalin
{
    public partial class FrmCarsemsarComBahrainSetting : Sunny.UI.UIEditForm
    {
        private AppSession Session;
        private AppSettings SavedCfg;
        /// <summary>
        /// Stays false while Load runs SetCfg, so the change events that SetCfg fires do not
        /// rebuild the preview against half-filled controls.
        /// </summary>
        private bool SdhInit = false;
        private System.ComponentModel.IContainer components = null;
        private Sunny.UI.UITabControl Tab1;
        private System.Windows.Forms.TabPage TabOptions;
        private System.Windows.Forms.TabPage TabFilters;
        private Sunny.UI.UITextBox FilterUrls;
        private Sunny.UI.UILabel LblFilterUrls;
        private Sunny.UI.UILabel LblSecond1;
        private Sunny.UI.UITextBox IntervalListMin;
        private Sunny.UI.UILabel LblIntervalList;
        private Sunny.UI.UILabel uiLabel11;
        private Sunny.UI.UITextBox IntervalListMax;
        private Sunny.UI.UILabel uiLabel7;
        private Sunny.UI.UITextBox IntervalNextPageMax;
        private Sunny.UI.UILabel LblSecond2;
        private Sunny.UI.UITextBox IntervalNextPageMin;
        private Sunny.UI.UILabel LblIntervalNextPage;
        private Sunny.UI.UILabel uiLabel1;
        private Sunny.UI.UITextBox IntervalDetailMax;
        private Sunny.UI.UILabel LblSecond3;
        private Sunny.UI.UITextBox IntervalDetailMin;
        private Sunny.UI.UILabel LblIntervalDetail;
        private Sunny.UI.UISymbolButton BtnReset;
        private Sunny.UI.UITextBox Password;
        private Sunny.UI.UILabel LblPassword;
        private Sunny.UI.UITextBox Username;
        private Sunny.UI.UILabel LblUsername;
        private Sunny.UI.UILabel LblLogin;
        private Sunny.UI.UILabel LblInterval;
        private Sunny.UI.UILabel LblOptions;
        private Sunny.UI.UICheckBox IsSaveOnlyHasPhone;
        private Sunny.UI.UILabel FilterPhoneInitialInfo;
        private Sunny.UI.UITextBox FilterPhoneInitial;
        private Sunny.UI.UILabel LblPhoneFormat;
        private Sunny.UI.UILabel LblFilterPhoneInitial;
        private Sunny.UI.UIComboBox PhoneFormat;

        public FrmCarsemsarComBahrainSetting(AppSession session)
        {
            InitializeComponent();
            this.Session = session;
            TabOptions.BackColor = this.BackColor;
            TabFilters.BackColor = this.BackColor;
            // Adds the form to App.TranslateForms, then applies the current texts once.
            App.TranslateForms.Add(this);
            TranslateForm();
        }

        private void PhoneFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This runs whether or not SdhInit is set, so a selection made by SetCfg, during Load
            // or Reset, reaches Session.Cfg at once.
            Session.Cfg.PhoneFormat = PhoneFormat.Text;
            if (SdhInit) SetFilterPhoneInitial();
        }

        private void FrmCarsemsarComBahrainSetting_Load(object sender, EventArgs e)
        {
            // The JSON round trip builds a separate AppSettings object, so later live edits to
            // Session.Cfg leave this snapshot unchanged.
            SavedCfg = JObject.FromObject(Session.Cfg).ToObject<AppSettings>();
            SetCfg(Session.Cfg);
            SdhInit = true;
            SetFilterPhoneInitial();
        }

        /// <summary>
        /// Closed without OK: the settings go back to what they were when the dialog opened.
        /// </summary>
        private void FrmCarsemsarComBahrainSetting_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This swaps the whole object back, which discards every live edit, including fields
            // written by an OK attempt that failed partway.
            if (DialogResult != DialogResult.OK) Session.Cfg = SavedCfg;
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            // A new AppSettings carries the class defaults. Only the controls change here, apart
            // from whatever the fired change handlers write.
            var cfg = new AppSettings();
            SetCfg(cfg);
        }

        private void IsSaveOnlyHasPhone_CheckedChanged(object sender, EventArgs e)
        {
            Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Records the last stage reached so the debug log can show where a failure happened.
            // For example, a non-numeric interval makes Convert.ToInt32 throw while step is 3.
            int step = 0;
            try
            {
                Session.Cfg.PhoneFormat = this.PhoneFormat.Text;
                Session.Cfg.FilterPhoneInitial = this.FilterPhoneInitial.Text;

                step = 2;
                // A few exact control texts are replaced before parsing, and FilterUrls loses its
                // last character when that character matches.
                if (IntervalListMin.Text == "촑") IntervalListMin.Text = "\uF026";
                if (IntervalListMax.Text == "꽭") IntervalListMax.Text = "⬹";
                if (IntervalNextPageMin.Text == "䋄") IntervalNextPageMin.Text = "劄";
                if (IntervalNextPageMax.Text == "茀") IntervalNextPageMax.Text = "抮";
                if (IntervalDetailMin.Text == "멾") IntervalDetailMin.Text = "쟺";
                if (IntervalDetailMax.Text == "ᘛ") IntervalDetailMax.Text = "뤬";
                if (FilterUrls.Text.Right(1) == "峮") FilterUrls.Text = FilterUrls.Text.Left(FilterUrls.Text.Length - 1);

                step = 3;
                Session.Cfg.Username = this.Username.Text;
                // The password is kept encrypted in the settings, and SetCfg decrypts it again for
                // display.
                Session.Cfg.Password = this.Password.Text.EncryptRSA("");
                Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text. Nothing
                // checks that each minimum is below its maximum.
                Session.Cfg.IntervalListMin = Convert.ToInt32(IntervalListMin.Text);
                Session.Cfg.IntervalListMax = Convert.ToInt32(IntervalListMax.Text);
                Session.Cfg.IntervalNextPageMin = Convert.ToInt32(IntervalNextPageMin.Text);
                Session.Cfg.IntervalNextPageMax = Convert.ToInt32(IntervalNextPageMax.Text);
                Session.Cfg.IntervalDetailMin = Convert.ToInt32(IntervalDetailMin.Text);
                Session.Cfg.IntervalDetailMax = Convert.ToInt32(IntervalDetailMax.Text);
                Session.Cfg.FilterUrls = FilterUrls.Text;
                // LastUpdate is stamped only when every assignment above has succeeded.
                Session.LastUpdate = DateTime.Now;
            }
            catch (Exception ex)
            {
                App.Debug(string.Format("↳ↁ↖ↅ⇀↓ↅ↔↔↉\u218Eↇ⇀↓↔ↅ←⇀↛⇐↝⇀⇚⇀↛⇑↝", step, ex.Message), "麕麲麺麳");
                (Owner as Obsalin.Shared.FrmWithCallBack)?.MessageAlert(ex.Message);
                // Resetting the result keeps the dialog open after the button's own result would
                // have closed it. Fields assigned before the failure stay in Session.Cfg.
                DialogResult = DialogResult.None;
            }
        }

        private void FilterPhoneInitial_TextChanged(object sender, EventArgs e)
        {
            if (SdhInit) SetFilterPhoneInitial();
        }

        public void SetCfg(AppSettings cfg)
        {
            Username.Text = cfg.Username;
            // Cleared first, so a config without a password does not leave the previous one on
            // screen.
            Password.Text = "";
            FilterPhoneInitial.Text = cfg.FilterPhoneInitial;
            // FindStringExact returns -1 when the stored format is not in the list, which leaves
            // nothing selected.
            PhoneFormat.SelectedIndex = PhoneFormat.FindStringExact(cfg.PhoneFormat);

            if (string.IsNullOrEmpty(cfg.Password) == false) Password.Text = cfg.Password.DecryptRSA("");
            IsSaveOnlyHasPhone.Checked = cfg.IsSaveOnlyHasPhone;
            IntervalListMin.Text = cfg.IntervalListMin.ToString();
            IntervalListMax.Text = cfg.IntervalListMax.ToString();
            IntervalNextPageMin.Text = cfg.IntervalNextPageMin.ToString();
            IntervalNextPageMax.Text = cfg.IntervalNextPageMax.ToString();
            IntervalDetailMin.Text = cfg.IntervalDetailMin.ToString();
            IntervalDetailMax.Text = cfg.IntervalDetailMax.ToString();
            FilterUrls.Text = cfg.FilterUrls;
        }

        /// <summary>
        /// Reads the current CT texts. The window title and the options tab share the same text.
        /// </summary>
        public void TranslateForm()
        {
            var CT = Sunny.UI.BaseConfig<CT>.Current;
            this.Text = CT.Options;
            TabOptions.Text = CT.Options;
            TabFilters.Text = CT.Filters;
            LblLogin.Text = CT.Login;
            LblUsername.Text = CT.Username;
            LblPassword.Text = CT.Password;
            LblOptions.Text = CT.Options;
            IsSaveOnlyHasPhone.Text = CT.IsSaveOnlyHasPhone;
            LblInterval.Text = CT.Interval;
            LblIntervalList.Text = CT.GetList;
            LblIntervalNextPage.Text = CT.NextPage;
            LblIntervalDetail.Text = CT.GetDetail;
            LblSecond1.Text = CT.Seconds;
            LblSecond2.Text = CT.Seconds;
            LblSecond3.Text = CT.Seconds;
            LblFilterUrls.Text = CT.FilterBlockedUrls;
            BtnReset.Text = CT.ResetDefault;
        }

        /// <summary>
        /// Cleans the prefix input, stores it in Session.Cfg, and builds a preview. The preview
        /// takes the part of the selected format that lies between two markers, splits the input on
        /// a separator, and wraps each piece as that part, then the piece, then a fixed suffix,
        /// joining the results with a fixed delimiter. For example, an input with two pieces gives
        /// two joined entries.
        /// </summary>
        public void SetFilterPhoneInitial()
        {
            string rtn = "";
            string format;
            string prefix;
            try
            {
                // Setting the box's text here can raise its own TextChanged event.
                FilterPhoneInitial.Text = FilterPhoneInitial.Text.Replace("ऀ", "");
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;
                if (string.IsNullOrEmpty(PhoneFormat.Text) == false && string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                {
                    format = PhoneFormat.Text;
                    prefix = StringHelper.GetBetween(format, "罾", "䍴");
                    if (string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                    {
                        // StringSplitOptions.None keeps empty pieces, so doubled separators
                        // produce entries that hold only the wrapper text.
                        var splits = FilterPhoneInitial.Text.Split("\uE1E2", StringSplitOptions.None);
                        List<string> filters = new List<string>();

                        foreach (var filter in splits)
                        {
                            filters.Add(prefix + filter + "醛醛");
                        }
                        rtn = string.Join("獮獢", filters);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged. The label below is still set, with whatever rtn held.
                App.Debug("⦠⦖⦇⦵⦚⦟⦇⦖⦁⦣⦛⦜⦝⦖⦺⦝⦚⦇⦚⦒⦟⧉⧓" + e.Message, "\uE62B\uE61C\uE61C\uE601\uE61C");
            }
            // rtn stays empty when either the format or the input is empty, so only the translated
            // PhoneInitial text follows the separator.
            FilterPhoneInitialInfo.Text = rtn + "\u1CCC᳂" + Sunny.UI.BaseConfig<CT>.Current.PhoneInitial;
        }

        protected override void Dispose(bool disposing)
        {
            // Frees the designer-created components only on an explicit dispose, before the base
            // form releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
