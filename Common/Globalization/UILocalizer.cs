using System.Windows;

namespace Common.Globalization
{
    /// <summary>
    /// Holds the localized texts object in an inherited attached property, so every element below
    /// the one it is set on reads its texts from there and sees a new set as soon as it is set.
    /// </summary>
    public static class UILocalizer
    {
        #region Dependency Properties

        public static readonly DependencyProperty LocalizedResourcesContainerProperty =
            DependencyProperty.RegisterAttached("LocalizedResourcesContainer", typeof(object), typeof(UILocalizer),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetLocalizedResourcesContainer(DependencyObject element, object value)
        {
            element.SetValue(LocalizedResourcesContainerProperty, value);
        }

        #endregion // Dependency Properties
    }
}
