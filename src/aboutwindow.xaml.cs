/*
 * Code-behind for the about window: the constructor loads the XAML, sets the title and text from
 * fixed strings, and the button closes it.
 */
using System.Windows;
using System.Windows.Controls;
using ScanX.Helpers;

namespace ScanX
{
    /// <summary>
    /// Interaction logic for aboutwindow.xaml
    /// </summary>
    public partial class wndAbout : Window
    {
        public wndAbout()
        {
            // Must run before the assignments below, since the named controls exist only after the
            // XAML loads.
            InitializeComponent();

            this.Title = "Fix PC Plus recommends";
            this.AppText.Text = "Fix PC Plus";

            this.MessageText.Text = Globals.ABOUT_MESSAGE;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
