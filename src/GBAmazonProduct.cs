/*
 * Wraps an AmazonItem as an IGBProduct; each accessor returns the matching field of the wrapped
 * item (sku, price, title, description) unchanged.
 */
namespace Rentavel
{
public class GBAmazonProduct : IGBProduct
{
	public GBAmazonProduct(AmazonItem peer)
	{
        this.Peer = peer;
	}

    private AmazonItem Peer { get; set; }

    public string ProductID()
    {
        return this.Peer.sku;
    }

    public string DisplayPrice()
    {
        return this.Peer.price;
    }

    public string DisplayName()
    {
        return this.Peer.title;
    }

    public string DisplayDescription()
    {
        return this.Peer.description;
    }
}
}
