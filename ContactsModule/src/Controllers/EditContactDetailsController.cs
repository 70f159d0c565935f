/*
 * Listens on the Prism event aggregator for requests to edit a contact's details. It answers each
 * request by opening a modal details window bound to the view model carried in the event.
 */
using System;
using TortaliaSoftware.ContactsModule.Events;
using TortaliaSoftware.ContactsModule.Views;
using Microsoft.Practices.Prism.Events;

namespace TortaliaSoftware.ContactsModule.Controllers
{
    public sealed class EditContactDetailsController
    {
        private readonly IEventAggregator _eventAggregator;
        
        public EditContactDetailsController(IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            _eventAggregator = eventAggregator;

            // Passing true keeps a strong reference to this controller, so the subscription stays
            // live even when nothing else holds the controller.
            _eventAggregator.GetEvent<EditContactDetailsEvent>().Subscribe(EditContactDetails, true);
        }

        private void EditContactDetails(ViewModels.EditContactDetailsViewModel viewModel)
        {
            EditContactDetailsView editContactDetails = new EditContactDetailsView(viewModel);    
            // ShowDialog blocks the handler until the window closes.
            editContactDetails.ShowDialog();
        }
    }
}
