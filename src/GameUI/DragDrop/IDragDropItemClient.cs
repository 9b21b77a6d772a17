/*
 * Declares a single read-only boolean, allowDragDrop, for implementers to supply.
 */
namespace GameUI.DragDrop
{
    public interface IDragDropItemClient
    {
        bool allowDragDrop { get; }
    }
}
