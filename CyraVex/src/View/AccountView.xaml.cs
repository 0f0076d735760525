/*
 * Code-behind of the account page; it only loads its markup.
 */
using System.Windows.Controls;

namespace CyraVex.View;

public partial class AccountView : Page
{
    public AccountView() => InitializeComponent();
}
