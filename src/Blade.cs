/*
 * Blade skill that, after a short delay, plays its attack animation, effect and sound. It then
 * applies a percent discount to the blocks on diagonal lines and deactivates itself after one more
 * second.
 */
using UnityEngine;
using System.Collections;

public class Blade : MonoBehaviour {

	private BlockList m_blockList;

	public GameObject m_goAttack;
	public TweenScale m_goTweenScale;
	public TweenAlpha m_goTweenAlpha;

	public GameObject m_parentEffect;
	private EffectParticle m_effectAttack;

	private int m_lineCount;
	private int m_percent;

	private bool m_isPlaying;
	public bool isPlaying { get { return m_isPlaying; } }

	public void Init(BlockList blockList, int lineCount, int percent) {
		m_blockList = blockList;

		if(m_effectAttack == null) {
			Const.Inst.LoadEffect(Const.EffectType.SkillBladeAttack, m_parentEffect, blockList.effectDepthTop, out m_effectAttack);
		}

		m_lineCount = lineCount;
		m_percent = percent;

		m_effectAttack.gameObject.SetActive(false);

		m_goAttack.SetActive(false);

		m_isPlaying = true;

		// Restarting the coroutine lets a new Init replace a sequence that is already running.
		StopCoroutine("ShowAndAttack");
		StartCoroutine("ShowAndAttack");
	}

	private IEnumerator ShowAndAttack() {
		yield return new WaitForSeconds(0.4f);

		m_goAttack.SetActive(true);
		
		m_goTweenScale.enabled = true;
		m_goTweenScale.ResetToBeginning();
		
		m_goTweenAlpha.enabled = true;
		m_goTweenAlpha.ResetToBeginning();
		
		m_effectAttack.gameObject.SetActive(true);
		m_effectAttack.Play();

		SoundManager.Inst.PlaySfx(Const.SoundType.SkillBladeCut);

		yield return new WaitForSeconds(0.2f);
		
		// Each line is a diagonal with y = startY + i + x over columns 0 to 6, and cells outside
		// rows 0 to 8 are skipped; lineCount 3 gives startY 0 and diagonals starting at rows 0, 1
		// and 2.
		int startY = 1 - m_lineCount / 2;
		for(int i = 0; i < m_lineCount; ++i) {
			for(int x = 0; x < GameValue.BBTAN_BLOCK_COUNT_X; ++x) {
				int y = startY+i+x;
				if(y < 0 || y >= GameValue.BBTAN_BLOCK_COUNT_Y) {
					continue;
				}
				m_blockList.SetBlockDiscountPercent(x, y, m_percent, false);
			}
		}

		yield return new WaitForSeconds(1f);
		
		m_goAttack.SetActive(false);

		gameObject.SetActive(false);
		m_isPlaying = false;
	}
}
