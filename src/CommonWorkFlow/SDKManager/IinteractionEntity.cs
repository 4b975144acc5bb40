namespace CommonWorkFlow.SDKManager
{
    /// <summary>
    /// Marks the SDK message handler; nothing calls through it.
    /// </summary>
    public interface IinteractionEntity
    {
    }
}
