// Stand-in for Microsoft.Xaml.Behaviors.TriggerActionCollection (package Microsoft.Xaml.Behaviors.Wpf).
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Actions of one trigger; each action shares the trigger's host.
    /// </summary>
    public sealed class TriggerActionCollection : Collection<TriggerAction>
    {
        private DependencyObject _associatedObject;

        internal void Attach(DependencyObject associatedObject)
        {
            _associatedObject = associatedObject;
            foreach (var action in this)
                action.AssociatedObject = associatedObject;
        }

        protected override void InsertItem(int index, TriggerAction item)
        {
            // This stub sets the host without checking whether the action already belongs to
            // another trigger, unlike the library, which throws in that case.
            item.AssociatedObject = _associatedObject;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, TriggerAction item)
        {
            this[index].AssociatedObject = null;
            item.AssociatedObject = _associatedObject;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].AssociatedObject = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var action in this)
                action.AssociatedObject = null;
            base.ClearItems();
        }
    }
}
