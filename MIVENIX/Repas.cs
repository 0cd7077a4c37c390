namespace MIVENIX
{
    /// <summary>Meal ids of table REPAS that the code names; 0 is stored as null.</summary>
    public enum Repas { repasInconnu = 0 }

    /// <summary>Values of TARIF.FORFAIT_TICKET and of the wallets' sous-service.</summary>
    public enum FORFAIT_OR_TICKET { forfait = 1, ticket = 2 }
}
