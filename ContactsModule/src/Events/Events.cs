/*
 * Declares the two Prism events whose payload is the view model that a controller opens in a modal
 * editor.
 */
using TortaliaSoftware.ContactsModule.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace TortaliaSoftware.ContactsModule.Events
{
    public sealed class EditContactDetailsEvent : CompositePresentationEvent<EditContactDetailsViewModel>
    {
    }

    public sealed class EditContactHistoryEvent : CompositePresentationEvent<EditContactHistoryViewModel>
    {
    }
}
