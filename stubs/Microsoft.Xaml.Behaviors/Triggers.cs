// Stand-in for Microsoft.Xaml.Behaviors' triggers and actions (TriggerBase, EventTrigger,
// TriggerAction, InvokeCommandAction): an event of the element runs the trigger's actions.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TriggerBase : DependencyObject, IAttachedObject
    {
        private readonly TriggerActionCollection actions;

        protected TriggerBase()
        {
            actions = new TriggerActionCollection(this);
        }

        public DependencyObject AssociatedObject { get; private set; }

        /// <summary>The actions run each time the trigger fires.</summary>
        public TriggerActionCollection Actions => actions;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("A trigger can be attached to one object only.");
            }
            AssociatedObject = dependencyObject;
            if (dependencyObject != null)
            {
                OnAttached();
            }
        }

        public void Detach()
        {
            if (AssociatedObject != null)
            {
                OnDetaching();
                AssociatedObject = null;
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in actions)
            {
                action.CallInvoke(parameter);
            }
        }
    }

    /// <summary>Fires when the element raises the event named by EventName.</summary>
    public class EventTrigger : TriggerBase
    {
        private EventInfo subscribedEvent;
        private Delegate handler;

        public string EventName { get; set; } = "Loaded";

        protected override void OnAttached()
        {
            base.OnAttached();
            var source = AssociatedObject;
            var eventInfo = source.GetType().GetEvent(EventName);
            if (eventInfo == null)
            {
                throw new ArgumentException("Event " + EventName + " was not found on " + source.GetType().Name + ".");
            }
            var method = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
            eventInfo.AddEventHandler(source, handler);
            subscribedEvent = eventInfo;
        }

        protected override void OnDetaching()
        {
            if (subscribedEvent != null)
            {
                subscribedEvent.RemoveEventHandler(AssociatedObject, handler);
                subscribedEvent = null;
                handler = null;
            }
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }

    public abstract class TriggerAction : DependencyObject, IAttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (AssociatedObject != null && dependencyObject != AssociatedObject)
            {
                throw new InvalidOperationException("An action can be attached to one trigger only.");
            }
            AssociatedObject = dependencyObject;
        }

        public void Detach()
        {
            AssociatedObject = null;
        }

        internal void CallInvoke(object parameter)
        {
            if (AssociatedObject != null)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);
    }

    /// <summary>Runs Command with CommandParameter when it can execute.</summary>
    public sealed class InvokeCommandAction : TriggerAction
    {
        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }
    }
}
