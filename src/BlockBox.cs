/*
 * One block on the board. Its duration is the count of hits it still takes, shown on its label;
 * Discount lowers it, and at zero the block leaves the board. The collider tagged BlockBox is a
 * child carrying BlockBoxCollider.
 */
using UnityEngine;

public class BlockBox : MonoBehaviour {

	public UILabel m_label;

	private Vector2 m_posInBlockList;
	private int m_duration;

	public Vector2 posInBlockList { get { return m_posInBlockList; } }
	public int duration { get { return m_duration; } }

	public void Init(int x, int y, int duration) {
		m_posInBlockList = new Vector2(x, y);
		m_duration = duration;
		m_label.text = m_duration.ToString();
		gameObject.SetActive(true);
	}

	public bool IsEnableDiscount() {
		return gameObject.activeSelf && m_duration > 0;
	}

	/// <summary>
	/// Lowers the count by count, not below zero; byBall tells a ball's hit from a skill's.
	/// </summary>
	public void Discount(int count, bool byBall) {
		m_duration = Mathf.Max(0, m_duration - count);
		m_label.text = m_duration.ToString();
		if (m_duration == 0) {
			gameObject.SetActive(false);
		}
	}
}
