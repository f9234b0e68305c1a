/*
 * Holds one restored purchase as a product id and a quantity. The Amazon restore path creates each
 * with quantity 1.
 */
namespace Rentavel
{
public class GBRestoredProduct
{
    private string _productID = null;
    private int _quantity = 0;

    public GBRestoredProduct(string productID, int quantity)
    {
        this._productID = productID;
        this._productID = productID;
        this._quantity = quantity;
    }

    public string ProductID()
    {
        return this._productID;
    }

    public int Quantity()
    {
        return this._quantity;
    }
}
}
