/*
 * Behaviour registration is static, so behaviours that wake before any manager exists are still
 * kept. The panel stack, the one-second timer and the back-key lock belong to the first manager to
 * wake, which becomes Instance and survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps every live FFMonoBehaviour: ticks UpdateOneSecond once a second, delivers event messages
/// at once in registration order, and keeps the stack of open panels that the back key closes.
/// </summary>
public class FFMonoBehaviourManager : MonoBehaviour
{
    static FFMonoBehaviourManager instance;
    public static FFMonoBehaviourManager Instance
    {
        get { return instance; }
    }

    static List<FFMonoBehaviour> m_behaviourList = new List<FFMonoBehaviour>();
    List<GuiPanel> m_panelStack = new List<GuiPanel>();
    float m_elapsedTime = 0f;
    bool m_lockBackFunction = false;

    public bool lockBackFunction
    {
        get { return m_lockBackFunction; }
        set { m_lockBackFunction = value; }
    }

    public void Awake()
    {
        if (instance)
            return;

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void AddBehaviour(FFMonoBehaviour behaviour)
    {
        if (!m_behaviourList.Contains(behaviour))
            m_behaviourList.Add(behaviour);
    }

    public static void RemoveBehaviour(FFMonoBehaviour behaviour)
    {
        m_behaviourList.Remove(behaviour);
        // Destroyed panels also leave the stack, so the back key never tries to close one.
        if (instance)
            instance.m_panelStack.Remove(behaviour as GuiPanel);
    }

    public void Update()
    {
        // 뒤로 가기 키는 맨 위 패널을 닫는다.
        if (Input.GetKeyDown(KeyCode.Escape) && !m_lockBackFunction && m_panelStack.Count > 0)
            m_panelStack[m_panelStack.Count - 1].ClosePanel();

        m_elapsedTime += Time.deltaTime;
        // The loop catches up: a 2.5-second frame ticks twice and carries 0.5 seconds over.
        while (m_elapsedTime >= 1f)
        {
            m_elapsedTime -= 1f;
            // Iterating a copy lets a behaviour register or unregister others during the tick;
            // destroyed or inactive ones are skipped.
            foreach (FFMonoBehaviour behaviour in m_behaviourList.ToArray())
            {
                if (behaviour && behaviour.isActiveAndEnabled)
                    behaviour.UpdateOneSecond();
            }
        }
    }

    public void SendEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        foreach (FFMonoBehaviour behaviour in m_behaviourList.ToArray())
        {
            // Unlike the tick, messages also reach inactive behaviours; only destroyed ones are
            // skipped.
            if (behaviour)
                behaviour.OccurEventActionMessage(msg, paramList);
        }
    }

    // 열린 패널.
    public void OpenGuiPanel(GuiPanel panel)
    {
        // Removing the panel first moves a reopened panel to the top instead of listing it twice.
        m_panelStack.Remove(panel);
        m_panelStack.Add(panel);
    }

    public void CloseGuiPanel(GuiPanel panel)
    {
        m_panelStack.Remove(panel);
    }

    public void ResetGuiPanel()
    {
        m_panelStack.Clear();
    }
}
