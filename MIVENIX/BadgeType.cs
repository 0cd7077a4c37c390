/*
 * Lists badge categories as ints numbered from 0 in declaration order.
 */
namespace MIVENIX
{
	public enum BadgeType : int { BadgeClient, BadgeJetable, BadgeTechnique, BadgeOubli ,NoBadge, Puce_UID}
}
