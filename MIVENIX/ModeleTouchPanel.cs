namespace MIVENIX
{
    /// <summary>
    /// Hardware model of the touch panel.
    /// </summary>
    public enum ModeleTouchPanel { unknown, IOVU, chipsee, PCWindows }
}
