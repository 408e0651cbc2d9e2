namespace Brasavia.Mobile.App.Common.Controls.List
{
    /// <summary>
    /// Payload of ChangeItemState: the row and the state asked for.
    /// </summary>
    public class PickableListItemState
    {
        public PickableListItemState(int rowIndex, bool state)
        {
            RowIndex = rowIndex;
            State = state;
        }

        public int RowIndex { get; }

        public bool State { get; }
    }
}
