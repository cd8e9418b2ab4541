/// <summary>
/// Why the end panel opens: the hero died, the hero died during a mission, or the mission failed.
/// </summary>
public enum EndType { HeroDeath, MissionDeath, MissionFailed }
