using Microsoft.Phone.Controls;

namespace flashlight
{
    /// <summary>
    /// Each check box is bound to a setting of the page's AppSettings resource, whose setter saves it.
    /// </summary>
    public partial class SettingsPage : PhoneApplicationPage
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
