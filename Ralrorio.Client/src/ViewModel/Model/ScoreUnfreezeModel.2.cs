/*
 * Builds a flat record from a string dictionary: the constructor passes the dictionary to Update,
 * which copies each known key into its property and uses an empty string for any key that is
 * absent. The properties raise no change notification, so values from a later Update call are not
 * announced to anything bound to the instance.
 */
using System.Collections.Generic;

namespace Ralrorio.Client.ViewModel.Model
{
    public class ScoreUnfreezeModel
    {
        public ScoreUnfreezeModel(Dictionary<string, string> dictionary)
        {
            Update(dictionary);
        }

        /// <summary>
        /// Update never reads Index, so on a new instance it stays null until assigned directly.
        /// </summary>
        public string Index { get; set; }
        public string StockCode { get; set; }
        public string StockName { get; set; }
        public string ClientAccount { get; set; }
        public string ClientName { get; set; }
        public string TotalAmount { get; set; }
        public string NormalFrozenAmount { get; set; }
        public string ShareFrozenAmount { get; set; }
        public string NormalUnfrozenAmount { get; set; }
        public string ShareUnfrozenAmount { get; set; }
        public string LeftIntegralValue { get; set; }

        public void Update(Dictionary<string, string> dictionary)
        {
            // Each key is checked before it is read, so a missing key gives "" rather than
            // KeyNotFoundException. For example, a dictionary holding only StockCode gives that
            // code and "" for the other nine properties read here. A null dictionary throws at the
            // first ContainsKey.
            StockCode = dictionary.ContainsKey("StockCode") ? dictionary["StockCode"] : "";
            StockName = dictionary.ContainsKey("StockName") ? dictionary["StockName"] : "";
            ClientAccount = dictionary.ContainsKey("ClientAccount") ? dictionary["ClientAccount"] : "";
            ClientName = dictionary.ContainsKey("ClientName") ? dictionary["ClientName"] : "";
            TotalAmount = dictionary.ContainsKey("TotalAmount") ? dictionary["TotalAmount"] : "";
            NormalFrozenAmount = dictionary.ContainsKey("NormalFrozenAmount") ? dictionary["NormalFrozenAmount"] : "";
            ShareFrozenAmount = dictionary.ContainsKey("ShareFrozenAmount") ? dictionary["ShareFrozenAmount"] : "";
            NormalUnfrozenAmount = dictionary.ContainsKey("NormalUnfrozenAmount")
                                       ? dictionary["NormalUnfrozenAmount"]
                                       : "";
            ShareUnfrozenAmount = dictionary.ContainsKey("ShareUnfrozenAmount")
                                      ? dictionary["ShareUnfrozenAmount"]
                                      : "";
            LeftIntegralValue = dictionary.ContainsKey("LeftIntegralValue") ? dictionary["LeftIntegralValue"] : "";
        }
    }
}
