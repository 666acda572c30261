namespace CYVATRA.UI
{
    public static class CurrencyUtils
    {
        /// <summary>
        /// The player prefs key of a currency's balance; its "_Deposit" and "_Withdraw" variants
        /// hold the amounts added and spent.
        /// </summary>
        public static string GetMoneyPlayerPrefName(MoneyType moneyType)
        {
            return moneyType == MoneyType.Coin ? "Credits" : "Credits." + moneyType;
        }
    }
}
