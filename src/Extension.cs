// The game's extension methods on BCL and NGUI types: XML reads, int parsing and label formatting.
using System.Collections.Generic;
using System.Xml;

public static class Extension
{
	// A label's first text is kept as its format ("{0}/{1}"), so each SetParam refills the same format.
	private static Dictionary<UILabel, string> m_labelFormat = new Dictionary<UILabel, string>();

	public static string GetInnerValue( this XmlDocument xml, string path )
	{
		XmlNode node = xml.SelectSingleNode( path );
		return ( node != null ) ? node.InnerText : string.Empty;
	}

	public static string GetAttrValue( this XmlNode node, string name )
	{
		XmlAttribute attr = ( node.Attributes != null ) ? node.Attributes[ name ] : null;
		return ( attr != null ) ? attr.Value : string.Empty;
	}

	// Empty or not a number gives 0.
	public static int ToInt( this string value )
	{
		int ret;
		return int.TryParse( value, out ret ) ? ret : 0;
	}

	public static void SetParam( this UILabel label, params int[] values )
	{
		string format;
		if( m_labelFormat.TryGetValue( label, out format ) == false )
		{
			format = label.text;
			m_labelFormat[ label ] = format;
		}

		object[] args = new object[ values.Length ];
		for( int ii = 0; ii < values.Length; ii++ )
		{
			args[ ii ] = values[ ii ];
		}
		label.text = string.Format( format, args );
	}
}
