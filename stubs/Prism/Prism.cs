// Stand-in for Prism 4 (Microsoft.Practices.Prism), which is not served here: the members that the
// contacts module and its example shell call, doing their real work.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);

        /// <summary>
        /// The views of a region, each made by its registered factory the first time it is asked for.
        /// </summary>
        IEnumerable<object> GetViews(string regionName);
    }

    public class RegionManager : IRegionManager
    {
        private readonly Dictionary<string, List<Func<object>>> _factories = new Dictionary<string, List<Func<object>>>();
        private readonly Dictionary<Func<object>, object> _views = new Dictionary<Func<object>, object>();

        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            List<Func<object>> factories;
            if (!_factories.TryGetValue(regionName, out factories)) _factories[regionName] = factories = new List<Func<object>>();
            factories.Add(getContentDelegate);
            return this;
        }

        public IEnumerable<object> GetViews(string regionName)
        {
            List<Func<object>> factories;
            if (!_factories.TryGetValue(regionName, out factories)) return Enumerable.Empty<object>();
            return factories.Select(factory =>
            {
                object view;
                if (!_views.TryGetValue(factory, out view)) _views[factory] = view = factory();
                return view;
            }).ToList();
        }
    }
}

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing)) _events[typeof(TEventType)] = existing = new TEventType();
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    /// <summary>
    /// Publish calls each subscriber on the publisher's thread. Subscribers are held strongly,
    /// as the module asks for (keepSubscriberReferenceAlive true).
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// The keepSubscriberReferenceAlive argument is ignored, so a subscriber passed with false
        /// is still held strongly, unlike Prism, which then keeps only a weak reference to it.
        /// </summary>
        public void Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            lock (_subscribers) _subscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            List<Action<TPayload>> subscribers;
            lock (_subscribers) subscribers = _subscribers.ToList();
            foreach (Action<TPayload> action in subscribers) action(payload);
        }
    }
}

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if (executeMethod == null) throw new ArgumentNullException("executeMethod");
            if (canExecuteMethod == null) throw new ArgumentNullException("canExecuteMethod");
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecuteMethod();
        }

        public void Execute(object parameter)
        {
            _executeMethod();
        }

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Practices.Prism.ViewModel
{
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // A body that is not a member access fails here with InvalidCastException, and a field
            // or static property is accepted; Prism checks these cases and throws
            // ArgumentException for each.
            var member = (MemberExpression)propertyExpression.Body;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
