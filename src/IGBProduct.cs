/*
 * A store product's ID, with its display price, name and description.
 */
namespace Rentavel
{
	public interface IGBProduct
	{
		string ProductID();
		string DisplayPrice();
		string DisplayName();
		string DisplayDescription();
	}
}
