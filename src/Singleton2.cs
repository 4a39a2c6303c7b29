/// <summary>
/// Builds the single T eagerly when the type initializes and exposes it as Instance.
/// </summary>
public abstract class Singleton2<T> where T : Singleton2<T>, new()
{
    public static readonly T Instance = new T();

    protected Singleton2() { }
}
