using System;

namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// Context menu actions reported to the host as int; the values run from 0 to 4 in declaration
    /// order.
    /// </summary>
    public enum PosButtonActions
    {
        CutButton,
        DeleteButton,
        PasteButton,
        NewButton,
        Properties
    }

    /// <summary>
    /// Carries a table row and column to the host: a button-column click, a selection change or a
    /// double-click.
    /// </summary>
    [Serializable]
    public class ActionButtonEventArgs : EventArgs
    {
        /// <summary>Gets the row index, -1 when no row is selected.</summary>
        public int Row { get; private set; }

        /// <summary>Gets the button column, -1 when there is none.</summary>
        public int Column { get; private set; }

        /// <summary>Gets whether the row was confirmed (double-clicked) rather than only selected.</summary>
        public bool Return { get; private set; }

        public ActionButtonEventArgs(int row, int column, bool isReturn)
        {
            this.Row = row;
            this.Column = column;
            this.Return = isReturn;
        }
    }

    /// <summary>
    /// Carries the name and text of a fact box input field the user has confirmed.
    /// </summary>
    [Serializable]
    public class ValidateFieldEventArgs : EventArgs
    {
        public string FieldName { get; private set; }
        public string Value { get; private set; }

        public ValidateFieldEventArgs(string fieldName, string value)
        {
            this.FieldName = fieldName;
            this.Value = value;
        }
    }

    /// <summary>
    /// Carries a context menu action (a PosButtonActions value) and the touch button it concerns,
    /// -1 for a button not yet on a page.
    /// </summary>
    [Serializable]
    public class ContextMenuClickEventArgs : EventArgs
    {
        public int Action { get; private set; }
        public int ButtonIndex { get; private set; }
        public int PageIndex { get; private set; }
        public int FieldId { get; private set; }

        public ContextMenuClickEventArgs(int action, int buttonIndex, int pageIndex, int fieldId)
        {
            this.Action = action;
            this.ButtonIndex = buttonIndex;
            this.PageIndex = pageIndex;
            this.FieldId = fieldId;
        }
    }
}
