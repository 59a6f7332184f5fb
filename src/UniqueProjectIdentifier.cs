/// <summary>
/// Names this build among the projects that share the code; configuration files made for one
/// project carry it in their names.
/// </summary>
public static class UniqueProjectIdentifier
{
    /// <summary>
    /// Empty when the build is not one of several projects.
    /// </summary>
    public static string GlobalIdentifier { get; set; } = string.Empty;
}
