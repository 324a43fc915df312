using Microsoft.Win32;

namespace EngineConverter.Utility.ModifyRegistry
{
    /// <summary>
    /// Keeps the program's settings as values of one subkey, named after the program, under
    /// BaseRegistryKey.
    /// </summary>
    class ModifyRegistry
    {
        const string subKey = @"SOFTWARE\EngineConverter";

        public RegistryKey BaseRegistryKey { get; set; }

        /// <summary>
        /// Returns the stored value, or null when nothing is stored under name.
        /// </summary>
        public string Read(string name)
        {
            using (RegistryKey key = BaseRegistryKey.OpenSubKey(subKey))
            {
                if (key == null) return null;
                return (string)key.GetValue(name);
            }
        }

        public bool Write(string name, object value)
        {
            using (RegistryKey key = BaseRegistryKey.CreateSubKey(subKey))
            {
                key.SetValue(name, value);
            }
            return true;
        }

        /// <summary>
        /// Removes the value stored under name; nothing happens when there is none.
        /// </summary>
        public void DeleteKey(string name)
        {
            using (RegistryKey key = BaseRegistryKey.OpenSubKey(subKey, true))
            {
                if (key != null) key.DeleteValue(name, false);
            }
        }
    }
}
