// The event area of the saved user data: today's quest progress and rewards, and the daily attendance reward.
using System.Collections.Generic;
using System.Xml;

public class UserEvent
{
	private const int QuestGoal = 1;		// a daily quest is done after one counted action

	private bool m_isModified;
	private int m_questDate;
	private Dictionary<int, int> m_questCount = new Dictionary<int, int>();	// progress per quest type
	private List<int> m_questRewarded = new List<int>();						// quest types already rewarded today
	private int m_attendDate;													// last day the attendance reward was taken

	public bool isModified { get { return m_isModified; } }

	public void AddQuest( Const.QuestType questType, int addCount, int param00, int param01, int param02, int param03 )
	{
		CheckTodayDateForQuest();
		int count;
		m_questCount.TryGetValue( (int)questType, out count );
		m_questCount[ (int)questType ] = count + addCount;
		SetModified();
	}

	// A new UTC day starts the daily quests over.
	public void CheckTodayDateForQuest()
	{
		int today = Help.GetTodayDateUtc();
		if( m_questDate != today )
		{
			m_questDate = today;
			m_questCount.Clear();
			m_questRewarded.Clear();
			SetModified();
		}
	}

	public int GetEnableQuestRewardCount()
	{
		int count = 0;
		foreach( KeyValuePair<int, int> quest in m_questCount )
		{
			if( quest.Value >= QuestGoal && m_questRewarded.Contains( quest.Key ) == false )
			{
				count++;
			}
		}
		return count;
	}

	public void SetQuestRewarded( Const.QuestType questType )
	{
		m_questRewarded.Add( (int)questType );
		SetModified();
	}

	public bool IsEnableAttendReward()
	{
		return m_attendDate != Help.GetTodayDateUtc();
	}

	public void SetAttendRewarded()
	{
		m_attendDate = Help.GetTodayDateUtc();
		SetModified();
	}

	// The event area as saveuserdata.php carries it.
	public void AddFields( Post post )
	{
		post.AddField( "questdate", m_questDate );
		post.AddField( "quest", QuestEntries() );
		post.AddField( "questrewarded", string.Join( ",", m_questRewarded ) );
		post.AddField( "attenddate", m_attendDate );
	}

	// "type:count" per quest, comma separated.
	private string QuestEntries()
	{
		List<string> entries = new List<string>();
		foreach( KeyValuePair<int, int> quest in m_questCount )
		{
			entries.Add( quest.Key + ":" + quest.Value );
		}
		return string.Join( ",", entries );
	}

	// The values saveuserdata.php stored, as the login after a reset brings them back.
	public void SetByServer( XmlDocument xml )
	{
		Set( xml.GetInnerValue( "response/userdata/questdate" ).ToInt(), xml.GetInnerValue( "response/userdata/quest" ),
			xml.GetInnerValue( "response/userdata/questrewarded" ), xml.GetInnerValue( "response/userdata/attenddate" ).ToInt() );
	}

	private void Set( int questDate, string quest, string questRewarded, int attendDate )
	{
		Reset();
		m_questDate = questDate;
		foreach( string entry in quest.Split( ',', System.StringSplitOptions.RemoveEmptyEntries ) )
		{
			string[] part = entry.Split( ':' );
			m_questCount[ part[ 0 ].ToInt() ] = part[ 1 ].ToInt();
		}
		foreach( string entry in questRewarded.Split( ',', System.StringSplitOptions.RemoveEmptyEntries ) )
		{
			m_questRewarded.Add( entry.ToInt() );
		}
		m_attendDate = attendDate;
	}

	public void Load()
	{
		Set( SecurityPlayerPrefs.GetInt( "Event_QuestDate", 0 ), SecurityPlayerPrefs.GetString( "Event_Quest", string.Empty ),
			SecurityPlayerPrefs.GetString( "Event_QuestRewarded", string.Empty ), SecurityPlayerPrefs.GetInt( "Event_AttendDate", 0 ) );
		m_isModified = SecurityPlayerPrefs.GetBool( "Event_Modified", false );
	}

	public void Save()
	{
		SecurityPlayerPrefs.SetInt( "Event_QuestDate", m_questDate );
		SecurityPlayerPrefs.SetString( "Event_Quest", QuestEntries() );
		SecurityPlayerPrefs.SetString( "Event_QuestRewarded", string.Join( ",", m_questRewarded ) );
		SecurityPlayerPrefs.SetInt( "Event_AttendDate", m_attendDate );
		SecurityPlayerPrefs.SetBool( "Event_Modified", m_isModified );
	}

	public void Reset()
	{
		m_questDate = 0;
		m_questCount.Clear();
		m_questRewarded.Clear();
		m_attendDate = 0;
		m_isModified = false;
	}

	public void SetModified()
	{
		m_isModified = true;
	}

	public void ClearModified()
	{
		m_isModified = false;
	}
}
