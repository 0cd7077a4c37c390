// Replacement for the DMI utility library (not part of the sources): a three-state boolean.
namespace DMI
{
    /// <summary>The numbers are stored in the database (LECTEUR.ENTREE: 1/0, -1 when not set).</summary>
    public enum DMIBool
    {
        Unknown = -1,
        False = 0,
        True = 1
    }

    public static class DMIBoolConvert
    {
        public static DMIBool fromBool(bool value)
        {
            return value ? DMIBool.True : DMIBool.False;
        }
    }
}
