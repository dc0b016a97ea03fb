/// <summary>
/// Keeps a static registry of every constructed instance, so that Init can reset them all by
/// calling each one's Initialize.
/// </summary>
public abstract class GDBase
{
    private static System.Collections.ArrayList _GDList = new System.Collections.ArrayList();

    public static void Init()
    {
        for (int i = 0; i < _GDList.Count; ++i)
        {
            ( (GDBase)_GDList[i] ).Initialize();
        }
    }

    public GDBase()
    {
        _GDList.Add( this );
    }

    public abstract void Initialize();
}
