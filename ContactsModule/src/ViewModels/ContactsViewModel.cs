/*
 * Holds the contact names shown in the contacts view along with the current selection. Names come
 * from the repository into a plain list behind a ListCollectionView. Each change of current item
 * raises ContactSelected with the id, or null when nothing is selected, and the details view model
 * turns that into a loaded contact. Add publishes an edit view model for a new Contact directly,
 * whereas edit only raises EditContactDetailsRequested, leaving the details view model to build
 * from the contact it loaded. Delete asks for confirmation, deletes in the repository and removes
 * the row. ReloadContactsList rebuilds the list and reselects one contact by id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Unity;
using Unity.Resolution;
using TortaliaSoftware.ContactsModule.Controllers;
using TortaliaSoftware.ContactsModule.DataAccess;
using TortaliaSoftware.ContactsModule.Events;
using TortaliaSoftware.ContactsModule.Models;

namespace TortaliaSoftware.ContactsModule.ViewModels
{
    public sealed class ContactsViewModel : IContactsViewModel
    {
        private readonly IUnityContainer _container;
        private readonly IRepository _repository;
        private readonly IEventAggregator _eventAggregator;
        private readonly IConfirmationController _confirmationController;

        // the list behind the view is not observable. WPF controls can't watch for changes of this collection.
        private readonly ListCollectionView _contacts;
        /// <summary>
        /// This is the same list object the view wraps; it is refilled in place rather than
        /// replaced.
        /// </summary>
        private readonly List<ContactViewModel> _contactsList;

        // commands
        private readonly DelegateCommand _editContactCommand;
        private readonly DelegateCommand _deleteContactCommand;

        public ContactsViewModel(IUnityContainer container,
                                 IRepository repository, 
                                 IEventAggregator eventAggregator,
                                 IConfirmationController confirmationController)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (repository == null) throw new ArgumentNullException("repository");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");
            if (confirmationController == null) throw new ArgumentNullException("confirmationController");

            _container = container;
            _repository = repository;
            _eventAggregator = eventAggregator;
            _confirmationController = confirmationController;

            // The list has to be filled before the view is built over it.
            _contactsList = LoadContactsList();
            _contacts = new ListCollectionView(_contactsList);
            // Position -1 leaves no row current, so the app starts with no contact selected. The
            // handler is attached only afterwards, so this move raises no ContactSelected.
            _contacts.MoveCurrentToPosition(-1);
            _contacts.CurrentChanged += OnCurrentContactChanged;

            // Initialize commands          
            AddContactCommand = new DelegateCommand(AddContact);
            // AddContactCommand was built without a can-execute check, so it is always enabled;
            // edit and delete require a current row.
            _editContactCommand = new DelegateCommand(EditContact, CanEditContact);
            _deleteContactCommand = new DelegateCommand(OnDeleteCommand, CanDeleteContact);
        }

        #region IContactsViewModel Members
        /// <summary>
        /// The empty delegates let both events be raised without null checks.
        /// </summary>
        public event EventHandler<ContactSelectedEventArgs> ContactSelected = delegate { };
        public event EventHandler EditContactDetailsRequested = delegate { };

        /// <summary> 
        /// Reloads contacts list. 
        /// </summary>
        public void ReloadContactsList(long selectedContactId)
        {
            // The list is cleared and refilled in place, then refreshed, because it raises no
            // change notifications of its own.
            _contactsList.Clear();
            _contactsList.AddRange(LoadContactsList());
            _contacts.Refresh();

            // For example, after a reload with selectedContactId 12, the row with ContactId 12
            // becomes current, which raises ContactSelected and reloads the details; with no
            // match, no row is moved to.
            foreach (ContactViewModel item in _contacts)
            {
                if (item.ContactId == selectedContactId)
                {
                    _contacts.MoveCurrentTo(item);
                    break;
                }
            }
        }
        #endregion

        #region IContactsViewModel Members
        public ICollectionView Contacts
        {
            get
            {
                return _contacts;
            }
        }

        public ICommand AddContactCommand
        {
            get;
            private set;
        }

        public ICommand EditContactCommand
        {
            get
            {
                return _editContactCommand;
            }
        }

        public ICommand DeleteContactCommand
        {
            get
            {
                return _deleteContactCommand;
            }
        }
        #endregion

        #region Private methods
        private List<ContactViewModel> LoadContactsList()
        {
            return _repository.LoadContactNames().ConvertAll(x => new ContactViewModel(x));
        }
        #endregion

        #region Event handlers
        private void OnCurrentContactChanged(object sender, EventArgs e)
        {
            // CurrentItem is null when the list is empty or when no row is current, and the event
            // then carries a null id.
            var selectedContact = (ContactViewModel)_contacts.CurrentItem;            
            ContactSelected(this, new ContactSelectedEventArgs(selectedContact != null ? selectedContact.ContactId : (long?)null));
            _editContactCommand.RaiseCanExecuteChanged();
            _deleteContactCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Commands       
        private void AddContact()
        {
            // create parameter overrides for resolving EditContactDetailsViewModel
            var editContactModelParameter = new ParameterOverride("contact", new Contact());

            // ParameterOverride fills the constructor parameter named contact with a fresh, empty
            // Contact.
            EditContactDetailsViewModel editContactDetailsViewModel = _container.Resolve<EditContactDetailsViewModel>(editContactModelParameter);

            // publish an event for displaing EditContactDetailsView.
            _eventAggregator.GetEvent<EditContactDetailsEvent>().Publish(editContactDetailsViewModel);
        }

        private void EditContact()
        {                        
            // This only signals the request; the details view model, which holds the loaded
            // Contact, builds the edit view model.
            EditContactDetailsRequested(this, EventArgs.Empty);            
        }

        private bool CanEditContact()
        {
            return _contacts.CurrentItem != null;            
        }

        private void OnDeleteCommand()
        {
            Debug.Assert(_contacts.CurrentItem != null);

            var contactViewModel = _contacts.CurrentItem as ContactViewModel;

            if (contactViewModel == null)
            {
                Debug.Assert(false);
                return;
            }

            string message = string.Format("Are you sure you want to delete {0} contact?", contactViewModel.ContactName);

            // The contact is deleted only if the confirmation callback reports true.
            _confirmationController.Show("Delete confirmation", message, delegate(bool result)
            {
                if (result)
                {
                    DeleteContact();
                }
            });            
        }

        private void DeleteContact()
        {
            Debug.Assert(_contacts.CurrentItem != null);

            var contactViewModel = _contacts.CurrentItem as ContactViewModel;

            if (contactViewModel == null)
            {
                Debug.Assert(false);
                return;
            }

            // The contact is deleted in the repository before its row is removed; any current-item
            // change caused by the removal goes through OnCurrentContactChanged.
            _repository.DeleteContact(contactViewModel.ContactId);
            _contacts.Remove(_contacts.CurrentItem);
            _editContactCommand.RaiseCanExecuteChanged();
            _deleteContactCommand.RaiseCanExecuteChanged();
        }

        private bool CanDeleteContact()
        {
            return _contacts.CurrentItem != null;
        }
        #endregion
    }    
}
