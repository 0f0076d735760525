/*
 * Keeps two kill switch toggle buttons as an exclusive pair. Checking one unchecks the other, and
 * unchecking one while the other is off checks the other again. The result is that exactly one
 * stays checked, with a null IsChecked treated as off.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyraVex.View;

public partial class SettingView : Page
{
    public SettingView()
    {
        InitializeComponent();
    }

    private void KillSwitchBtn_off_Checked(object sender, RoutedEventArgs e)
    {
        this.KillSwitchBtn_on.IsChecked = false;
    }

    private void KillSwitchBtn_off_Unchecked(object sender, RoutedEventArgs e)
    {
        // When on was just checked, off being unchecked finds on already true and does nothing,
        // which keeps the handlers from looping.
        if (this.KillSwitchBtn_on.IsChecked == null || !(bool)this.KillSwitchBtn_on.IsChecked)
        {
            this.KillSwitchBtn_on.IsChecked = true;
        }
    }

    private void KillSwitchBtn_on_Checked(object sender, RoutedEventArgs e)
    {
        this.KillSwitchBtn_off.IsChecked = false;
    }

    private void KillSwitchBtn_on_Unchecked(object sender, RoutedEventArgs e)
    {
        if (this.KillSwitchBtn_off.IsChecked == null || !(bool)this.KillSwitchBtn_off.IsChecked)
        {
            this.KillSwitchBtn_off.IsChecked = true;
        }
    }
}
