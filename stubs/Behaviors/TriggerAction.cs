// Stand-in for Microsoft.Xaml.Behaviors.TriggerAction (package Microsoft.Xaml.Behaviors.Wpf).
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Something a trigger does when it fires.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        public DependencyObject AssociatedObject { get; internal set; }

        protected internal abstract void Invoke(object parameter);
    }
}
