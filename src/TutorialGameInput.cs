/*
 * Shows one marker object per tutorial input step, plus a backdrop used only on the first touch
 * step. Awake checks the marker array against the step count and hides everything until SetStep
 * picks a step.
 */
using UnityEngine;

public class TutorialGameInput : MonoBehaviour
{
    public enum Step
    {
        TouchDown,
        DragLeft,
        DragRight,
        TouchOut,

        /// <summary>
        /// Count of the real steps (4), not a step itself; Awake compares the marker array length
        /// with it.
        /// </summary>
        Max
    }

    public GameObject[] m_goStep;
    public GameObject m_goTouchDownBack;

    private Step m_currStep;
    public Step currStep { get { return m_currStep; } }

    void Awake()
    {
        if (m_goStep.Length != (int)Step.Max)
        {
            Debug.LogError(string.Format("[TutorialGameInput] Check m_goStep.Length {0}/{1}", m_goStep.Length, (int)Step.Max));
        }

        Reset();
    }

    /// <summary>
    /// Hides every marker and the backdrop but leaves m_currStep as it was.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < m_goStep.Length; i++)
        {
            m_goStep[i].SetActive(false);
        }

        m_goTouchDownBack.SetActive(false);
    }

    public void SetStep(Step step)
    {
        m_currStep = step;
        for (int i = 0; i < m_goStep.Length; i++)
        {
            m_goStep[i].SetActive(i == (int)step);
        }

        m_goTouchDownBack.SetActive(m_currStep == Step.TouchDown);
    }
}
