// The account area of the saved user data: device IDs the player signed in with, member number and log flag.
using UnityEngine;

public class UserAccount
{
	public string iOSUniqueID = string.Empty;
	public string androidUniqueID = string.Empty;
	public string facebookUniqueID = string.Empty;
	public int memberNo;			// given by the server when the user is created
	public bool isLogger = true;	// the server may turn action logs off at login

	public bool isFacebookId
	{
		get { return facebookUniqueID != string.Empty; }
	}

	public void Load()
	{
		iOSUniqueID = SecurityPlayerPrefs.GetString( "Account_iOS", string.Empty );
		androidUniqueID = SecurityPlayerPrefs.GetString( "Account_Android", string.Empty );
		facebookUniqueID = SecurityPlayerPrefs.GetString( "Account_Facebook", string.Empty );
		memberNo = SecurityPlayerPrefs.GetInt( "Account_MemberNo", 0 );
		isLogger = SecurityPlayerPrefs.GetBool( "Account_Logger", true );
	}

	public void Save()
	{
		SecurityPlayerPrefs.SetString( "Account_iOS", iOSUniqueID );
		SecurityPlayerPrefs.SetString( "Account_Android", androidUniqueID );
		SecurityPlayerPrefs.SetString( "Account_Facebook", facebookUniqueID );
		SecurityPlayerPrefs.SetInt( "Account_MemberNo", memberNo );
		SecurityPlayerPrefs.SetBool( "Account_Logger", isLogger );
	}

	public void Reset()
	{
		iOSUniqueID = string.Empty;
		androidUniqueID = string.Empty;
		facebookUniqueID = string.Empty;
		memberNo = 0;
		isLogger = true;
	}
}
