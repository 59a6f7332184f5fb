namespace NorleRia.Flow
{
    /// <summary>
    /// A state of a FlowContext.
    /// </summary>
    public class FlowState : State
    {
    }
}
