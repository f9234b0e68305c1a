namespace Rentavel
{
	/// <summary>
	/// An item a GBPool hands out and takes back.
	/// </summary>
	public interface IGBPooledItem
	{
		void CheckoutFromPool();
		void ReturnToPool();
		bool IsPooled();
	}
}
