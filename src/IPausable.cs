/// <summary>
/// What stands still while the game's pause is on: told when the pause starts and ends.
/// </summary>
public interface IPausable
{
    void OnPause();

    void OnResume();
}
