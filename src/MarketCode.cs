// Store the build is sold in; NetworkManager reports it as int (Market).
public enum MarketCode
{
	GOOGLE,
	APPLE,
	CHINA,
}
