namespace Rentavel
{
	/// <summary>
	/// What an empty pool does on checkout.
	/// </summary>
	public enum GBPoolEmptyAction
	{
		ReturnNull,
		Recycle,
		Error
	}
}
