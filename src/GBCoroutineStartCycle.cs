namespace Rentavel
{
	/// <summary>
	/// The cycle a coroutine is stepped in.
	/// </summary>
	public enum GBCoroutineStartCycle
	{
		Update
	}
}
