// Where the player is: the country code shown next to the nick name, taken from the device's region.
using System.Globalization;

public class GeoData
{
	private static GeoData m_inst = null;
	private string m_countryCode;

	public static GeoData Inst
	{
		get
		{
			if( m_inst == null )
			{
				m_inst = new GeoData();
			}
			return m_inst;
		}
	}

	public string countryCode
	{
		get
		{
			if( m_countryCode == null )
			{
				// The invariant region (no country set) gives "IV"; "US" stands in then.
				string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
				m_countryCode = ( code.Length == 2 && code != "IV" ) ? code : "US";
			}
			return m_countryCode;
		}
	}
}
