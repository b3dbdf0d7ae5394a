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

	public void Load( GameLoad load )
	{
		gameLoad = load;
		Debug.Log( string.Format( "[GameStrategy] Load {0} {1}", load.gameMode, load.slotType ) );
		StageManager.Inst.ShowGame();
	}
}
