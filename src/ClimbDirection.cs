/// <summary>
/// The side that ClimbDetector probes for more wall.
/// </summary>
public enum ClimbDirection { Up, Right, Left }
