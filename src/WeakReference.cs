/// <summary>
/// A weak reference whose Target is null once the object is gone.
/// </summary>
public class WeakReference<T> where T : class
{
    private readonly System.WeakReference<T> _reference;

    public WeakReference(T target)
    {
        _reference = new System.WeakReference<T>(target);
    }

    public T Target
    {
        get
        {
            T target;
            return _reference.TryGetTarget(out target) ? target : null;
        }
    }
}
