/*
 * Exposes the selected contact's details as read-only properties for binding, driven entirely by
 * the contacts list view model. When a contact is selected, it loads the full contact from the
 * repository, announces all four properties and passes the contact on through ContactChanged. When
 * an edit is requested, it resolves an EditContactDetailsViewModel for the loaded contact and
 * publishes it through the event aggregator.
 */
using System;
using System.Diagnostics;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Unity;
using Unity.Resolution;
using TortaliaSoftware.ContactsModule.DataAccess;
using TortaliaSoftware.ContactsModule.Events;
using TortaliaSoftware.ContactsModule.Models;

namespace TortaliaSoftware.ContactsModule.ViewModels
{
    public sealed class ContactDetailsViewModel : NotificationObject, IContactDetailsViewModel
    {
        private readonly IUnityContainer _container;
        private readonly IRepository _repository;
        private readonly IEventAggregator _eventAggregator;
        private readonly IContactsViewModel _contactsViewModel;
        private Contact _contact;

        /// <summary>
        /// The empty delegate means the event can be raised without a null check, even when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler<ContactChangedEventArgs> ContactChanged = delegate { };

        public ContactDetailsViewModel(IUnityContainer container,
                                       IRepository repository, 
                                       IEventAggregator eventAggregator, 
                                       IContactsViewModel contactsViewModel)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (repository == null) throw new ArgumentNullException("repository");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");
            if (contactsViewModel == null) throw new ArgumentNullException("contactsViewModel");

            _container = container;
            _repository = repository;
            _eventAggregator = eventAggregator;
            _contactsViewModel = contactsViewModel;
            // Both selection changes and edit requests arrive from the contacts view model, not
            // from the view bound to this object.
            _contactsViewModel.ContactSelected += OnContactSelected;
            _contactsViewModel.EditContactDetailsRequested += OnEditContactDetailsRequested;
        }

        #region IContactDetailsViewModel Members
        public string Name
        {
            get
            {
                // Reads null while no contact is selected, so bound fields show empty.
                return _contact == null ? null : _contact.Name;
            }
        }

        public string Address
        {
            get
            {
                return _contact == null ? null : _contact.Address;
            }
        }

        public string Email
        {
            get
            {
                return _contact == null ? null : _contact.Email;
            }
        }

        public string Phone
        {
            get
            {
                return _contact == null ? null : _contact.Phone;
            }
        }
        #endregion

        #region Event handlers
        private void OnContactSelected(object sender, ContactSelectedEventArgs e)
        {
            // A null ContactId means the selection was cleared, so the contact is dropped instead
            // of loaded and all four properties read null.
            _contact = e.ContactId.HasValue ? _repository.LoadContact(e.ContactId.Value) : null;         

            // Every property reads through _contact, so all four have to be re-announced after it
            // is replaced.
            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => Address);
            RaisePropertyChanged(() => Email);
            RaisePropertyChanged(() => Phone);

            // Raised after the properties are announced, and with null as well, which makes the
            // history list empty itself.
            ContactChanged(this, new ContactChangedEventArgs(_contact));
        }

        private void OnEditContactDetailsRequested(object sender, EventArgs e)
        {
            // Edit is enabled only while a contacts row is current, and selecting that row loaded
            // _contact.
            Debug.Assert(_contact != null);

            // create parameter overrides for resolving EditContactDetailsViewModel
            var editContactModelParameter = new ParameterOverride("contact", new Contact(_contact));

            // ParameterOverride fills the constructor parameter named contact with a new Contact
            // built from the loaded one, not with the loaded instance itself.
            EditContactDetailsViewModel editContactDetailsViewModel = _container.Resolve<EditContactDetailsViewModel>(editContactModelParameter);

            // publish an event for displaing EditContactDetailsView.
            _eventAggregator.GetEvent<EditContactDetailsEvent>().Publish(editContactDetailsViewModel);
        }
        #endregion
    }    
}
