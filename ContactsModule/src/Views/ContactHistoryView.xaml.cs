/*
 * Code-behind for the history view: the parameterless constructor loads the XAML, and the
 * constructor Unity uses chains to it and sets the history list view model as DataContext.
 */
using System.Windows.Controls;
using TortaliaSoftware.ContactsModule.ViewModels;

namespace TortaliaSoftware.ContactsModule.Views
{
    /// <summary>
    /// Interaction logic for ContactHistoryView.xaml
    /// </summary>
    public partial class ContactHistoryView : UserControl
    {
        public ContactHistoryView()
        {
            InitializeComponent();
        }

        public ContactHistoryView(IContactHistoryListViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }    
    }
}
