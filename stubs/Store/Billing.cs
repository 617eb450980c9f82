// Stand-in for the app store's billing service: the game is unpaid and a purchase fails. Only a
// test's own call to SetPaid changes that; nothing in the game, no setting and no start does.
// As a store answers when its purchase dialog closes, the answer comes through the engine loop
// about 1 s of game time after the purchase is asked for, never inside the call.
using System;

namespace Store
{
    public static class Billing
    {
        const float DialogTime = 1f;
        static bool paid;

        public static bool IsPaid => paid;

        /// <summary>Asks the store to buy the full game; done gets whether it was bought once the dialog closes.</summary>
        public static void Purchase(Action<bool> done) => UnityEngine.World.After(DialogTime, () => done(paid));

        /// <summary>For tests only.</summary>
        public static void SetPaid(bool value) { paid = value; }
    }
}
