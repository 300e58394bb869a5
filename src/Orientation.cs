/// <summary>
/// Names the two ways a screen can be held.
/// </summary>
public enum Orientation
{
	Portrait,
	Landscape
}
