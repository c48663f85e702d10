using System;

/// <summary>
/// The managed copy of the config that LoadConfig parses. Nothing reads its members yet, so it has none.
/// </summary>
[Serializable]
public class IvoryConfig
{
}
