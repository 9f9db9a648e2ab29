/// <summary>
/// The host runs the rules (alone in single player); a client shows what the host sends.
/// </summary>
public enum ProcessMode
{
    SinglePlayerOrMultiplayerHost,
    MultiplayerClient
}
