/// <summary>
/// シーン遷移時のイベント
/// </summary>
public interface ISceneLoadEvent
{
    void LoadFirst();
    void LoadStart();
    /// <summary>
    /// SceneLoaderThread polls this once per frame until it returns true.
    /// </summary>
    bool LoadEffectOut();
    bool LoadEffectIdle();
    bool LoadEffectIn();
    void LoadEnd();
}
