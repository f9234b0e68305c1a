namespace Rentavel
{
	/// <summary>
	/// Runs GBCoroutines.
	/// </summary>
	public interface IGBCoroutineController
	{
		void StartCoroutine(GBCoroutine routine, GBCoroutineStartCycle cycle);
	}
}
