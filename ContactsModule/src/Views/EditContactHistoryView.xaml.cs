/*
 * A window for editing one history entry: the view model passed to its constructor becomes its
 * DataContext for the XAML bindings. The Save button's click handler only closes the window and
 * does no saving itself.
 */
using System.Windows;
using TortaliaSoftware.ContactsModule.ViewModels;

namespace TortaliaSoftware.ContactsModule.Views
{
    /// <summary>
    /// Interaction logic for EditContactHistoryView.xaml
    /// </summary>
    public partial class EditContactHistoryView : Window
    {
        public EditContactHistoryView()
        {
            InitializeComponent();
        }

        public EditContactHistoryView(EditContactHistoryViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
        
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }        
    }
}
