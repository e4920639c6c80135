/*
 * Defines the attached bool property IsBasicHidden, which defaults to false; setting it to true on
 * a UI element collapses that element.
 */
using System.Windows;
using System.Windows.Controls;

namespace ExecPad
{
	internal static class BasicDepProperty
	{
		public static readonly DependencyProperty IsBasicHiddenProperty = DependencyProperty.RegisterAttached("IsBasicHidden", typeof(bool), typeof(BasicDepProperty), new UIPropertyMetadata(false, OnIsBasicHiddenChanged));

		public static bool GetIsBasicHidden(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsBasicHiddenProperty);
		}

		public static void SetIsBasicHidden(DependencyObject obj, bool value)
		{
			obj.SetValue(IsBasicHiddenProperty, value);
		}
		private static void OnIsBasicHiddenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			UIElement uie = sender as UIElement;
			if (null != uie)
			{
                // Only a true value has an effect; setting false leaves Visibility as it is.
                if (e.NewValue != null && ((bool)e.NewValue))
                {
                    uie.Visibility = Visibility.Collapsed;
                }
			}
		}
	}
}
