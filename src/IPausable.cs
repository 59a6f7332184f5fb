/// <summary>
/// Something the PauseManager pauses and resumes with the game.
/// </summary>
public interface IPausable
{
    void OnPause();

    void OnResume();
}
