/*
 * Shows a bool array as a square texture on this object's renderer. SetData may run on another
 * thread and only converts and stores pixels under the write lock. Update takes the same lock,
 * builds a texture from any pending pixels, shows it and clears the pending data, so each SetData
 * result is uploaded once.
 */
using System;
using System.Threading;
using System.Linq;
using UnityEngine;
public class Test : SpriteObject
{    
    public Test()
    {        
        // Each construction replaces the static weak reference, so Instance returns the most
        // recently built object while it is alive.
        _self = new WeakReference<Test>(this);
    }
    public static Test Instance
    {
        get { return _self != null ? _self.Target : null; }
    }
    readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
    Color[] _data;    
    Texture2D _texture;
    static WeakReference<Test> _self;

    public override void Awake()
    {
    }
    public override void Start()
    {
        // Base initialisation runs here from Start, because the Awake override is empty.
        base.Awake();
    }
    public override void Update()
    {
        base.Update();

        _lock.EnterWriteLock();
        if (_data != null)
        {
            // The side length is the rounded square root of the pixel count, so the array length
            // should be a perfect square; 4096 gives 64x64.
            var textureSize = Mathf.RoundToInt(Mathf.Sqrt(_data.Length));
            var texture = new Texture2D(textureSize, textureSize, TextureFormat.ARGB32, false);
            texture.SetPixels(_data);
            texture.Apply();

            GetComponent<Renderer>().material.mainTexture = texture;
            // The texture of the previous SetData is no longer shown.
            if (_texture != null)
                Destroy(_texture);
            _texture = texture;
            _data = null;
        }
        _lock.ExitWriteLock();
    }
    public void SetData(bool[] data)
    {
        _lock.EnterWriteLock();       
        // True becomes opaque white and false fully transparent black.
        _data = data.Select(visible => visible ? Color.white : new Color(0, 0, 0, 0)).ToArray();      
        _lock.ExitWriteLock();
    }
}
