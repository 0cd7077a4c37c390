/*
 * Lists bourse kinds as integers, AutreBourse at 0 and the rest numbered upward in declaration
 * order.
 */
namespace MIVENIX
{
    public enum TypeBourse
    {
        AutreBourse = 0,
        BourseNationale,
        RemisePrincipe,
        PrimeQualification,
        PrimeEquipement,
        PrimeEntree,
        BourseMerite,
        PrimeInternat,
        Quotient_Bourses1,
        Quotient_Bourses2,
        Quotient_Bourses3,
        quotient_bourses4,
        Reduction_bourse
    }
}
