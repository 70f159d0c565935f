/*
 * Wraps one Contact for editing, writing each property straight through to that object and raising
 * change notifications. Validation reaches the view through IDataErrorInfo and also gates the save
 * command. Saving stores the contact through the repository, then asks the contacts list to reload
 * and select it.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using TortaliaSoftware.ContactsModule.DataAccess;
using TortaliaSoftware.ContactsModule.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace TortaliaSoftware.ContactsModule.ViewModels
{
    /// <summary>
    /// Provides means for modifying <see cref="Contact"/>'s data.
    /// </summary>
    public sealed class EditContactDetailsViewModel : NotificationObject, IDataErrorInfo
    {
        private readonly IRepository _repository;
        private readonly IContactsViewModel _contactsViewModel;
        private readonly DelegateCommand
            _saveCommand;

        /// <summary>
        /// Edits go into this caller-supplied object immediately, before any save, so the caller
        /// sees changes even if the dialog is closed without saving.
        /// </summary>
        private readonly Contact _contact;

        public EditContactDetailsViewModel(IRepository repository, IContactsViewModel contactsViewModel, Contact contact)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            if (contactsViewModel == null)
            {
                throw new ArgumentNullException("contactsViewModel");
            }

            _repository = repository;
            _contactsViewModel = contactsViewModel;
            _contact = contact;

            // CanSaveContact is queried by the command whenever the view re-evaluates it, keeping
            // Save disabled while the name is invalid.
            _saveCommand = new DelegateCommand(SaveContact, CanSaveContact);
        }

        public ICommand SaveCommand { get { return _saveCommand; } }

        public string Name
        {
            get { return _contact.Name; }
            set
            {
                // Skipping equal values avoids redundant notifications when the binding writes
                // back an unchanged value.
                if (value != _contact.Name)
                {
                    _contact.Name = value;
                    RaisePropertyChanged(() => Name);
                    // Name is the only validated field, so it is the only setter that refreshes
                    // the save command's enabled state.
                    _saveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Address
        {
            get { return _contact.Address; }
            set
            {
                if (value != _contact.Address)
                {
                    _contact.Address = value;
                    RaisePropertyChanged(() => Address);
                }
            }
        }

        public string City
        {
            get { return _contact.City; }
            set
            {
                if (value != _contact.City)
                {
                    _contact.City = value;
                    RaisePropertyChanged(() => City);
                }
            }
        }

        public string State
        {
            get { return _contact.State; }
            set
            {
                if (value != _contact.State)
                {
                    _contact.State = value;
                    RaisePropertyChanged(() => State);
                }
            }
        }

        public string PostalCode
        {
            get { return _contact.PostalCode; }
            set
            {
                if (value != _contact.PostalCode)
                {
                    _contact.PostalCode = value;
                    RaisePropertyChanged(() => PostalCode);
                }
            }
        }

        public string Country
        {
            get { return _contact.Country; }
            set
            {
                if (value != _contact.Country)
                {
                    _contact.Country = value;
                    RaisePropertyChanged(() => Country);
                }
            }
        }

        public string Email
        {
            get { return _contact.Email; }
            set
            {
                if (value != _contact.Email)
                {
                    _contact.Email = value;
                    RaisePropertyChanged(() => Email);
                }
            }
        }

        public string Phone
        {
            get { return _contact.Phone; }
            set
            {
                if (value != _contact.Phone)
                {
                    _contact.Phone = value;
                    RaisePropertyChanged(() => Phone);
                }
            }
        }

        public string Error
        {
            // Returning null reports no object-level error; only per-property errors are shown.
            get { return null; }
        }

        /// <summary>
        /// WPF calls this for each bound property. Only "Name" can yield a message, and every other
        /// column returns null, which counts as valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "Name":
                        var validation = _contact.ValidateName();
                        if (!validation.Item1)
                        {
                            result = validation.Item2;
                        }
                        break;
                }

                return result;
            }
        }

        private void SaveContact()
        {
            // MockRepository assigns ContactId to a new contact during this call, so the id is
            // read afterwards. Before the save, a new contact's id is 0.
            _repository.SaveContact(_contact);
            // The int ContactId widens to the long parameter.
            _contactsViewModel.ReloadContactsList(_contact.ContactId);
        }

        /// <summary>
        /// Shares the same rule as the indexer, so the error display and the button stay
        /// consistent.
        /// </summary>
        private bool CanSaveContact() { return _contact.ValidateName().Item1; }
    }
}
