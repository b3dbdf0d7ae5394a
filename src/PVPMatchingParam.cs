/*
 * Opens the PvP matching popup for a mode, against players or against the AI.
 */
using UnityEngine;

public class PVPMatchingParam : PopupParam
{
	public GameSlotType.SlotType slotType;
	public bool isAI;

	public PVPMatchingParam( PopupManager.PopupType popupType, GameSlotType.SlotType slotType, bool isAI ) : base( popupType )
	{
		this.slotType = slotType;
		this.isAI = isAI;
	}
}
