/*
 * The game's strings by key ("Str" + number, see Const.StringKey), read from the data file
 * Data/Strings.csv (lines of key,text; the text may hold commas and {0}-style parameters).
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ExLocalization
{
	public enum Language
	{
		Invalid = -1,
		English,
		ChineseSimplified,
	}

	private static ExLocalization m_instance = null;

	private Dictionary<string, string> m_strings = new Dictionary<string, string>();
	private Language m_currentLanguage = Language.English;

	public static ExLocalization Instance
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = new ExLocalization();
				m_instance.Load( Path.Combine( Application.dataPath, "Data", "Strings.csv" ) );
			}
			return m_instance;
		}
	}

	public Language CurrentLanguage
	{
		get { return m_currentLanguage; }
		set { m_currentLanguage = value; }
	}

	private void Load( string path )
	{
		string[] lines = File.ReadAllLines( path );
		for( int i=1; i<lines.Length; i++ )
		{
			int comma = lines[i].IndexOf( ',' );
			if( comma > 0 )
				m_strings[ lines[i].Substring( 0, comma ) ] = lines[i].Substring( comma+1 );
		}
	}

	/// <summary>
	/// An unknown key comes back as itself.
	/// </summary>
	public string GetString( string key )
	{
		string text;
		if( m_strings.TryGetValue( key, out text ) )
			return text;
		return key;
	}
}
