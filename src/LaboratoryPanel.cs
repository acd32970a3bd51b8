using UnityEngine;

/// <summary>
/// The rune laboratory of the town: it opens the composite, the evolution and the gain ten, and
/// holds the panels that show a new rune and a rune's info.
/// </summary>
public class LaboratoryPanel : GuiPanel
{
    static LaboratoryPanel instance;
    public static LaboratoryPanel Instance
    {
        get { return instance; }
    }

    public CompositeRunePanel m_compositeRunePanel;
    public EvolutionRunePanel m_evolutionRunePanel;
    public Gain10EnhanceRunePanel m_gain10EnhanceRunePanel;
    public GainEnhanceRunePanel m_gainEnhanceRunePanel;
    public EnhanceRuneInfoPanel m_enhanceRuneInfoPanel;

    // 열 개 뽑기: 등급별 가중치(일반, 고급, 최고급)와 보조 능력치가 붙을 확률(%).
    public float m_normalChance;
    public float m_highChance;
    public float m_highestChance;
    public float m_addSupportChance;

    public override void Awake()
    {
        base.Awake();

        instance = this;
    }

    public void OpenPanel()
    {
        ShowPanel();
    }

    // 연구소를 닫으면 열린 하위 패널도 닫는다.
    public override void ClosePanel()
    {
        base.ClosePanel();
        m_compositeRunePanel.ClosePanel();
        m_evolutionRunePanel.ClosePanel();
    }

    // 하위 패널은 열 때마다 닫기가 앞서야 하므로, 열린 패널은 다시 열지 않는다.
    public void OpenCompositeRune()
    {
        if (!m_compositeRunePanel.gameObject.activeSelf)
            m_compositeRunePanel.OpenPanel();
    }

    public void OpenEvolutionRune()
    {
        if (!m_evolutionRunePanel.gameObject.activeSelf)
            m_evolutionRunePanel.OpenPanel();
    }

    public void OpenGain10EnhanceRune()
    {
        m_gain10EnhanceRunePanel.OpenPanel(m_normalChance, m_highChance, m_highestChance, m_addSupportChance);
    }
}
