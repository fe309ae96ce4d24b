// Stand-in for HandyControl, written from the program's uses: routed event data that carries
// one value (Info), e.g. the new value of a NumericUpDown.
using System;
using System.Windows;

namespace HandyControl.Data
{
    public class FunctionEventArgs<T> : RoutedEventArgs
    {
        public FunctionEventArgs(RoutedEvent routedEvent, object source, T info) : base(routedEvent, source)
        {
            Info = info;
        }

        public T Info { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((EventHandler<FunctionEventArgs<T>>)genericHandler)(genericTarget, this);
        }
    }
}
