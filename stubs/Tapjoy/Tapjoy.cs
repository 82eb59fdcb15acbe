// Stand-in for Tapjoy (TapjoyUnity): the balance poll does nothing; no caller reads an answer.
namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static void GetCurrencyBalance()
        {
        }
    }
}
