/// <summary>
/// Displayed log lines also go to standard error; Silent ones only to the log file.
/// </summary>
public enum Verbosity
{
    Displayed,
    Silent
}
