// Stand-in for XAMLMarkupExtensions (not served): reads and writes of dependency properties from
// any thread, and a look-up up the element tree that asks again once the element is loaded.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace XAMLMarkupExtensions.Base
{
    /// <summary>Elements that found no value yet and wait to be loaded into a tree.</summary>
    public class ParentNotifiers
    {
        internal readonly Dictionary<DependencyObject, Delegate> Waiting =
            new Dictionary<DependencyObject, Delegate>();
    }

    public static class DependencyObjectExtensions
    {
        public static T GetValueSync<T>(this DependencyObject obj, DependencyProperty property)
        {
            if (obj.CheckAccess())
                return (T)obj.GetValue(property);
            return (T)obj.Dispatcher.Invoke((Delegate)new Func<object>(() => obj.GetValue(property)));
        }

        public static void SetValueSync<T>(this DependencyObject obj, DependencyProperty property, T value)
        {
            if (obj.CheckAccess())
                obj.SetValue(property, value);
            else
                obj.Dispatcher.Invoke((Delegate)new Action(() => obj.SetValue(property, value)));
        }

        /// <summary>
        /// The value of the property on the target or on its nearest parent that has one. When none has
        /// it and the target is not loaded yet, parentChangedAction is called once it is loaded.
        /// </summary>
        public static T GetValueOrRegisterParentNotifier<T>(this DependencyObject target, DependencyProperty property,
            Action<DependencyObject> parentChangedAction, ParentNotifiers parentNotifiers)
        {
            for (var obj = target; obj != null; obj = GetParent(obj))
            {
                var value = obj.GetValueSync<T>(property);
                if (!Equals(value, default(T)))
                    return value;
            }

            var element = target as FrameworkElement;
            lock (parentNotifiers.Waiting)
            {
                if (element != null && !element.IsLoaded && !parentNotifiers.Waiting.ContainsKey(target))
                {
                    RoutedEventHandler loaded = null;
                    loaded = (s, e) =>
                    {
                        element.Loaded -= loaded;
                        lock (parentNotifiers.Waiting)
                            parentNotifiers.Waiting.Remove(target);
                        parentChangedAction(target);
                    };
                    parentNotifiers.Waiting.Add(target, loaded);
                    element.Loaded += loaded;
                }
            }
            return default(T);
        }

        static DependencyObject GetParent(DependencyObject obj)
        {
            var parent = LogicalTreeHelper.GetParent(obj);
            if (parent == null && (obj is Visual || obj is Visual3D))
                parent = VisualTreeHelper.GetParent(obj);
            return parent;
        }
    }
}
