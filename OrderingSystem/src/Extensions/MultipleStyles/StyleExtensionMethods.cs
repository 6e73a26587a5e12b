/*
 * Merges one WPF Style into another in place: style2's BasedOn chain is merged first, then its
 * setters and triggers are appended and its resources copied over style1's.
 */
using System;
using System.Windows;

namespace OrderingSystem.Extensions.MultipleStyles
{
    /// <summary>
    /// Represents a class that merge the extensions
    /// </summary>
    public static class StyleExtensionMethods
    {
        /// <summary>
        /// Merges the specified style1.
        /// </summary>
        /// <param name="style1">The style1.</param>
        /// <param name="style2">The style2.</param>
        public static void Merge(this Style style1, Style style2)
        {
            if (style1 == null)
            {
                throw new ArgumentNullException(nameof(style1));
            }

            if (style2 == null)
            {
                throw new ArgumentNullException(nameof(style2));
            }

            // The target type is only narrowed, e.g. style1 on Control and style2 on Button makes
            // style1 a Button style; otherwise it is left unchanged.
            if (style1.TargetType.IsAssignableFrom(style2.TargetType))
            {
                style1.TargetType = style2.TargetType;
            }

            if (style2.BasedOn != null)
            {
                // The base style is merged before style2's own setters, so they are added after
                // the inherited ones.
                style1.Merge(style2.BasedOn);
            }

            foreach (var setter in style2.Setters)
            {
                style1.Setters.Add(setter);
            }

            foreach (var trigger in style2.Triggers)
            {
                style1.Triggers.Add(trigger);
            }

            foreach (var key in style2.Resources.Keys)
            {
                // On a duplicate key, style2's resource replaces style1's.
                style1.Resources[key] = style2.Resources[key];
            }
        }
    }
}
