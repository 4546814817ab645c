using UnityEngine;

/// <summary>
/// Base of scene objects drawn as a sprite; subclasses override the lifecycle methods.
/// </summary>
public class SpriteObject : MonoBehaviour
{
    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
