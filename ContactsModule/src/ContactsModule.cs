/*
 * Sets up the contacts module in Prism: it registers the repository, the confirmation controller
 * and three view models as container singletons, resolves two controllers, and attaches three
 * views to named regions. Because the view models are singletons, the chain built from them shares
 * one set of instances: ContactDetailsViewModel subscribes to the single ContactsViewModel, and
 * ContactHistoryListViewModel subscribes to the single ContactDetailsViewModel.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using TortaliaSoftware.ContactsModule.Controllers;
using TortaliaSoftware.ContactsModule.DataAccess;
using TortaliaSoftware.ContactsModule.ViewModels;
using TortaliaSoftware.ContactsModule.Views;

namespace TortaliaSoftware.ContactsModule
{
    public sealed class ContactsModule : IModule
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;
        private EditContactDetailsController _editContactDetailsController;
        private EditContactHistoryController _editContactHistoryController;

        public ContactsModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // ContainerControlledLifetimeManager keeps one instance per container; with transient
            // view models, each view and each dependent view model would get its own copy, and
            // events raised by one would not reach the others.
            _container.RegisterType<IRepository, Repository>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IConfirmationController, ConfirmationController>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IContactsViewModel, ContactsViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IContactDetailsViewModel, ContactDetailsViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IContactHistoryListViewModel, ContactHistoryListViewModel>(new ContainerControlledLifetimeManager());
                      
            // controllers 
            _editContactDetailsController = _container.Resolve<EditContactDetailsController>();
            // The registrations must come before these resolves, so that any of the interfaces
            // above that the controllers take are served as the shared singletons; the fields keep
            // both controllers referenced for as long as the module is.
            _editContactHistoryController = _container.Resolve<EditContactHistoryController>();

            // views
            _regionManager.RegisterViewWithRegion("ContactsRegion", () => _container.Resolve<ContactsView>());
            // Prism calls each factory when it fills the region; Unity picks the view constructor
            // that takes the view model interface and serves the singleton registered above.
            _regionManager.RegisterViewWithRegion("ContactDetailsRegion", () => _container.Resolve<ContactDetailsView>());
            _regionManager.RegisterViewWithRegion("ContactHistoryRegion", () => _container.Resolve<ContactHistoryView>());                        
        }

        
    }
}
