/*
 * Contract for a clickable command with an optional drop-down, adding to ICommand a latched state,
 * a Windows Forms shortcut key and a SimpleMenuItemCollection of menu items.
 */
using System;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
    [Description("Command Container interface for simple commands.")]
    public interface ISimpleCommand:ICommand
    {
        [Description("Click event of the command.")]
        event EventHandler Click;
        [Description("DropDown event of the command.")]
        event EventHandler DropDown;

        /// <summary>
        /// The Click and DropDown raise methods take a sender, as in IListCommand, while the base
        /// ICommand raise methods take none.
        /// </summary>
        [Description("Raises the command's Click event.")]
        void RaiseClickEvent(object sender);
        [Description("Raises the DropDown event.")]
        void RaiseDropDownEvent(object sender);

        [Description("The latched flag for the command.")]
        bool Latched
        {
            get; set;
        }
        [Description("Gets or sets the shortcut key for the command.")]
        System.Windows.Forms.Shortcut Shortcut
        {
            get; set;
        }
        [Description("The menu item collection of values for this drop menu command.")]
        SimpleMenuItemCollection Values
        {
            get; set;
        }
    }
}
