using Sunny.UI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obsalin
{
    public partial class FrmCarsemsarComBahrainSetting
    {
        private void InitializeComponent()
        {
            this.Tab1 = new UITabControl { Name = "Tab1", Dock = DockStyle.Fill };
            this.TabOptions = new TabPage { Name = "TabOptions" };
            this.TabFilters = new TabPage { Name = "TabFilters" };
            this.LblLogin = new UILabel { Name = "LblLogin", Location = new Point(10, 10), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            this.LblUsername = new UILabel { Name = "LblUsername", Location = new Point(20, 40), AutoSize = true };
            this.Username = new UITextBox { Name = "Username", Location = new Point(150, 37), Width = 200 };
            this.LblPassword = new UILabel { Name = "LblPassword", Location = new Point(20, 72), AutoSize = true };
            this.Password = new UITextBox { Name = "Password", Location = new Point(150, 69), Width = 200, UseSystemPasswordChar = true };
            this.LblOptions = new UILabel { Name = "LblOptions", Location = new Point(10, 105), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            this.IsSaveOnlyHasPhone = new UICheckBox { Name = "IsSaveOnlyHasPhone", Location = new Point(20, 130), AutoSize = true };
            this.LblInterval = new UILabel { Name = "LblInterval", Location = new Point(10, 165), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            this.LblIntervalList = new UILabel { Name = "LblIntervalList", Location = new Point(20, 195), AutoSize = true };
            this.IntervalListMin = new UITextBox { Name = "IntervalListMin", Location = new Point(150, 192), Width = 50 };
            this.uiLabel11 = new UILabel { Name = "uiLabel11", Text = "-", Location = new Point(205, 195), AutoSize = true };
            this.IntervalListMax = new UITextBox { Name = "IntervalListMax", Location = new Point(220, 192), Width = 50 };
            this.LblSecond1 = new UILabel { Name = "LblSecond1", Location = new Point(275, 195), AutoSize = true };
            this.LblIntervalNextPage = new UILabel { Name = "LblIntervalNextPage", Location = new Point(20, 227), AutoSize = true };
            this.IntervalNextPageMin = new UITextBox { Name = "IntervalNextPageMin", Location = new Point(150, 224), Width = 50 };
            this.uiLabel7 = new UILabel { Name = "uiLabel7", Text = "-", Location = new Point(205, 227), AutoSize = true };
            this.IntervalNextPageMax = new UITextBox { Name = "IntervalNextPageMax", Location = new Point(220, 224), Width = 50 };
            this.LblSecond2 = new UILabel { Name = "LblSecond2", Location = new Point(275, 227), AutoSize = true };
            this.LblIntervalDetail = new UILabel { Name = "LblIntervalDetail", Location = new Point(20, 259), AutoSize = true };
            this.IntervalDetailMin = new UITextBox { Name = "IntervalDetailMin", Location = new Point(150, 256), Width = 50 };
            this.uiLabel1 = new UILabel { Name = "uiLabel1", Text = "-", Location = new Point(205, 259), AutoSize = true };
            this.IntervalDetailMax = new UITextBox { Name = "IntervalDetailMax", Location = new Point(220, 256), Width = 50 };
            this.LblSecond3 = new UILabel { Name = "LblSecond3", Location = new Point(275, 259), AutoSize = true };
            this.BtnReset = new UISymbolButton { Name = "BtnReset", Location = new Point(20, 295), Size = new Size(150, 30) };
            this.LblPhoneFormat = new UILabel { Name = "LblPhoneFormat", Text = "Phone format", Location = new Point(10, 15), AutoSize = true };
            this.PhoneFormat = new UIComboBox { Name = "PhoneFormat", Location = new Point(150, 12), Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
            this.LblFilterPhoneInitial = new UILabel { Name = "LblFilterPhoneInitial", Text = "Phone initials", Location = new Point(10, 50), AutoSize = true };
            this.FilterPhoneInitial = new UITextBox { Name = "FilterPhoneInitial", Location = new Point(150, 47), Width = 200 };
            this.FilterPhoneInitialInfo = new UILabel { Name = "FilterPhoneInitialInfo", Location = new Point(150, 78), AutoSize = true };
            this.LblFilterUrls = new UILabel { Name = "LblFilterUrls", Location = new Point(10, 110), AutoSize = true };
            this.FilterUrls = new UITextBox { Name = "FilterUrls", Location = new Point(10, 135), Size = new Size(370, 130), Multiline = true };

            this.PhoneFormat.Items.AddRange(new object[] { "+973 XXXX XXXX", "973XXXXXXXX", "XXXXXXXX" });
            this.TabOptions.Controls.AddRange(new Control[]
            {
                this.LblLogin, this.LblUsername, this.Username, this.LblPassword, this.Password, this.LblOptions,
                this.IsSaveOnlyHasPhone, this.LblInterval, this.LblIntervalList, this.IntervalListMin, this.uiLabel11,
                this.IntervalListMax, this.LblSecond1, this.LblIntervalNextPage, this.IntervalNextPageMin, this.uiLabel7,
                this.IntervalNextPageMax, this.LblSecond2, this.LblIntervalDetail, this.IntervalDetailMin, this.uiLabel1,
                this.IntervalDetailMax, this.LblSecond3, this.BtnReset
            });
            this.TabFilters.Controls.AddRange(new Control[]
            {
                this.LblPhoneFormat, this.PhoneFormat, this.LblFilterPhoneInitial, this.FilterPhoneInitial,
                this.FilterPhoneInitialInfo, this.LblFilterUrls, this.FilterUrls
            });
            this.Tab1.TabPages.AddRange(new[] { this.TabOptions, this.TabFilters });

            this.PhoneFormat.SelectedIndexChanged += new EventHandler(this.PhoneFormat_SelectedIndexChanged);
            this.FilterPhoneInitial.TextChanged += new EventHandler(this.FilterPhoneInitial_TextChanged);
            this.IsSaveOnlyHasPhone.CheckedChanged += new EventHandler(this.IsSaveOnlyHasPhone_CheckedChanged);
            this.BtnReset.Click += new EventHandler(this.BtnReset_Click);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.Load += new EventHandler(this.FrmCarsemsarComBahrainSetting_Load);
            this.FormClosed += new FormClosedEventHandler(this.FrmCarsemsarComBahrainSetting_FormClosed);

            this.Name = "FrmCarsemsarComBahrainSetting";
            this.ClientSize = new Size(400, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(this.Tab1);
        }
    }
}
