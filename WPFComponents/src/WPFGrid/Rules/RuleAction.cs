/*
 * Grid rule actions; ChangeVisibility is the only member, value zero.
 */
namespace WPFComponents.WPFGrid.Rules
{
    public enum RuleAction
    {
        ChangeVisibility,
    }
}
