namespace MIVENIX
{
	/// <summary>
	/// ModeleEnd marks the end of the values. New models go before it.
	/// </summary>
	public enum ModeleBadge {
		ModeleCodeBarreDMI, ModeleCartePuce, ModeleHandKey,
		ModeleDCN, ModeleProxDMI, ModeleUnknown, ModeleCRIC, ModeleProxLattes, ModeleCodeBarreDMI10, ModeleCodeBarreDMI12
		,ModeleARD, ModeleSTID_LorraineMultipass, ModeleSTID_MyFare, ModeleSTID_CarteJeuneMidiPyr, ModeleSYTEL, ModeleNotRemplie, ModeleEnd
	};
}
