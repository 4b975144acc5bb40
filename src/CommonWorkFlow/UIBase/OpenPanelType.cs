/*
 * Four named modes for opening a panel, with enum values 0 to 3 in this order.
 */
namespace CommonWorkFlow.UIBase
{
    public enum OpenPanelType
    {
        Open_Mul,
        Open_Single,
        Open_Single_WithFunction,
        Open_NotDisable
    }
}
