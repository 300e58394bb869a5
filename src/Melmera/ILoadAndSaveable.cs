namespace Melmera {
	/// <summary>
	/// Marks what loads and saves its own data; each does so privately, so no member is declared.
	/// </summary>
	public interface ILoadAndSaveable
	{
	}
}
