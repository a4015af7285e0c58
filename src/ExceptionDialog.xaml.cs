/*
 * An error window that places its three strings in the window title, a header TextBlock and a
 * TextBox.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScanX
{
    public partial class ExceptionDialog : Window
    {
        public ExceptionDialog(string Header, string Message, string Error)
        {
            InitializeComponent();

            var HeaderText = (TextBlock)FindElement("HeaderText");
            var MessageText = (TextBox)FindElement("MessageText");
            if (HeaderText != null && MessageText != null)
            {
                Title = Header;
                HeaderText.Text = Message;
                MessageText.Text = Error;
            }
        }

        /// <summary>
        /// Returns null when the window has no template or FindName throws; if either lookup fails,
        /// the constructor leaves all three texts unset.
        /// </summary>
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
