namespace CommonWorkFlow.SDKManager
{
    /// <summary>
    /// Marks the SDK supervisor; nothing calls through it.
    /// </summary>
    public interface ISupervisorCore
    {
    }
}
