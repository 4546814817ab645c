public static class ObjectExtensions
{
    /// <summary>
    /// True for null and for a destroyed object, as the engine's equality tells.
    /// </summary>
    public static bool IsNull(this UnityEngine.Object item)
    {
        return item == null;
    }
}
