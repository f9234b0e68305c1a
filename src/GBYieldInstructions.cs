namespace Rentavel
{
	/// <summary>
	/// Values a GBCoroutine yields.
	/// </summary>
	public static class GBYieldInstructions
	{
		/// <summary>
		/// Go on at the next update.
		/// </summary>
		public static readonly object ContinueUpdate = new object();
	}
}
