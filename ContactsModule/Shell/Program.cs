using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace TortaliaSoftware.ContactsShell
{
    /// <summary>
    /// The host's part for the contacts module, and no more: the container, the module, and a
    /// window whose regions show the views that the module registers.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var container = new UnityContainer();
            var regionManager = new RegionManager();
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IRegionManager>(regionManager);
            container.Resolve<ContactsModule.ContactsModule>().Initialize();

            var window = new ShellWindow();
            foreach (string region in new[] { "ContactsRegion", "ContactDetailsRegion", "ContactHistoryRegion" })
            {
                ((ContentControl)window.FindName(region)).Content = regionManager.GetViews(region).FirstOrDefault();
            }
            new Application().Run(window);
        }
    }
}
