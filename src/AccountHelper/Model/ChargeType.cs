/*
 * Tells expense entries (Cost) apart from income entries (Charge).
 */
namespace AccountHelper.Model
{
    public enum ChargeType
    {
        Cost,
        Charge
    }
}
