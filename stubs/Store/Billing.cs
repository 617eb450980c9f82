// Stand-in for the app store's billing service: the game is unpaid and a purchase fails. Only a
// test's own call to SetPaid changes that; nothing in the game, no setting and no start does.
using System;

namespace Store
{
    public static class Billing
    {
        static bool paid;

        public static bool IsPaid => paid;

        /// <summary>Asks the store to buy the full game; done gets whether it was bought.</summary>
        public static void Purchase(Action<bool> done) => done(paid);

        /// <summary>For tests only.</summary>
        public static void SetPaid(bool value) { paid = value; }
    }
}
