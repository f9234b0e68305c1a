/*
 * Holds the four strings of a test product, set once in the constructor and returned unchanged by
 * the IGBProduct accessors.
 */
namespace Rentavel
{
public class GBTestProduct : IGBProduct
{
    private string _id = null;
    private string _displayName = null;
    private string _displayDescription = null;
    private string _displayPrice = null;

	public GBTestProduct(string id, string displayName, string displayDescription, string displayPrice)
	{
        this._id = id;
        this._displayName = displayName;
        this._displayDescription = displayDescription;
        this._displayPrice = displayPrice;
	}

    public string ProductID()
    {
        return this._id;
    }

    public string DisplayPrice()
    {
        return this._displayPrice;
    }

    public string DisplayName()
    {
        return this._displayName;
    }

    public string DisplayDescription()
    {
        return this._displayDescription;
    }
}
}
