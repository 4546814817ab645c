using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public static class SettingsStorage
{
    /// <summary>The control scheme: 0 by default.</summary>
    public static readonly IntSetting Controller = new IntSetting("Controller", 0);

    public class IntSetting
    {
        private readonly string _key;
        private readonly int _defaultValue;

        public IntSetting(string key, int defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public int Read()
        {
            return PlayerPrefs.GetInt(_key, _defaultValue);
        }
    }
}
