using System.Windows;
using System.Windows.Controls;

namespace ScanX
{
    /// <summary>
    /// Interaction logic for aboutwindow.xaml
    /// </summary>
    public partial class wndAbout : Window
    {
        /// <summary>
        /// About dialog that sets its title and texts in code rather than in XAML, so they can
        /// differ from the app name constants if those change.
        /// </summary>
        public wndAbout()
        {
            InitializeComponent();

            this.Title = "Fix PC Plus recommends";
            this.AppText.Text = "Fix PC Plus";

            // This text duplicates Globals.ABOUT_MESSAGE word for word; an edit to one is not
            // picked up by the other.
            this.MessageText.Text = "At least once a month you should run Fix PC Plus to fix registry errors on your computer. Your Computers' registry is an important part of your computer; however, it is not the only part of your computer. It is also important that you have security protection software to guard against malicous software. An anti-virus and an anti-malmare protection software is highly recommended to obtain to keep your computer information and access secured.";
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
