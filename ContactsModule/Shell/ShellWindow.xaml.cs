/*
 * Shell window; InitializeComponent loads the markup holding the regions Program fills.
 */
using System.Windows;

namespace TortaliaSoftware.ContactsShell
{
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }
    }
}
