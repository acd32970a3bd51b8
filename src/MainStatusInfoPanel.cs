using UnityEngine;

/// <summary>
/// The main stats of the unit shown on the info panel.
/// </summary>
public class MainStatusInfoPanel : MonoBehaviour
{
    public void SetBattleStat(int unitIndex)
    {
    }
}
