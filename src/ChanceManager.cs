using UnityEngine;

/// <summary>
/// Keeps the difficulty of the stage being played, across scenes.
/// </summary>
public class ChanceManager : MonoBehaviour
{
    static ChanceManager instance;
    public static ChanceManager Instance
    {
        get { return instance; }
    }

    public StageDifficult m_difficult = StageDifficult.Normal;

    public void Awake()
    {
        if (instance)
            return;

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetDungeonDifficult(StageDifficult difficult)
    {
        m_difficult = difficult;
    }
}
