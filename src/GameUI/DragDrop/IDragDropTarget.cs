/*
 * Declares a single read-only boolean, dragTargetEnabled, for implementers to supply.
 */
namespace GameUI.DragDrop
{
    public interface IDragDropTarget
    {
        bool dragTargetEnabled { get; }
    }
}
