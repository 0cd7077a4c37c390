/*
 * Pairs a site code with a badge number, and lists badge reader technologies.
 */
using DMI;

namespace MIVENIX
{
	public struct BadgeNumSite { public int codesite; public int badgeNum; }
	

	public enum BadgeReaderType { unknown, barcode, prox,proxMyFare,prox_bi_techno}
}
