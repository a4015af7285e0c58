using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ScanX.Helpers;
using Forms = System.Windows.Forms;

namespace ScanX
{
    public partial class LicenseWindow : Window
    {
        private DispatcherTimer _licenseTimer;

        private string _licenseFile = string.Empty;
        private bool _licenseValid = false;
        private int _licenseInterval = 0;
        private int _licenseWaitTime = 0;
        private string _machineId = string.Empty;

        public LicenseWindow()
        {
            InitializeComponent();
            Closing += LicenseWindow_Closing;

            _licenseWaitTime = Globals.REMINDER_DELAY;
            _licenseTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _licenseTimer.Tick += OnLicenseTimerTick;
            _licenseTimer.Start();
        }

        private void LicenseWindow_Closing(object sender, EventArgs e)
        {
            if (_licenseValid)
            {
                if (_licenseTimer != null)
                    _licenseTimer.Stop();
                var support = System.IO.Path.Combine(ActivationManager.StorageDirectory, "license.lic");
                if (!File.Exists(support))
                {
                    File.Copy(_licenseFile, support, true);
                    ContinueButton.IsEnabled = true;
                }
                DialogResult = true;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TextTitle.Text = "Call Toll Free Number to Activate";
            SiteLinkText.Text = "GET KEY AND REGISTER NOW";
            Title = "Fix PC Plus Registration";
            _machineId = ActivationManager.GetReadableId();
            var sections = _machineId.Split('-');
            LicenseText1.Text = sections[0];
            LicenseText2.Text = sections[1];
            LicenseText3.Text = sections[2];
            LicenseText4.Text = sections[3];

            ContinueButton.Visibility = Visibility.Hidden;
            this.Height = 260.0;
        }

        private void OnContinueClick(object sender, RoutedEventArgs e)
        {
            if (_licenseValid)
            {
                if (_licenseTimer != null)
                    _licenseTimer.Stop();
                var support = System.IO.Path.Combine(ActivationManager.StorageDirectory, "license.lic");
                File.Copy(_licenseFile, support, true);
                ContinueButton.IsEnabled = true;
            }
            DialogResult = true;
        }

        private void OnCopyClick(object sender, RoutedEventArgs e)
        {
            Clipboard.Clear();
            Clipboard.SetText(_machineId);
        }

        private void OnHyperlinkClick(object sender, RoutedEventArgs e)
        {
            OpenInBrowser("https://www.registration.example/scanx/registration/index.php");
        }

        private void OnLicenseTimerTick(object sender, EventArgs e)
        {
            _licenseInterval++;
            if (_licenseInterval > _licenseWaitTime)
            {
                _licenseTimer.Stop();
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => ContinueButton.IsEnabled = true));
            }
            else
            {
                var remainder = (_licenseWaitTime - _licenseInterval);
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => Notify2Text.Text = remainder.ToString()));
            }
        }

        private void OnLoadClick(object sender, RoutedEventArgs e)
        {
            using (var dialog = new Forms.OpenFileDialog())
            {
                dialog.DefaultExt = ".lic";
                dialog.Filter = "License File (*.lic)|*.lic";
                var result = dialog.ShowDialog();
                if (result == Forms.DialogResult.OK)
                {
                    _licenseFile = dialog.FileName;
                    LoadLicenseText.Text = _licenseFile;
                }
            }
            if (!string.IsNullOrEmpty(_licenseFile))
            {
                if (File.Exists(_licenseFile))
                {
                    if (ActivationManager.Verify(_licenseFile))
                    {
                        if (_licenseTimer != null)
                            _licenseTimer.Stop();
                        _licenseValid = true;
                        ContinueButton.Content = "Install License File";
                        ContinueButton.IsEnabled = true;
                        LoadLicenseText.BorderThickness = new Thickness(1);
                        LoadLicenseText.BorderBrush = Brushes.LightGreen;
                        Notify1Text.Visibility = Visibility.Visible;
                        Notify2Text.Visibility = Visibility.Hidden;
                        Notify3Text.Visibility = Visibility.Hidden;
                        Notify1Text.Text = "License is valid.. Thank You for choosing Fix PC Plus";
                    }
                    else
                    {
                        _licenseValid = false;
                        LoadLicenseText.BorderThickness = new Thickness(1);
                        LoadLicenseText.BorderBrush = Brushes.Red;
                        Notify1Text.Visibility = Visibility.Visible;
                        Notify2Text.Visibility = Visibility.Hidden;
                        Notify3Text.Visibility = Visibility.Hidden;
                        Notify1Text.Text = "The License File is Invalid!";
                    }
                }
            }
        }

        private void OpenInBrowser(string WebPage)
        {
            try
            {
                Process.Start(WebPage);
            }
            catch
            {
            }
        }

        private object FindElement(string name)
        {
            try
            {
                if (Template != null) return FindName(name);
            }
            catch
            {
            }

            return null;
        }
    }
}
