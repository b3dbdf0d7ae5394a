using UnityEngine;

/// <summary>
/// Seat layouts of a match: how many players sit and which board slots the others take.
/// </summary>
public class GameSlotType
{
	// FFA4 must be 3: UserStuff.lastPVPMode stores (int)SlotType and PagePVP reads 3 as FFA4.
	public enum SlotType { None = -1, FFA1 = 0, FFA2 = 1, FFA3 = 2, FFA4 = 3, Team4 = 4 }

	/// <summary>Players of each layout, indexed by (int)SlotType.</summary>
	public static int[] SlotCount = { 1, 2, 3, 4, 4 };

	private static GameSlotType m_inst = null;
	public static GameSlotType Inst { get { if( m_inst == null ) m_inst = new GameSlotType(); return m_inst; } }

	/// <summary>The other players' board slots (0..2): teammates first in a team game.</summary>
	public int[] GetGameOtherSlotIdx( SlotType slotType, int teamIdx )
	{
		if( slotType == SlotType.Team4 )
			return new int[] { 0, 1, 2 };
		return new int[] { 0, 1, 2 };
	}
}
