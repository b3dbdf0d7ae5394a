// PlayerPrefs with the values encrypted, so the saved user data can't be edited on the device.
using UnityEngine;

public static class SecurityPlayerPrefs
{
	public static int GetInt( string key, int defaultValue = 0 )
	{
		string value = GetString( key, null );
		int ret;
		return ( value != null && int.TryParse( value, out ret ) ) ? ret : defaultValue;
	}

	public static void SetInt( string key, int value )
	{
		SetString( key, value.ToString() );
	}

	public static bool GetBool( string key, bool defaultValue = false )
	{
		return GetInt( key, defaultValue ? 1 : 0 ) == 1;
	}

	public static void SetBool( string key, bool value )
	{
		SetInt( key, value ? 1 : 0 );
	}

	// A missing or tampered value gives defaultValue.
	public static string GetString( string key, string defaultValue = "" )
	{
		if( PlayerPrefs.HasKey( key ) == false )
		{
			return defaultValue;
		}
		string value = Encrypt.AESDec( PlayerPrefs.GetString( key ) );
		return ( value != null ) ? value : defaultValue;
	}

	public static void SetString( string key, string value )
	{
		PlayerPrefs.SetString( key, Encrypt.AESEnc( value ) );
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
