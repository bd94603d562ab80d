/*
 * A store purchase as ServerService.VerifyReceipt sends it to the game server for verification.
 */
using System.Collections.Generic;

namespace BELRENEXMaha
{
    public class AppstoreItem
    {
        /// <summary>
        /// The game server's pack id.
        /// </summary>
        public string ID;
        public string currency;
        public double price;
        public AppstorePaymentTransaction PaymentTransaction;
    }

    public class AppstorePaymentTransaction
    {
        public string productIdentifier;
        public string transactionIdentifier;
        /// <summary>
        /// The store's receipt for the transaction, as the store gave it.
        /// </summary>
        public string transactionReceipt;

        public Dictionary<string, object> ToDict()
        {
            return new Dictionary<string, object>()
            {
                { "productIdentifier", productIdentifier },
                { "transactionIdentifier", transactionIdentifier },
                { "transactionReceipt", transactionReceipt }
            };
        }
    }
}
