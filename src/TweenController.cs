/*
 * Plays a group of tweens as one open animation: from the start, set to its start or its end, and
 * tells how long it plays.
 */
using UnityEngine;

public class TweenController : MonoBehaviour
{
	[System.Serializable]
	public class TweenAnim
	{
		public UITweener[] m_tweens = new UITweener[0];

		public void ResetStart()
		{
			for( int i=0; i<m_tweens.Length; i++ )
			{
				m_tweens[i].PlayForward();
				m_tweens[i].ResetToBeginning();
				m_tweens[i].enabled = false;
			}
		}

		public void Play()
		{
			for( int i=0; i<m_tweens.Length; i++ )
			{
				m_tweens[i].PlayForward();
				m_tweens[i].ResetToBeginning();
			}
		}

		public void SetEnd()
		{
			// Reset in reverse puts a tween at its end value.
			for( int i=0; i<m_tweens.Length; i++ )
			{
				m_tweens[i].PlayReverse();
				m_tweens[i].ResetToBeginning();
				m_tweens[i].enabled = false;
			}
		}

		public float GetPlayingTime()
		{
			float time = 0.0f;
			for( int i=0; i<m_tweens.Length; i++ )
				time = Mathf.Max( time, m_tweens[i].delay + m_tweens[i].duration );
			return time;
		}
	}

	public TweenAnim m_tweenOpenAnim = new TweenAnim();
	public TweenAnim tweenOpenAnim { get { return m_tweenOpenAnim; } }

	public void PlayTweenOpenAnim()
	{
		m_tweenOpenAnim.Play();
	}

	public void SetStartOpenAni()
	{
		m_tweenOpenAnim.ResetStart();
	}

	public void SetEndOpenAnim()
	{
		m_tweenOpenAnim.SetEnd();
	}

	public float GetPlayingTimeOpenAnim()
	{
		return m_tweenOpenAnim.GetPlayingTime();
	}
}
