/*
 * Provides an attached property that works on a ListBox: once the box loads, it subscribes to the
 * items collection. Each added item is then scrolled into view and the selection moves to index 0.
 * The flag's value is kept in the ListBox's Tag and read back at load time.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.Behavior
{
    public class AutoScrollBehavior
    {
        #region Property
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled", typeof(bool), typeof(AutoScrollBehavior), new PropertyMetadata(false, OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }
        #endregion
        #region Listener

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ListBox listBox)
            {
                // Tag is overwritten with the flag. Each change of the property adds another
                // Loaded subscription, and a false value still subscribes but is ignored at load.
                listBox.Tag = e.NewValue;
                listBox.Loaded += ListBox_Loaded;
            }
        }

        private static void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ListBox listBox)
            {
                if ((bool)listBox.Tag && listBox.ItemsSource != null)
                {
                    ((System.Collections.ObjectModel.ObservableCollection<string>)listBox.ItemsSource).CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler((s, args) =>
                    {
                        if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                        {
                            // Only the first new item is scrolled to, even when several are added
                            // at once. SelectedIndex 0 selects the first item in the list, not the
                            // added one.
                            listBox.ScrollIntoView(args.NewItems[0]);
                            listBox.SelectedIndex = 0;
                        }
                    });
                }
            }
        }
        #endregion
    }
}
