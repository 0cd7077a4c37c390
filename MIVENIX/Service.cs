namespace MIVENIX
{
	/// <summary>
	/// Types des différents services pour enum Service et Service T_Service .
	/// </summary>
	public enum Service { C_NoService=0, C_Restauration, C_Frais, C_Acces, C_Reservation, C_Cafeteria, C_TousServices, C_Photocopie, C_boisson, c_foyer, c_retard,c_serviceEnd};
}
