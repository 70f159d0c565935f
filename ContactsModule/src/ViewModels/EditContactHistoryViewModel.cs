/*
 * Wraps one ContactHistory for editing, writing ContactType and Note straight through to it with
 * change notifications. Note validation is exposed through IDataErrorInfo and also gates the save
 * command. Saving is handed to the owning history list view model rather than a repository.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using TortaliaSoftware.ContactsModule.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace TortaliaSoftware.ContactsModule.ViewModels
{
    /// <summary>
    /// Provides means for modifying <see cref="Contact"/> <see cref="ContactHistory"/>'s data.
    /// </summary>
    public class EditContactHistoryViewModel : NotificationObject, IDataErrorInfo
    {
        private readonly IContactHistoryListViewModel _contactHistoryListViewModel;
        private readonly DelegateCommand _saveCommand;
        /// <summary>
        /// Edits land on this object at once, before the save command runs.
        /// </summary>
        private readonly ContactHistory _contactHistory;

        public EditContactHistoryViewModel(IContactHistoryListViewModel contactHistoryListViewModel, ContactHistory contactHistory)
        {
            if (contactHistoryListViewModel == null)
            {
                throw new ArgumentNullException("contactHistoryListViewModel");
            }

            _contactHistoryListViewModel = contactHistoryListViewModel;
            _contactHistory = contactHistory;

            // CanSaveHistory keeps the command disabled while the note is empty.
            _saveCommand = new DelegateCommand(SaveHistory, CanSaveHistory);
        }

        public ICommand SaveCommand { get { return _saveCommand; } }

        /// <summary>
        /// Exposes the shared static list so the view can offer exactly the allowed types.
        /// </summary>
        public IEnumerable<string> ContactTypes { get { return ContactHistory.ContactTypes; } }

        public string ContactType
        {
            get { return _contactHistory.ContactType; }
            set
            {
                // No check against ContactTypes here; any string the view supplies is stored.
                if (value != _contactHistory.ContactType)
                {
                    _contactHistory.ContactType = value;
                    RaisePropertyChanged(() => ContactType);
                }
            }
        }

        public string Note
        {
            get { return _contactHistory.Note; }
            set
            {
                if (value != _contactHistory.Note)
                {
                    _contactHistory.Note = value;
                    RaisePropertyChanged(() => Note);
                    // Note is the only validated field, so only its changes re-query
                    // CanSaveHistory.
                    _saveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Only "Note" can return a message; all other properties report null and count as valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "Note":
                        var validation = _contactHistory.ValidateNote();
                        if (!validation.Item1)
                        {
                            result = validation.Item2;
                        }
                        break;
                    
                }

                return result;
            }
        }

        private void SaveHistory()
        {
            // The list view model decides how the entry is stored; this view model holds no
            // repository.
            _contactHistoryListViewModel.SaveContactHistory(_contactHistory);
        }

        private bool CanSaveHistory() { return _contactHistory.ValidateNote().Item1; }
    }
}
