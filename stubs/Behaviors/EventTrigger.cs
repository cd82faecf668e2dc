// Stand-in for Microsoft.Xaml.Behaviors.EventTrigger (package Microsoft.Xaml.Behaviors.Wpf).
using System;
using System.Reflection;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Fires when the host raises the event named by EventName (a CLR event of the host's type whose
    /// handler takes a sender and EventArgs or a subclass), passing the event arguments to the actions.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        private string _eventName;
        private EventInfo _event;
        private Delegate _handler;

        public EventTrigger()
        {
        }

        public string EventName
        {
            get => _eventName;
            set
            {
                // XAML may set the name before or after the trigger joins its host.
                Unsubscribe();
                _eventName = value;
                Subscribe();
            }
        }

        protected override void OnAttached()
        {
            Subscribe();
        }

        protected override void OnDetaching()
        {
            Unsubscribe();
        }

        private void Subscribe()
        {
            if (AssociatedObject == null || string.IsNullOrEmpty(_eventName))
                return;

            var eventInfo = AssociatedObject.GetType().GetEvent(_eventName);
            if (eventInfo == null)
                throw new ArgumentException(
                    $"{AssociatedObject.GetType().Name} has no event named {_eventName}.", nameof(EventName));

            var method = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
            _event = eventInfo;
            _event.AddEventHandler(AssociatedObject, _handler);
        }

        private void Unsubscribe()
        {
            if (_event == null)
                return;

            _event.RemoveEventHandler(AssociatedObject, _handler);
            _event = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
