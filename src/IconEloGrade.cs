/*
 * Names the sprite icon_elo_<state>_<grade>, both lowercased (Round gives round); without a sprite
 * it does nothing.
 */
using UnityEngine;

/// <summary>Icon of an Elo grade.</summary>
public class IconEloGrade : MonoBehaviour
{
	public enum State { Round }

	public UISprite m_sprite;

	public void Init( State state, Const.EloGrade eloGrade )
	{
		if( m_sprite != null )
			m_sprite.spriteName = "icon_elo_" + state.ToString().ToLower() + "_" + eloGrade.ToString().ToLower();
	}
}
