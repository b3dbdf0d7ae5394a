/*
 * Opens the friendly match popup for a mode.
 */
using UnityEngine;

public class FriendFriendlyMatchParam : PopupParam
{
	public GameSlotType.SlotType slotType;

	public FriendFriendlyMatchParam( PopupManager.PopupType popupType, GameSlotType.SlotType slotType ) : base( popupType )
	{
		this.slotType = slotType;
	}
}
