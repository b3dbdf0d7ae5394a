/*
 * Runs the saucer skill as one timed sequence. Init filters the requested columns, hides effects
 * from any earlier run, builds one beam per board column on first use and starts the PlayUFO
 * coroutine. The coroutine plays the entry animation, shows particles and then beams on the chosen
 * columns, applies the block discount, plays the exit animation and finally switches its own
 * GameObject off. isPlaying stays true from the coroutine's first step until that end or until the
 * object is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UFO : MonoBehaviour
{
    private BlockList m_blockList;

    public Animator m_goAni;

    public GameObject m_parent;
    public GameObject m_prefabUFOBeam;
    public UIGrid m_grid;
    public EffectParticle[] m_ufoBeamCreate;

    private List<UFOBeam> m_ufoBeam = new List<UFOBeam>();
    private int m_percent = 0;

    private bool m_isPlaying = false;
    public bool isPlaying {
        get {
            return m_isPlaying;
        }
    }

    /// <summary>
    /// Column indices kept by Init, each within 0 to BBTAN_BLOCK_COUNT_X - 1; duplicates are not
    /// removed.
    /// </summary>
    private List<int> m_attackLineX = new List<int>();

    void Awake()
    {
        if (m_ufoBeamCreate.Length != GameValue.BBTAN_BLOCK_COUNT_X)
        {
            Debug.LogError(string.Format("[UFO] Error m_ufoBeamCreate.Length != GameValue.BBTAN_BLOCK_COUNT_X!! {0}/{1}", m_ufoBeamCreate.Length, GameValue.BBTAN_BLOCK_COUNT_X));
        }
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so the flag is cleared here in case PlayUFO
    /// never reaches its last lines.
    /// </summary>
    void OnDisable()
    {
        m_isPlaying = false;
    }

    /// <summary>
    /// Out-of-range columns are logged and skipped. A repeated column stays, so its blocks get
    /// SetBlockDiscountPercent once per repeat.
    /// </summary>
    public void Init(BlockList blockList, Vector3 to, List<int> attackLineX, int percent)
    {
        m_blockList = blockList;

        m_attackLineX.Clear();
        for (int i = 0; i < attackLineX.Count; i++)
        {
            var x = attackLineX[i];
            if (x < 0 || x >= GameValue.BBTAN_BLOCK_COUNT_X)
            {
                Debug.LogError("[UFO] Error attackLineX x:" + x);
                continue;
            }

            m_attackLineX.Add(x);
        }

        m_percent = percent;

        for (int i = 0; i < GameValue.BBTAN_BLOCK_COUNT_X; i++)
        {
            m_ufoBeamCreate[i].gameObject.SetActive(false);
        }

        // Beams are created only on the first call and then reused, so m_ufoBeam[x] always belongs
        // to column x.
        if (m_ufoBeam.Count == 0)
        {
            for (int i = 0; i < GameValue.BBTAN_BLOCK_COUNT_X; i++)
            {
                GameObject goItem = NGUITools.AddChild(m_parent, m_prefabUFOBeam);
                UFOBeam ufoBeam = goItem.GetComponent<UFOBeam>();
                m_ufoBeam.Add(ufoBeam);
            }

            m_grid.Reposition();
        }

        for (int i = 0; i < GameValue.BBTAN_BLOCK_COUNT_X; i++)
        {
            m_ufoBeam[i].gameObject.SetActive(false);
        }

        StartCoroutine("PlayUFO");
    }

    IEnumerator PlayUFO()
    {
        m_isPlaying = true;

        m_goAni.Play("Ani_ingame_skill_ufo_in", -1, 0);

        yield return new WaitForSeconds(1.22f);

        for (int i = 0; i < m_attackLineX.Count; i++)
        {
            var x = m_attackLineX[i];

            m_ufoBeamCreate[x].gameObject.SetActive(true);
            m_ufoBeamCreate[x].Play();
        }

        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < m_attackLineX.Count; i++)
        {
            var x = m_attackLineX[i];

            m_ufoBeam[x].gameObject.SetActive(true);
            m_ufoBeam[x].Init();
        }

        SoundManager.Inst.PlaySfx(Const.SoundType.SkillUfo);

        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < GameValue.BBTAN_BLOCK_COUNT_X; i++)
        {
            m_ufoBeamCreate[i].gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < m_attackLineX.Count; i++)
        {
            var x = m_attackLineX[i];

            // Runs 1.22 + 0.3 + 0.2 + 0.3 = 2.02 s after PlayUFO starts and discounts rows 0 to 8
            // of each chosen column.
            for (int y = 0; y < GameValue.BBTAN_BLOCK_COUNT_Y; y++)
            {
                m_blockList.SetBlockDiscountPercent(x, y, m_percent, false);
            }
        }

        yield return new WaitForSeconds(2.5f);

        m_goAni.Play("Ani_ingame_skill_ufo_out", -1, 0);

        yield return new WaitForSeconds(1.7f);

        m_isPlaying = false;
        // The whole run takes 2.02 + 2.5 + 1.7 = 6.22 s; switching the object off also calls
        // OnDisable.
        gameObject.SetActive(false);
    }
}
