/*
 * What a popup opens with: its type and an optional value for it.
 */
using UnityEngine;

public class PopupParam
{
	public PopupManager.PopupType popupType;
	public object param;

	public PopupParam( PopupManager.PopupType popupType, object param = null )
	{
		this.popupType = popupType;
		this.param = param;
	}
}
