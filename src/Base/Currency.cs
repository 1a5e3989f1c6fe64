/*
 * Currency helpers that either show a not-enough weak tip for a currency type or read the amount
 * held in the knapsack.
 */
namespace Base
{
    public class Currency
    {
        public static void CreateNoEnoughCurrencyTip(int currencyType)
        {
            WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(currencyType, true), true);
        }

        public static int GetCurCurrencyNumFromType(int currencyType)
        {
            return KnapsackManager.GetInstance().GetItemNum(currencyType);
        }
    }
}
