/*
 * Declares handler signatures for access-check results, count changes, badge events, bool and
 * string notifications, and a callback that turns a SendCheckAccesInfo into CheckAccesInfos.
 */
namespace MIVENIX
{
    public delegate void CheckAccesResultEventHandler(object sender, CheckAccesInfosEventArgs e);
    public delegate void CountChangeEventDelegate(object sender, CountChangeEventArgs e);
    public delegate void EventBadge(object sender, BadgeEventArgs e);
    public delegate void EventBool(bool val);
    public delegate void EventCodeAcces(object sender, CheckAccesEventArgs e);
    public delegate void EventMessage(string val);
    public delegate CheckAccesInfos SendCheckAccesInfosDelegate(SendCheckAccesInfo _input);
}
