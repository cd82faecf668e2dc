// Stand-in for Microsoft.Xaml.Behaviors.TriggerCollection (package Microsoft.Xaml.Behaviors.Wpf).
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Triggers of one host object; each trigger added is attached to that host.
    /// </summary>
    public sealed class TriggerCollection : Collection<TriggerBase>
    {
        private DependencyObject _associatedObject;

        internal void Attach(DependencyObject associatedObject)
        {
            _associatedObject = associatedObject;
            foreach (var trigger in this)
                trigger.Attach(associatedObject);
        }

        protected override void InsertItem(int index, TriggerBase item)
        {
            base.InsertItem(index, item);
            if (_associatedObject != null)
                item.Attach(_associatedObject);
        }

        protected override void SetItem(int index, TriggerBase item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            if (_associatedObject != null)
                item.Attach(_associatedObject);
        }

        protected override void RemoveItem(int index)
        {
            // Detaches even with no host, so OnDetaching may run without OnAttached; the library
            // detaches only triggers that have an associated object.
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var trigger in this)
                trigger.Detach();
            base.ClearItems();
        }
    }
}
