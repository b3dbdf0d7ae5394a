// Misc local settings of the saved user data: new-skill badge, last PvP mode, start guide and rating prompt state.
public class UserStuff
{
	public bool isNewSkill;
	/// <summary>
	/// Holds the int value of a GameSlotType.SlotType; Load and Reset both fall back to FFA2.
	/// </summary>
	public int lastPVPMode;
	public bool showFFAStartGuide;
	public bool showRatingIgnore;
	public int showRatingTime;

	/// <summary>
	/// Each key falls back to the value Reset sets, so a device with no stored keys loads the reset
	/// state.
	/// </summary>
	public void Load()
	{
		isNewSkill = SecurityPlayerPrefs.GetBool( "Stuff_NewSkill", false );
		lastPVPMode = SecurityPlayerPrefs.GetInt( "Stuff_LastPVPMode", (int)GameSlotType.SlotType.FFA2 );
		showFFAStartGuide = SecurityPlayerPrefs.GetBool( "Stuff_FFAStartGuide", false );
		showRatingIgnore = SecurityPlayerPrefs.GetBool( "Stuff_RatingIgnore", false );
		showRatingTime = SecurityPlayerPrefs.GetInt( "Stuff_RatingTime", 0 );
	}

	/// <summary>
	/// Writes the five keys Load reads, then calls SecurityPlayerPrefs.Save(), which UserStage.Save
	/// does not call.
	/// </summary>
	public void Save()
	{
		SecurityPlayerPrefs.SetBool( "Stuff_NewSkill", isNewSkill );
		SecurityPlayerPrefs.SetInt( "Stuff_LastPVPMode", lastPVPMode );
		SecurityPlayerPrefs.SetBool( "Stuff_FFAStartGuide", showFFAStartGuide );
		SecurityPlayerPrefs.SetBool( "Stuff_RatingIgnore", showRatingIgnore );
		SecurityPlayerPrefs.SetInt( "Stuff_RatingTime", showRatingTime );
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// Changes the fields in memory only; the stored keys keep their values until Save runs.
	/// </summary>
	public void Reset()
	{
		isNewSkill = false;
		lastPVPMode = (int)GameSlotType.SlotType.FFA2;
		showFFAStartGuide = false;
		showRatingIgnore = false;
		showRatingTime = 0;
	}
}
