/*
 * Code-behind for the contact details view: the parameterless constructor loads the XAML, and the
 * constructor Unity uses chains to it and sets the details view model as DataContext.
 */
using System.Windows.Controls;
using TortaliaSoftware.ContactsModule.ViewModels;

namespace TortaliaSoftware.ContactsModule.Views
{
    /// <summary>
    /// Interaction logic for ContactDetailsView.xaml
    /// </summary>
    public partial class ContactDetailsView : UserControl
    {
        public ContactDetailsView()
        {
            InitializeComponent();
        }

        public ContactDetailsView(IContactDetailsViewModel viewModel) : this()
        {
            DataContext = viewModel;
        } 
    }
}
