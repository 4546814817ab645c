// Stand-in for the anti-cheat plugin's ObscuredInt: an int kept XOR-ed with a per-instance key so
// the plain value never sits in memory.
public struct ObscuredInt
{
    private static readonly System.Random Keys = new System.Random();

    private readonly int _key;
    private readonly int _hiddenValue;

    private ObscuredInt(int value)
    {
        lock (Keys)
            _key = Keys.Next();
        _hiddenValue = value ^ _key;
    }

    public static implicit operator ObscuredInt(int value)
    {
        return new ObscuredInt(value);
    }

    public static implicit operator int(ObscuredInt value)
    {
        return value._hiddenValue ^ value._key;
    }

    public static ObscuredInt operator ++(ObscuredInt value)
    {
        return new ObscuredInt(value + 1);
    }

    public static ObscuredInt operator --(ObscuredInt value)
    {
        return new ObscuredInt(value - 1);
    }

    public override string ToString()
    {
        return ((int)this).ToString();
    }
}
