using System;

/// <summary>
/// Thrown on purpose (to test error handling), so handlers can tell it from a real fault.
/// </summary>
public class IntentionallyCausedException : Exception
{
}
