using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Briradex.DynamicRetail.Designer
{
    /// <summary>
    /// TouchButton下のコンテキストメニューをコピー、
    /// カスト、貼付け、削除を含めます。
    /// </summary>
    public class TouchBaseButton : Button
    {
        /// <summary>
        /// メニュー項目を実装するだけ。
        /// </summary>
        public void CreateContextMenu()
        {
            // Each call builds a new menu and replaces any existing one.
            ContextMenu contextMenu = new ContextMenu();

            MenuItem copyItem = new MenuItem();
            copyItem.Command = ApplicationCommands.Copy;
            copyItem.Icon = new Image { Source = General.FromDrawingImage(
                Properties.Resources.CopyHS) };
            // The command target is this button, so the commands reach this button rather than
            // whatever control currently has focus.
            copyItem.CommandTarget = this;
            contextMenu.Items.Add(copyItem);

            MenuItem cutItem = new MenuItem();
            cutItem.Command = ApplicationCommands.Cut;
            cutItem.Icon = new Image { Source = General.FromDrawingImage(
                Properties.Resources.CutHS) };
            cutItem.CommandTarget = this;
            contextMenu.Items.Add(cutItem);

            MenuItem pasteItem = new MenuItem();
            pasteItem.Command = ApplicationCommands.Paste;
            pasteItem.Icon = new Image { Source = General.FromDrawingImage(
                Properties.Resources.PasteHS) };
            pasteItem.CommandTarget = this;
            contextMenu.Items.Add(pasteItem);

            MenuItem deleteItem = new MenuItem();
            deleteItem.Command = ApplicationCommands.Delete;
            deleteItem.Icon = new Image { Source = General.FromDrawingImage(
                Properties.Resources.DeleteHS) };
            deleteItem.CommandTarget = this;
            contextMenu.Items.Add(deleteItem);

            this.ContextMenu = contextMenu;
        }
    }
}
