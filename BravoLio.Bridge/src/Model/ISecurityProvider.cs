namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// Tells the workflow factory which licensed features it may build into a workflow.
    /// </summary>
    public interface ISecurityProvider
    {
        bool IsExternalFlashAvailable();
    }
}
