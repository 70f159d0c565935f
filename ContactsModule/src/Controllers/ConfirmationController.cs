/*
 * Asks a yes/no question in a modal WPF message box and passes true to the callback only when Yes
 * was chosen. The interface exposes that same single method.
 */
using System;
using System.Windows;

namespace TortaliaSoftware.ContactsModule.Controllers
{
    public sealed class ConfirmationController : IConfirmationController
    {
        public void Show(string title, string message, Action<bool> callback)
        {
            // The box blocks until it closes, so the callback runs on the calling thread before
            // Show returns.
            MessageBoxResult result = MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            callback(result == MessageBoxResult.Yes); // callback indicating the result
        }
    }

    public interface IConfirmationController
    {
        void Show(string title, string message, Action<bool> callback);
    }
}
