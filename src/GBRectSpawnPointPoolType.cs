/*
 * Two layouts for a rect spawn point pool: Continuous or Grid.
 */
namespace Rentavel
{
	public enum GBRectSpawnPointPoolType
	{
		Continuous,
		Grid
	}
}
