/// <summary>
/// A panel whose appearance is done once it shows and whose hiding is done once it is closed.
/// </summary>
public class Prefab2D : GuiPanel
{
    public bool IsCompleteAppearEffect()
    {
        return gameObject.activeInHierarchy;
    }

    public bool IsCompleteHideEffect()
    {
        return !gameObject.activeSelf;
    }
}
