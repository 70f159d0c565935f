/*
 * Code-behind for the contacts list view: the parameterless constructor loads the XAML, and the
 * constructor Unity uses chains to it and sets the contacts view model as DataContext.
 */
using System.Windows.Controls;
using TortaliaSoftware.ContactsModule.ViewModels;

namespace TortaliaSoftware.ContactsModule.Views
{
    /// <summary>
    /// Interaction logic for ContactsView.xaml
    /// </summary>
    public partial class ContactsView : UserControl
    {
        public ContactsView()
        {
            InitializeComponent();
        }

        public ContactsView(IContactsViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }        
    }
}
