/*
 * Plays one column's beam. Init restarts the scale tween and the particle effect, and a 3.2 s
 * timer later stops and hides the particles.
 */
using UnityEngine;
using System.Collections;

public class UFOBeam : MonoBehaviour
{
    public EffectParticle m_goEffect;
    public TweenScale m_goTween;

    public void Init()
    {
        m_goTween.enabled = true;
        m_goTween.ResetToBeginning();

        m_goEffect.gameObject.SetActive(true);
        m_goEffect.Play();

        // Stopping the earlier timer first means a repeated Init gets its full 3.2 s.
        StopCoroutine("WaitAttackEnd");
        StartCoroutine("WaitAttackEnd");
    }

    IEnumerator WaitAttackEnd()
    {
        yield return new WaitForSeconds(3.2f);

        m_goEffect.Stop();
        m_goEffect.gameObject.SetActive(false);
    }
}
