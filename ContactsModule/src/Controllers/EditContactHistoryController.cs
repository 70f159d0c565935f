/*
 * Listens on the event aggregator for requests to edit one history entry. It answers each request
 * by opening a modal history window bound to the published view model.
 */
using System;
using TortaliaSoftware.ContactsModule.Events;
using TortaliaSoftware.ContactsModule.Views;
using Microsoft.Practices.Prism.Events;

namespace TortaliaSoftware.ContactsModule.Controllers
{
    public sealed class EditContactHistoryController
    {
        private readonly IEventAggregator _eventAggregator;
        
        public EditContactHistoryController(IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            _eventAggregator = eventAggregator;

            // The true argument makes the aggregator hold this controller strongly, so the handler
            // keeps firing without another owner.
            _eventAggregator.GetEvent<EditContactHistoryEvent>().Subscribe(EditContactHistory, true);
        }

        private void EditContactHistory(ViewModels.EditContactHistoryViewModel viewModel)
        {
            var editContactDetails = new EditContactHistoryView(viewModel);    
            editContactDetails.ShowDialog();
        }
    }
}
