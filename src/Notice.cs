/*
 * One open notice: its buttons (Ok, or Yes and No), its message label and the callback that gets
 * the player's answer. Answer closes it.
 */
using UnityEngine;

public class Notice : MonoBehaviour
{
	public enum Type
	{
		Ok,
		YesNo,
	}

	public delegate void Callback( int ret );

	public Type type;
	public string message;
	public Callback callback;

	/// <summary>
	/// Closes the notice and hands the answer to the callback (2 = Yes).
	/// </summary>
	public void Answer( int ret )
	{
		PopupManager.Inst.CloseNotice( this );

		if( callback != null )
			callback( ret );
	}
}
