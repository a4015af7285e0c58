/*
 * Code-behind for the scan details window, which only loads its XAML layout and then sets the
 * title.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScanX
{
    /// <summary>
    /// Interaction logic for detailswindow.xaml
    /// </summary>
    public partial class DetailsWindow : Window
    {
        public DetailsWindow()
        {
            InitializeComponent();
            this.Title = "Fix PC Plus Scan Details";
        }
    }
}
