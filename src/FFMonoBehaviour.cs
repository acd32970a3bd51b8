using UnityEngine;

/// <summary>
/// Base of the game's scripts: registers with FFMonoBehaviourManager while alive, so that it gets
/// UpdateOneSecond once a second and every event message.
/// </summary>
public class FFMonoBehaviour : MonoBehaviour
{
    public virtual void Awake()
    {
        FFMonoBehaviourManager.AddBehaviour(this);
    }

    public virtual void OnDestroy()
    {
        FFMonoBehaviourManager.RemoveBehaviour(this);
    }

    // 1초마다 호출.
    public virtual void UpdateOneSecond()
    {
    }

    // 게임 이벤트 메시지.
    public virtual void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
    }
}
