using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PrilaFens;

/// <summary>
/// Context menu for shapes; every item works through the main window's buttons and state.
/// </summary>
internal sealed class SelectionContextMenu : ContextMenu
{
    public SelectionContextMenu()
    {
        MenuItem menuItem1 = new MenuItem();
        menuItem1.Header = "Select";
        menuItem1.Click += SelectTool ;
        menuItem1.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Icons/selectArrow.png", UriKind.Relative)) };
        Items.Add(menuItem1);

        MenuItem menuItem2 = new MenuItem();
        menuItem2.Header = "Clear";
        menuItem2.Click += (b ,e) => { WinMain.winMainThis.btn_Delete.Click_(); };
        menuItem2.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Icons/selectEraser.png", UriKind.Relative)) };
        Items.Add(menuItem2);

        MenuItem menuItem3 = new MenuItem();
        menuItem3.Header = "Move And Align";
        menuItem3.Click += MoveShape;
        menuItem3.Icon =new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Icons/moveAlign.png", UriKind.Relative)) };
        Items.Add(menuItem3);

        MenuItem Reshape = new MenuItem();
        Reshape.Header = WinMain.winMainThis.btn_Reshape.Header;
        // Only switches into reshape mode when it is not already checked, so a second click does
        // not toggle it back off.
        Reshape.Click += (b, e) => { if (WinMain.winMainThis.btn_Reshape.IsChecked != true) { WinMain.winMainThis.btn_Reshape.IsChecked = true; WinMain.winMainThis.btn_Select_Reshape_Click(null, null); } };
        Reshape.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Icons/wand.png", UriKind.Relative)) };
        Items.Add(Reshape);
    }

    private void SelectTool(object b, RoutedEventArgs e)
    {
        // With no current level, the selection is cleared before leaving reshape mode.
        if (WinMain.building.CM.GetCurrentLevel() == null) WinMain.winMainThis.Button_Click_SelectClear();
        if (WinMain.IsInReshapeMode) WinMain.IsInReshapeMode = false;
    }

    private void MoveShape(object b, RoutedEventArgs e)
    {
        // Moving is skipped while the move button is disabled.
        if (WinMain.winMainThis.btn_Move.IsEnabled) WinMain.winMainThis.btn_Move.Click_();
    }
}
