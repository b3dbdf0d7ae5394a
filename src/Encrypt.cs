// AES for the web API's packed post field "a" and for the values SecurityPlayerPrefs keeps on the device.
using System;
using System.Security.Cryptography;
using System.Text;

public static class Encrypt
{
	private static readonly byte[] m_key = Encoding.UTF8.GetBytes( "gamepvp-userdata-aes-key-32bytes" );
	private static readonly byte[] m_iv = Encoding.UTF8.GetBytes( "gamepvp-iv-16byt" );

	public static string AESEnc( string plain )
	{
		using( Aes aes = Aes.Create() )
		{
			aes.Key = m_key;
			byte[] data = Encoding.UTF8.GetBytes( plain );
			return Convert.ToBase64String( aes.EncryptCbc( data, m_iv ) );
		}
	}

	// Text that is not our cipher gives null.
	public static string AESDec( string cipher )
	{
		try
		{
			using( Aes aes = Aes.Create() )
			{
				aes.Key = m_key;
				return Encoding.UTF8.GetString( aes.DecryptCbc( Convert.FromBase64String( cipher ), m_iv ) );
			}
		}
		catch( Exception )
		{
			return null;
		}
	}
}
