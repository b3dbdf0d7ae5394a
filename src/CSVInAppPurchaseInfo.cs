/*
 * An in-app purchase product: the game's key and the store's product id.
 */
public class CSVInAppPurchaseInfo {
	public int key;
	public string googleKey;
}
