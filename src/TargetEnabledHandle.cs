/// <summary>
/// Chooses whether a target is disabled or destroyed.
/// </summary>
public enum TargetEnabledHandle
{
	Disable,
	Destroy
}
