using UnityEngine;

/// <summary>Rules of a mode; Load takes the seats and shows the board.</summary>
public class GameStrategy
{
	public GameMode gameMode;
	public GameSlotType.SlotType slotType;
	public GameLoad gameLoad;

	public GameStrategy( GameMode gameMode, GameSlotType.SlotType slotType )
	{
		this.gameMode = gameMode;
		this.slotType = slotType;
	}

	// Every taken seat's board starts with its top rows full of blocks of this count.
	public const int StartBlockRows = 2;
	public const int StartBlockCount = 10;

	/// <summary>
	/// The player's slot takes its seat's skills (the AI slots took theirs in InitAILevelInfo), the
	/// taken seats get their first blocks, and the board replaces the matching popup.
	/// </summary>
	public void Load( GameLoad load )
	{
		gameLoad = load;
		Debug.Log( string.Format( "[GameStrategy] Load {0} {1}", load.gameMode, load.slotType ) );

		GameUserInfo me = load.gameUserInfos[ load.playerSlotIdx ];
		SkillData[] skillDatas = new SkillData[ 3 ];
		for( int i=0; i<3; i++ )
		{
			skillDatas[ i ] = new SkillData();
			skillDatas[ i ].Init( me.skillId[ i ], 1, me.skillLevel[ i ] );
		}
		GameStage.Inst.m_gameSlot.InitSkillData( skillDatas );

		// Seat 0 is the player's slot; seat n the n-th other slot.
		for( int i=0; i<load.gameUserInfos.Length; i++ )
		{
			if( load.gameUserInfos[ i ].isEmpty )
				continue;
			GameSlot slot = ( i == 0 ) ? GameStage.Inst.m_gameSlot : GameStage.Inst.m_gameSlotOthers[ i-1 ];
			for( int y=GameValue.BBTAN_BLOCK_COUNT_Y-StartBlockRows; y<GameValue.BBTAN_BLOCK_COUNT_Y; y++ )
				for( int x=0; x<GameValue.BBTAN_BLOCK_COUNT_X; x++ )
					slot.m_blockList.SetBlock( x, y, StartBlockCount );
		}

		PopupManager.Inst.ClosePopup( PopupManager.PopupType.PvpMatching );
		StageManager.Inst.ShowGame();
	}
}
