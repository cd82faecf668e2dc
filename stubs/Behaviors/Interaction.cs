// Stand-in for Microsoft.Xaml.Behaviors.Interaction (package Microsoft.Xaml.Behaviors.Wpf): the
// attached Triggers collection.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Holds the triggers attached to an object. XAML has no setter to call, so it asks GetTriggers
    /// for the collection and adds each trigger to it.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>
        /// The triggers of obj, created and attached to obj on first use.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                triggers.Attach(obj);
                obj.SetValue(TriggersProperty, triggers);
            }

            return triggers;
        }
    }
}
