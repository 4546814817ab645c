/*
 * What a product's Price is paid in; MoneyItem uses Credits.
 */
namespace Game
{
    public enum PriceCurrency
    {
        Credits,
        Research
    }
}
