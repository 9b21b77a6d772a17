/*
 * Declares two members: one taking an integer order, one parameterless report.
 */
namespace GameUI.DragDrop
{
    public interface IDragDropReorderClient
    {
        void SetOrder(int order);
        void ReportOrderChanged();
    }
}
