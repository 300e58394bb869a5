/*
 * Chooses whether data is saved nowhere or saved locally.
 */
namespace Melmera {
	public enum DataSaveLocation
	{
		NONE,
		LOCAL
	}
}
