/// <summary>
/// A store connection as the game's billing managers offer it: Initialize with the store key and
/// the skus to know, then purchase, consume and query the inventory; the answers come back
/// through the manager's events.
/// </summary>
public interface IInAppPurchaseManager
{
	void Initialize(string key, string[] skus);

	void Consume(string sku);

	void Purchase(string sku);

	void QueryInventory(string[] skus);
}
