// Stand-in for Microsoft.Xaml.Behaviors.TriggerBase (package Microsoft.Xaml.Behaviors.Wpf).
using System.Windows;
using System.Windows.Markup;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A trigger attached to a host object; when it fires it invokes its actions in order.
    /// </summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : DependencyObject
    {
        protected TriggerBase()
        {
            Actions = new TriggerActionCollection();
        }

        public DependencyObject AssociatedObject { get; private set; }

        public TriggerActionCollection Actions { get; }

        internal void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            Actions.Attach(associatedObject);
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            Actions.Attach(null);
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        /// <summary>
        /// Runs every action with the given parameter (for an event trigger, the event arguments).
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
                action.Invoke(parameter);
        }
    }
}
