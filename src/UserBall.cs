/*
 * Fires the player's balls from pooled Ball objects. ShotBall adjusts the volley count, ball id
 * and minimum pool size to the last used skill, then arms a tick timer. Each FixedUpdate advances
 * the tick, and once BallWaitTick ticks have passed it fires one volley: one ball for every
 * direction in m_force. It also lowers the count on the label. Update sees the count reach zero
 * and calls EndShotBall once. SetForce must come before ShotBall, because volleys read the stored
 * directions. AddBallBySpecial drops extra balls into the same pool mid-turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserBall : MonoBehaviour
{
    /// <summary>
    /// Size of the separate iron-ball pool, built once in Start. Iron volleys take these balls by
    /// direction index, so the pool covers up to 5 directions.
    /// </summary>
    static public int CreateIronBallCount = 5;

    protected GameSlot m_gameSlot;
    public GameSlot gameSlot {
        get {
            return m_gameSlot;
        }
    }

    public GameObject m_goBallCount;
    public GameObject ballCount { get { return m_goBallCount; } }

    public UILabel m_goBallCountLabel;

    private CSVBallInfo m_currBallInfo;
    protected CSVBallInfo currBallInfo { get { return m_currBallInfo; } }

    /// <summary>
    /// Next unused slot in m_ballList. It advances with every normal or bonus ball and returns to 0
    /// only in ResetBall and InitBall, so one turn can fire at most m_ballList.Count normal balls.
    /// </summary>
    protected int m_shotBallIdx = 0;
    private bool m_shotBall = false;
    /// <summary>
    /// Counts FixedUpdate steps and is zeroed only by ResetBall; firing depends on the gap to
    /// m_shotBallLastTick, not on its absolute value.
    /// </summary>
    private int m_shotBallCurrTick = 0;
    private int m_shotBallWaitTick = 0;
    private int m_shotBallLastTick = 0;
    /// <summary>
    /// Volleys still to fire, not balls: each volley launches one ball per entry of m_force.
    /// </summary>
    protected int m_shotBallLeftCount;
    protected List<Vector2> m_force = new List<Vector2>();
    private float m_forceLength;

    protected SkillData currSkillData { get { return m_gameSlot.lastUseSkillData; } }
    public bool shotBall { get { return m_shotBall; } }
    public List<Vector2> force { get { return m_force; } }

    public GameObject m_parentBall;
    public GameObject m_prefabBall;
    public GameObject m_prefabBallIron;
    private List<Ball> m_ballList = new List<Ball>();
    private List<Ball> m_ballIronList = new List<Ball>();
    public GameObject parentBall { get { return m_parentBall; } }

    protected Transform m_trans;

    /// <summary>
    /// Handed to every Ball.Init as the speed multiplier.
    /// </summary>
    protected float m_ballSpeedScale = 1f;
    protected bool m_checkCollisionCount = true;

    void Awake()
    {
        m_trans = transform;
    }

    protected virtual void Start()
    {
        CreateIronBall();
    }

    /// <summary>
    /// Every time the object is enabled, all pooled balls go back to the origin inactive and the
    /// counter label is hidden.
    /// </summary>
    protected virtual void OnEnable()
    {
        ResetBall();
        DisableBall();
    }

    public void InitGameSlot(GameSlot gameSlot)
    {
        m_gameSlot = gameSlot;
    }

    public void InitBallSpeed(float ballSpeedScale)
    {
        m_ballSpeedScale = ballSpeedScale;
    }

    /// <summary>
    /// Also zeroes m_shotBallWaitTick, so the next InitBallShotTick reads BallWaitTick from the
    /// system values again.
    /// </summary>
    public void ResetBall()
    {
        for (int i = 0; i < m_ballList.Count; i++)
        {
            m_ballList[i].trans.localPosition = Vector2.zero;
            m_ballList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_ballIronList.Count; i++)
        {
            m_ballIronList[i].trans.localPosition = Vector2.zero;
            m_ballIronList[i].gameObject.SetActive(false);
        }

        m_shotBall = false;
        m_shotBallIdx = 0;
        m_shotBallCurrTick = 0;
        m_shotBallWaitTick = 0;
        m_shotBallLastTick = 0;
        m_shotBallLeftCount = 0;
        m_currBallInfo = null;
    }

    public void DisableBall()
    {
        SetBallCountUI(0);
    }

    /// <summary>
    /// Iron balls take the normal ball prefab's layer rather than their own prefab's layer.
    /// </summary>
    void CreateIronBall()
    {
        for (int i = 0; i < CreateIronBallCount; i++)
        {
            var go = NGUITools.AddChild(m_parentBall, m_prefabBallIron);
            go.layer = m_prefabBall.layer;
            go.name = "Ball_IronBall";
            go.SetActive(false);

            var ball = go.GetComponent<Ball>();
            ball.SetUserBall(this);

            m_ballIronList.Add(ball);
        }
    }

    /// <summary>
    /// TryGetValue leaves m_currBallInfo null when charId has no entry. ballCount becomes the
    /// number of volleys.
    /// </summary>
    public void InitBall(int charId, int ballCount, int ballCountMax)
    {
        m_shotBallIdx = 0;

        CSVManager.Inst.ballInfo.TryGetValue(charId, out m_currBallInfo);

        SetBallCountUI(ballCount);

        m_shotBallLeftCount = ballCount;

        PreloadBallGameObject(ballCountMax);
    }

    /// <summary>
    /// Grows the normal pool to at least ballCountMax and never shrinks it. For example, 12 pooled
    /// and a max of 15 adds 3 balls named Ball_12 to Ball_14.
    /// </summary>
    public void PreloadBallGameObject(int ballCountMax)
    {
        if (m_ballList.Count < ballCountMax)
        {
            AddBallGameObject(ballCountMax - m_ballList.Count);
        }
    }

    void AddBallGameObject(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var go = NGUITools.AddChild(m_parentBall, m_prefabBall);

            go.layer = m_prefabBall.layer;
            go.name = string.Format("Ball_{0:00}", m_ballList.Count);

            var ball = go.GetComponent<Ball>();
            ball.SetUserBall(this);

            if (ball)
            {
                m_ballList.Add(ball);
            }

            go.SetActive(false);
        }
    }

    public void ResetForce()
    {
        m_forceLength = 0;
        m_force.Clear();
    }

    /// <summary>
    /// Copies the directions, so later changes to the caller's list do not alter a pending shot.
    /// </summary>
    public void SetForce(List<Vector2> force, float forceLength)
    {
        m_forceLength = forceLength;
        m_force.Clear();
        for (int i = 0; i < force.Count; i++)
        {
            m_force.Add(force[i]);
        }
    }

    /// <summary>
    /// Compares directions element by element with Vector2's != operator; forceLength is not
    /// compared.
    /// </summary>
    protected bool IsEqualForce(List<Vector2> force, float forceLength)
    {
        if (m_force.Count != force.Count)
        {
            return false;
        }

        for (int i = 0; i < m_force.Count; i++)
        {
            if (m_force[i] != force[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Vector2.Angle returns an unsigned 0 to 180 degrees from straight up, and directions to the
    /// right are negated. For example, (1,1) gives -45 and (-1,1) gives 45.
    /// </summary>
    public List<float> GetShotAngles()
    {
        List<float> shotAngles = new List<float>();

        for (int i = 0; i < m_force.Count; i++)
        {
            float angle = Vector2.Angle(force[i], new Vector2(0, 1));
            if (force[i].x > 0)
            {
                angle = -angle;
            }

            shotAngles.Add(angle);
        }

        return shotAngles;
    }

    public void ShotBall(int charId, int count)
    {
        Const.Inst.UpdateTimeScale();

        int ballCountMax = 1;

        if (currSkillData != null && currSkillData.skillType != Const.SkillType.None)
        {
            switch (currSkillData.skillType)
            {
                case Const.SkillType.None: break; // normal shot ball
                case Const.SkillType.MultiShot:
                    // Integer maths: count 30 with param 2 of 50 gives 30 * 50 / 100 = 15 volleys.
                    count = count * currSkillData.GetParam(2) / 100;
                    // Param 0 of 300 gives a minimum pool size of 3.
                    ballCountMax = currSkillData.GetParam(0) / 100;
                    break;
                case Const.SkillType.GuardBlock: break; // no shot ball
                case Const.SkillType.Shrink: break; // no shot ball
                case Const.SkillType.DoubleBall:
                    count = count * currSkillData.GetParam(0) / 100;
                    break;
                case Const.SkillType.CreateItemLineUD: break; // no shot ball
                case Const.SkillType.CreateItemLineLR: break; // no shot ball
                case Const.SkillType.ClaymoreBall:
                    // Claymore fires a single volley using the ball id from param 1.
                    charId = currSkillData.GetParam(1);
                    count = 1;
                    break;
                case Const.SkillType.IronBall:
                    charId = currSkillData.GetParam(0);
                    count = 1;
                    // The iron pool is separate, so this only raises the minimum size of the
                    // normal pool.
                    ballCountMax = currSkillData.GetParam(1) / 100;
                    SoundManager.Inst.PlaySfx(Const.SoundType.SkillIronBallShot);
                    break;
                case Const.SkillType.Blade: break; // no shot ball
                case Const.SkillType.MineSoldier: break; // no shot ball
                case Const.SkillType.Berserker:
                    charId = currSkillData.GetParam(2);
                    break;
                case Const.SkillType.DestroyLineUD: break; // no shot ball
                case Const.SkillType.RPG: break; // no shot ball
                case Const.SkillType.EnhancePower:
                    charId = currSkillData.GetParam(1);
                    break;
                case Const.SkillType.DestroyLineLR: break; // no shot ball
                case Const.SkillType.UFO: break; // no shot ball
                case Const.SkillType.TimeTraveller: break; // no shot ball
                case Const.SkillType.Wave: break; // no shot ball
                case Const.SkillType.JumpBall:
                    // Count 3 with param 0 of 20 gives 60 / 100 = 0, and Mathf.Max keeps it at one
                    // volley.
                    count = Mathf.Max(1, count * currSkillData.GetParam(0) / 100);
                    charId = currSkillData.GetParam(1);
                    break;
                case Const.SkillType.TapBlock: break; // no shot ball
                case Const.SkillType.Aligner: break; // no shot ball
                case Const.SkillType.PoisonFog: break; // no shot ball
                case Const.SkillType.Electric:
                    charId = currSkillData.GetParam(1);
                    break;
                case Const.SkillType.BlackOut: break; // no shot ball
                case Const.SkillType.Mirror: break; // no shot ball
                case Const.SkillType.SkillLock: break; // no shot ball
                case Const.SkillType.PlusBall: break; // no shot ball
                case Const.SkillType.ComboBomb: break; // no shot ball
                case Const.SkillType.ComboSideAttack: break; // no shot ball
                case Const.SkillType.CopySkill: break; // no shot ball
                case Const.SkillType.DemolitionMan: break; // no shot ball
                case Const.SkillType.Vortex: break; // no shot ball
                case Const.SkillType.Drill: break; // no shot ball
                case Const.SkillType.GrenadeLaunch: break; // no shot ball
                case Const.SkillType.Beyond: break; // no shot ball
                case Const.SkillType.Angry: break; // no shot ball
                case Const.SkillType.CreateItemPowerBooster: break;
                case Const.SkillType.Gravity: break;
                case Const.SkillType.Grinder: break;
                default:
                    Debug.LogError("[UserBall] ShotBall Invalid SkillType : " + currSkillData.skillType);
                    break;
            }
        }

        // count is now the number of volleys, and ballCountMax only sets a minimum pool size.
        InitBall(charId, count, ballCountMax);
        InitBallShotTick();
        // The timer is armed before this flag is set, because the flag is what lets
        // FixedUpdateShotBall start firing.
        m_shotBall = true;

        if (m_force.Count == 0)
        {
            Debug.LogError("[UserBall] ShotBall force.Count == 0");
        }
        else if (m_force.Count == 1)
        {
            // This logged angle is measured from the +x axis, unlike GetShotAngles, which measures
            // from straight up.
            float angle = Vector2.Angle(m_force[0], new Vector2(1, 0));
            Debug.Log(string.Format("[UserBall] ShotBall force Angle : {0:f2}", angle));
        }
    }

    /// <summary>
    /// Steps the label toward 'to' by diff / 20 per frame, at least 1, and finishes on exactly
    /// 'to'; for example, 0 to 40 rises by 2 over 20 frames.
    /// </summary>
    private IEnumerator ShowBallCountInc(int from, int to)
    {
        int diff = to - from;
        int delta = Mathf.Max(1, diff / 20);

        int curr = from;
        while (curr < to)
        {
            curr += delta;
            SetBallCountUI(curr);
            yield return null;
        }

        SetBallCountUI(to);
    }

    /// <summary>
    /// The wait tick is read once and cached while nonzero, and Max keeps it at least 1. Setting
    /// the last tick to now delays the first volley by the full wait. For example, a wait of 3 with
    /// a shot at tick 100 fires at 103, 106 and so on.
    /// </summary>
    private void InitBallShotTick()
    {
        if (m_shotBallWaitTick == 0)
        {
            m_shotBallWaitTick = (int)CSVManager.Inst.GetSystemValue(CSVSystemValue.Key.BallWaitTick);
        }

        m_shotBallWaitTick = Mathf.Max(m_shotBallWaitTick, 1);

        m_shotBallLastTick = m_shotBallCurrTick;
    }

    /// <summary>
    /// The end is seen on the first frame after the last volley. Clearing the flag before
    /// EndShotBall makes the hook run only once per shot.
    /// </summary>
    public void Update()
    {
        if (m_shotBall)
        {
            if (m_shotBallLeftCount == 0)
            {
                m_shotBall = false;
                EndShotBall();
            }
        }
    }

    void FixedUpdate()
    {
        m_shotBallCurrTick++;
        FixedUpdateShotBall();
    }

    void FixedUpdateShotBall()
    {
        if (m_shotBall == false)
        {
            return;
        }

        if (m_shotBallLeftCount <= 0)
        {
            return;
        }

        if (m_shotBallCurrTick - m_shotBallLastTick < m_shotBallWaitTick)
        {
            return;
        }

        m_shotBallLastTick = m_shotBallCurrTick;

        // One volley uses one count, however many directions it fires.
        m_shotBallLeftCount--;
        SetBallCountUI(m_shotBallLeftCount);

        for (int i = 0; i < m_force.Count; i++)
        {
            Ball ball = null;

            //철퇴 공은 오브젝트풀 다른 구조를 사용합니다
            if (currSkillData != null && currSkillData.skillType == Const.SkillType.IronBall)
            {
                // The same iron balls are reused on every volley by direction index, while
                // m_shotBallIdx still advances.
                ball = m_ballIronList[i];
            }
            else
            {
                // Running past the pool skips the rest of this volley; its count has already been
                // lowered.
                if (m_ballList.Count <= m_shotBallIdx)
                {
                    Debug.LogError("[UserBall] Invalid BallIdx(" + m_shotBallIdx + "/" + m_ballList.Count + ")");
                    return;
                }

                ball = m_ballList[m_shotBallIdx];
            }

            if (ball == null)
            {
                Debug.LogError("[UserBall] Invalid Ball List[" + (m_shotBallLeftCount - 1) + "], ListCount: " + m_ballList.Count);
                return;
            }

            // Normal power is 1; EnhancePower multiplies it by param 0, so a value of 3 gives
            // power 3.
            int attackPow = 1;
            if (currSkillData != null && currSkillData.skillType != Const.SkillType.None)
            {
                if (currSkillData.skillType == Const.SkillType.EnhancePower)
                {
                    attackPow *= currSkillData.GetParam(0);
                }
            }

            // Pooled balls may still hold their last flight's position and rotation, so both are
            // reset before reactivation.
            ball.trans.localPosition = Vector2.zero;
            ball.trans.localRotation = Quaternion.identity;
            ball.gameObject.SetActive(true);

            //점프볼인 경우 충돌을 체크 안함
            if (currSkillData != null && currSkillData.skillType == Const.SkillType.JumpBall)
            {
                ball.SetCollisionEnable(false);
            }
            else
            {
                ball.SetCollisionEnable(true);
            }

            // Init must come before Shot. Shot receives the pool index and whether collisions are
            // counted.
            ball.Init(m_currBallInfo, attackPow, currSkillData, m_ballSpeedScale);
            ball.Shot(m_force[i], m_shotBallIdx, m_checkCollisionCount);

            m_shotBallIdx++;
        }
    }

    /// <summary>
    /// Zero hides the counter instead of showing 0.
    /// </summary>
    public void SetBallCountUI(int count)
    {
        if (count == 0)
        {
            m_goBallCount.SetActive(false);
        }
        else
        {
            m_goBallCount.SetActive(true);
            m_goBallCountLabel.SetParam(count);
        }
    }

    /// <summary>
    /// Only the normal pool is reset; iron balls are left unchanged.
    /// </summary>
    public void ResetBallCollisionCnt()
    {
        for (int i = 0; i < m_ballList.Count; i++)
        {
            m_ballList[i].ResetCollisionCnt();
        }
    }

    /// <summary>
    /// Counts active balls in both the normal and the iron pool.
    /// </summary>
    public int GetEnableBallCount()
    {
        int count = 0;

        for (int i = 0; i < m_ballList.Count; ++i)
        {
            if (m_ballList[i].gameObject.activeSelf)
            {
                count++;
            }
        }

        for (int i = 0; i < m_ballIronList.Count; i++)
        {
            if (m_ballIronList[i].gameObject.activeSelf)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Spawns bonus balls at worldPos, converted into the pool parent's local space. They take the
    /// pool slots after m_shotBallIdx and fly off in a random direction without changing the volley
    /// count. For example, index 20 with 5 balls and a 22-ball pool first creates 3 more balls.
    /// </summary>
    public void AddBallBySpecial(Vector3 worldPos, int ballId, int ballCount, int ballPower)
    {
        Vector3 localPos = m_parentBall.transform.InverseTransformPoint(worldPos);

        int ballCountMax = m_shotBallIdx + ballCount;

        if (m_ballList.Count < ballCountMax)
        {
            Debug.LogError(string.Format("[UserBall] ballList.Count:{0} shotBallIdx:{1} ballCount:{2} ballListMax{3}", m_ballList.Count, m_shotBallIdx, ballCount, ballCountMax ));
            AddBallGameObject(ballCountMax - m_ballList.Count);
        }       

        CSVBallInfo ballInfo = null;

        // A missing ballId is logged, and the balls are still set up with null info.
        if (!CSVManager.Inst.ballInfo.TryGetValue(ballId, out ballInfo))
        {
            Debug.LogError("[UserBall] AddBall Invalid CSVBallInfo : " + ballId);
        }

        for (int i = 0; i < ballCount; i++)
        {
            if (m_ballList.Count <= m_shotBallIdx)
            {
                Debug.LogError("[UserBall] Invalid BallIdx(" + m_shotBallIdx + "/" + m_ballList.Count + ")");
                return;
            }

            Ball ball = m_ballList[m_shotBallIdx];

            if (ball == null)
            {
                Debug.LogError("[UserBall] Invalid Ball List[" + (m_shotBallLeftCount - 1) + "], ListCount: " + m_ballList.Count);
                return;
            }

            ball.trans.localPosition = localPos;
            ball.trans.localRotation = Quaternion.identity;
            ball.gameObject.SetActive(true);

            SkillData skillData = null;
            // Only GuardBlock skill data is passed to bonus balls; for every other skill they get
            // none.
            if(currSkillData != null && currSkillData.skillType == Const.SkillType.GuardBlock)
            {
                skillData = currSkillData;
            }

            ball.Init(ballInfo, ballPower, skillData, m_ballSpeedScale);
            ball.ShotRandomForce(m_shotBallIdx, m_checkCollisionCount);

            // Runs for every bonus ball after its random shot; normal volleys never call it.
            ball.SetEnableCollisionWallBottom();

            m_shotBallIdx++;
        }
    }

    /// <summary>
    /// This and the hooks below do nothing here; subclasses may override them.
    /// </summary>
    public virtual void CheckGuideBarJumpBallEnable(int ballIdx)
    {
    }

    public virtual void OnSetNextBallShotPos(Ball ball)
    {
    }

    public virtual void CreateItemRandomBounceLooping(Vector3 worldPos)
    {
    }

    /// <summary>
    /// Update calls this once when a shot's volleys run out.
    /// </summary>
    protected virtual void EndShotBall()
    {
    }
}
