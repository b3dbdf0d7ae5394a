// The stage area of the saved user data: the best game point (stars) of each played stage, with pending server saves.
using System.Collections.Generic;
using System.Xml;

public class UserStage
{
	private SortedDictionary<int, StageData> m_stage = new SortedDictionary<int, StageData>();

	public bool isModified { get { return GetModifiedCount() > 0; } }

	// The highest stage with a game point, 0 when none is cleared.
	public int GetStageNumMax()
	{
		int max = 0;
		foreach( StageData data in m_stage.Values )
		{
			if( data.gamePoint > 0 && data.stageNum > max )
			{
				max = data.stageNum;
			}
		}
		return max;
	}

	// null for a stage never played.
	public StageData GetStageData( int stageNum )
	{
		StageData data;
		m_stage.TryGetValue( stageNum, out data );
		return data;
	}

	// Only a better game point is kept and marked for the server.
	public void UpdateGamePoint( int stageNum, int gamePoint )
	{
		StageData data = GetStageData( stageNum );
		if( data == null )
		{
			data = new StageData( stageNum, gamePoint );
			m_stage[ stageNum ] = data;
		}
		else if( gamePoint > data.gamePoint )
		{
			data.gamePoint = gamePoint;
		}
		else
		{
			return;
		}
		data.isModified = true;
	}

	public int GetAverageStar()
	{
		if( m_stage.Count == 0 )
		{
			return 0;
		}
		int sum = 0;
		foreach( StageData data in m_stage.Values )
		{
			sum += data.gamePoint;
		}
		return sum / m_stage.Count;
	}

	public int GetModifiedCount()
	{
		return GetModifiedStages().Count;
	}

	public List<StageData> GetModifiedStages()
	{
		List<StageData> list = new List<StageData>();
		foreach( StageData data in m_stage.Values )
		{
			if( data.isModified )
			{
				list.Add( data );
			}
		}
		return list;
	}

	// Test cheat: stages after stageNum are dropped and stages up to it count as cleared with one star at least.
	public void TestChangeClearStageNum( int stageNum )
	{
		foreach( int key in new List<int>( m_stage.Keys ) )
		{
			if( key > stageNum )
			{
				m_stage.Remove( key );
			}
		}
		for( int ii = 1; ii <= stageNum; ii++ )
		{
			if( GetStageData( ii ) == null || GetStageData( ii ).gamePoint == 0 )
			{
				UpdateGamePoint( ii, 1 );
			}
		}
		SetModified();
	}

	public void SetModified()
	{
		foreach( StageData data in m_stage.Values )
		{
			data.isModified = true;
		}
	}

	public void Load()
	{
		m_stage.Clear();
		// "stageNum:gamePoint:modified" per stage, comma separated.
		foreach( string entry in SecurityPlayerPrefs.GetString( "Stage_Data", string.Empty ).Split( ',', System.StringSplitOptions.RemoveEmptyEntries ) )
		{
			string[] part = entry.Split( ':' );
			StageData data = new StageData( part[ 0 ].ToInt(), part[ 1 ].ToInt() );
			data.isModified = ( part[ 2 ] == "1" );
			m_stage[ data.stageNum ] = data;
		}
	}

	// The stages saveuserstage.php stored ("stage_<num>"), as the login after a reset brings them back.
	public void SetByServer( XmlDocument xml )
	{
		m_stage.Clear();
		foreach( XmlNode node in xml.SelectNodes( "response/userdata/*" ) )
		{
			if( node.Name.StartsWith( "stage_" ) )
			{
				StageData data = new StageData( node.Name.Substring( 6 ).ToInt(), node.InnerText.ToInt() );
				m_stage[ data.stageNum ] = data;
			}
		}
	}

	public void Save()
	{
		List<string> entries = new List<string>();
		foreach( StageData data in m_stage.Values )
		{
			entries.Add( data.stageNum + ":" + data.gamePoint + ":" + ( data.isModified ? "1" : "0" ) );
		}
		SecurityPlayerPrefs.SetString( "Stage_Data", string.Join( ",", entries ) );
	}

	public void Reset()
	{
		m_stage.Clear();
	}
}
