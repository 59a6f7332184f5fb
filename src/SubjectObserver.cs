/// <summary>
/// A subject that observes other subjects: what it is notified of it passes on to its own
/// observers, with the subject that sent it.
/// </summary>
public class SubjectObserver : Subject, IObserver
{
    #region Unity methods

    /// <summary>
    /// Nothing to let go of here; a derived observer lets go of the subjects it observes.
    /// </summary>
    protected virtual void OnDestroy()
    {
    }

    #endregion

    #region IObserver

    public virtual void OnNotify(ISubject subject, object args)
    {
        NotifyObservers(args);
    }

    #endregion
}
