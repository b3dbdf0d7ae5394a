/*
 * Keeps the scene's GameStage reachable through Inst, holds the player's slot and the other
 * players' slots, and builds a GameStrategy in InitMode, whose Load later fills those same slots
 * through Inst.
 */
using UnityEngine;

/// <summary>
/// In-game stage: the player's slot and the other players' slots on the board.
/// </summary>
public class GameStage : MonoBehaviour
{
	private static GameStage m_inst = null;
	public static GameStage Inst
	{
		get
		{
			if( m_inst == null )
				m_inst = FindObjectOfType( typeof(GameStage) ) as GameStage;
			return m_inst;
		}
	}

	public GameSlot m_gameSlot;
	public GameSlot[] m_gameSlotOthers;

	private bool m_isPVPAI = false;
	private GameStrategy m_strategy = null;

	public bool isPVPAI { get { return m_isPVPAI; } set { m_isPVPAI = value; } }
	public GameSlot[] gameSlotOthers { get { return m_gameSlotOthers; } }
	public GameStrategy strategy { get { return m_strategy; } }

	void Awake()
	{
		m_inst = this;
	}

	public GameStrategy InitMode( GameMode gameMode, GameSlotType.SlotType slotType )
	{
		// Each call replaces the strategy that strategy returns.
		m_strategy = new GameStrategy( gameMode, slotType );
		return m_strategy;
	}
}
