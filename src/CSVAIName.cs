/*
 * One row of AIName.csv: an AI player's nick name (string key for Const.StringKey) and country.
 */
public class CSVAIName {
	public int key;
	public int nickNameKey;
	public string countryCode;
}
