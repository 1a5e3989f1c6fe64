/*
 * Numeric currency type ids; the PP id matches CurrencyType.pp (1004).
 */
namespace Base
{
    public class Constant
    {
        public const int CURRENCY_TYPE_PP = 1004;
        public const int CURRENCY_TYPE_MINIPP = 3001;
        public const int CURRENCY_TYPE_MAXPP = 3002;
    }
}
