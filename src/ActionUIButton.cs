/// <summary>
/// A button that triggers a flow action when it fires.
/// </summary>
public class ActionUIButton : UIButton
{
    #region Fields

    /// <summary>
    /// The flow action the button triggers.
    /// </summary>
    public string m_ActionKey;

    #endregion

    #region Unity methods

    private void Awake()
    {
        ButtonFiredResponse += OnFired;
    }

    #endregion

    #region Private methods

    private void OnFired()
    {
        FlowManager.Instance.TriggerAction(m_ActionKey);
    }

    #endregion
}
