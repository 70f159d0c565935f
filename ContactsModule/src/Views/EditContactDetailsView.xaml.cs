/*
 * A window for editing a contact's details: the view model passed to its constructor becomes its
 * DataContext for bindings. The Save button's click handler only closes the window and does no
 * saving itself.
 */
using System.Windows;
using TortaliaSoftware.ContactsModule.ViewModels;

namespace TortaliaSoftware.ContactsModule.Views
{
    /// <summary>
    /// Interaction logic for EditContactDetailsView.xaml
    /// </summary>
    public partial class EditContactDetailsView : Window
    {
        public EditContactDetailsView()
        {
            InitializeComponent();
        }

        public EditContactDetailsView(EditContactDetailsViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
