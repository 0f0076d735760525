/*
 * Code-behind of the Apple sign-in page; it only loads its markup.
 */
using System.Windows.Controls;

namespace CyraVex.View;

public partial class AppleAuthView : Page
{
    public AppleAuthView() => InitializeComponent();
}
