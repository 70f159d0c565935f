/*
 * Keeps the history entries of the contact that the details view model reports, and exposes them
 * as a collection view with add, edit and delete commands. A ContactChanged event replaces the
 * contact and rebuilds the list, while current-item changes re-evaluate edit and delete. Add and
 * edit resolve an EditContactHistoryViewModel for a ContactHistory and publish it; delete first
 * asks for confirmation. SaveContactHistory merges an entry into the contact, saves the whole
 * contact and rebuilds the list with that entry selected.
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
    public sealed class ContactHistoryListViewModel : IContactHistoryListViewModel
    {        
        private readonly IUnityContainer _container;
        private readonly IRepository _repository;
        private readonly IEventAggregator _eventAggregator;
        private readonly IConfirmationController _confirmationController;
        private readonly IContactDetailsViewModel _contactDetailsViewModel;
        /// <summary>
        /// This backing list raises no change notifications, so every clear or refill of it is
        /// followed by _history.Refresh().
        /// </summary>
        private readonly List<ContactHistoryViewModel> _historyList = new List<ContactHistoryViewModel>();
        
        /// <summary>
        /// The current item of this view is the selected entry, and the edit and delete commands
        /// act on it.
        /// </summary>
        private readonly ListCollectionView _history;
        /// <summary>
        /// Null until a contact is selected, and null again when the selection is cleared.
        /// </summary>
        private Contact _contact;
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _deleteCommand;

        public ContactHistoryListViewModel(IUnityContainer container,
                                           IRepository repository, 
                                           IEventAggregator eventAggregator,
                                           IConfirmationController confirmationController,
                                           IContactDetailsViewModel contactDetailsViewModel)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (repository == null) throw new ArgumentNullException("repository");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");
            if (confirmationController == null) throw new ArgumentNullException("confirmationController");
            if (contactDetailsViewModel == null) throw new ArgumentNullException("contactDetailsViewModel");

            _container = container;
            _repository = repository;
            _eventAggregator = eventAggregator;
            _confirmationController = confirmationController;
            _contactDetailsViewModel = contactDetailsViewModel;
            _contactDetailsViewModel.ContactChanged += OnContactChanged;

            // initialize History
            _history = new ListCollectionView(_historyList);
            // Edit and delete depend only on the current item, so they are re-checked each time it
            // changes.
            _history.CurrentChanged += OnCurrentHistoryChanged;

            // initialize commands
            _addCommand = new DelegateCommand(AddHistory, CanAddHistory);
            _editCommand = new DelegateCommand(EditHistory, CanEditHistory);
            _deleteCommand = new DelegateCommand(OnDeleteCommand, CanDeleteHistory);
        }

        #region ContactHistoryListViewModel Members
        public ICollectionView History
        {
            get
            {
                return _history;
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand;
            }
        }

        /// <summary> 
        /// Adds/edits/saves contact's history. 
        /// </summary>
        public void SaveContactHistory(ContactHistory contactHistory)
        {
            // An id of 0 marks an entry not yet stored, so it is appended. Otherwise the entry
            // with the same id is replaced; for example, id 7 found at index 2 overwrites
            // History[2]. An id that is not in the list changes nothing before the save.
            if (contactHistory.ContactHistoryId == 0)
            {
                _contact.History.Add(contactHistory);
            }
            else
            {
                // replace changed history. 
                int index = _contact.History.FindIndex(x => x.ContactHistoryId == contactHistory.ContactHistoryId);

                if (index != -1)
                {
                    _contact.History[index] = contactHistory;
                }
            }

            // The whole contact is saved, not just the one entry.
            _repository.SaveContact(_contact);
            // The id is read after the save, and the rebuilt list selects the entry with that id
            // if one is present.
            UpdateHistoryList(contactHistory.ContactHistoryId);
        }
        #endregion

        #region Event handlers
        private void OnContactChanged(object sender, ContactChangedEventArgs e)
        {
            _contact = e.Contact;
            // When _contact is null the rebuilt list is empty.
            UpdateHistoryList();
            // Add depends only on _contact, so it is re-checked here; edit and delete follow the
            // current-item handler.
            _addCommand.RaiseCanExecuteChanged();
        }

        private void OnCurrentHistoryChanged(object sender, EventArgs e)
        {
            _editCommand.RaiseCanExecuteChanged();
            _deleteCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Private methods
        private void UpdateHistoryList(long? selectedHistoryId = null)
        {
            _historyList.Clear();
            _historyList.AddRange(LoadHistoryList());
            // The view does not watch _historyList, so Refresh is what makes it show the new
            // items.
            _history.Refresh();

            // With an id, the first item with that id becomes current; for ids 3, 5 and 8 with
            // selectedHistoryId 5, the second item is chosen, and with no match nothing is moved.
            // With no id, the first item becomes current unless the list is empty.
            if (selectedHistoryId.HasValue)
            {
                foreach (ContactHistoryViewModel item in _history)
                {
                    if (item.ContactHistoryId == selectedHistoryId.Value)
                    {
                        _history.MoveCurrentTo(item);
                        break;
                    }
                }
            }
            else if (!_history.IsEmpty)
            {
                _history.MoveCurrentToFirst();
            }
        }

        private List<ContactHistoryViewModel> LoadHistoryList()
        {
            if (_contact == null)
            {
                return new List<ContactHistoryViewModel>();
            }
                       
            // Each wrapper holds the model entry itself, which lets delete remove that same object
            // from _contact.History.
            return _contact.History.ConvertAll(x => new ContactHistoryViewModel(x));
        }

        private void AddHistory()
        {
            // Add is enabled only when _contact is not null, so the new entry always has a contact
            // to be built for.
            AddEditHistory(new ContactHistory(_contact));
        }

        private bool CanAddHistory()
        {
            return _contact != null;
        }

        private void EditHistory()
        {
            Debug.Assert(_history.CurrentItem != null);

            var selectedHistoryItem = _history.CurrentItem as ContactHistoryViewModel;

            if (selectedHistoryItem == null)
            {
                Debug.Assert(false);
                return;
            }

            // The edit view model receives a ContactHistory built from the selected entry, not the
            // entry held in the list.
            AddEditHistory(new ContactHistory(selectedHistoryItem.History));
        }

        private bool CanEditHistory()
        {
            return _history.CurrentItem != null;
        }

        private void OnDeleteCommand()
        {
            // Deletion runs inside the callback, and only when the callback reports true.
            _confirmationController.Show("Delete confirmation", "Are you sure you want to delete selected history?", delegate(bool result)
            {
                if (result)
                {
                    DeleteHistory();
                }
            });            
        }

        private void DeleteHistory()
        {
            Debug.Assert(_history.CurrentItem != null);

            var selectedHistoryItem = _history.CurrentItem as ContactHistoryViewModel;

            if (selectedHistoryItem == null)
            {
                Debug.Assert(false);
                return;
            }

            // The entry is removed from the repository first, then from the contact's own list,
            // then from the view; _history.Remove also takes it out of _historyList.
            _repository.DeleteHistory(selectedHistoryItem.History);
            _contact.History.Remove(selectedHistoryItem.History);
            _history.Remove(_history.CurrentItem);
            // The removal can leave no current item, so both commands are re-checked.
            _editCommand.RaiseCanExecuteChanged();
            _deleteCommand.RaiseCanExecuteChanged();
        }

        private bool CanDeleteHistory()
        {
            return _history.CurrentItem != null;
        }

        private void AddEditHistory(ContactHistory contactHistory)
        {
            // create parameter overrides for resolving EditContactHistoryViewModel
            var editContactModelParameter = new ParameterOverride("contactHistory", contactHistory);

            // ParameterOverride fills the constructor parameter named contactHistory; the resolved
            // view model is then published, and showing it is left to the event's subscribers.
            EditContactHistoryViewModel editContactHistoryViewModel = _container.Resolve<EditContactHistoryViewModel>(editContactModelParameter);

            // publish an event for displaing EditContactHistoryView.
            _eventAggregator.GetEvent<EditContactHistoryEvent>().Publish(editContactHistoryViewModel);
        }
        #endregion
    }    
}
