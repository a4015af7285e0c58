using System.Windows;
using System.Windows.Input;
using ScanX.Helpers;

namespace ScanX
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            this.Title = Globals.APP_NAME;
            this.Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The program runs only with a licence file for this machine..
            if (!ActivationManager.Verify())
            {
                var license = new LicenseWindow { Owner = this };
                if (license.ShowDialog() != true)
                    this.Close();
            }
        }

        private void btnScan_Click(object sender, RoutedEventArgs e)
        {
            this.lstResults.ItemsSource = RegistryScanner.Scan();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            new wndAbout { Owner = this }.ShowDialog();
        }

        private void lstResults_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var finding = this.lstResults.SelectedItem as ScanFinding;
            if (finding == null)
                return;

            var details = new DetailsWindow { Owner = this };
            details.txtType.Text = finding.Type;
            details.txtRoot.Text = finding.Root;
            details.txtSubkey.Text = finding.Subkey;
            details.txtValue.Text = finding.Value;
            details.txtDetails.Text = finding.Details;
            details.ShowDialog();
        }
    }
}
