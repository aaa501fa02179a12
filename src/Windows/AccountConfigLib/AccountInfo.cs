using System;
using System.Collections.Generic;

namespace AccountConfigLib
{
    /// <summary>
    /// AccountInfo have multiple discovered account lists, account id picked at the UI and the account we need to connect to.
    /// </summary>
    public class AccountInfo
    {
        private List<Account> discoveredAccounts;

        private Account selectedAccount;

        public AccountInfo()
        {
            discoveredAccounts = new List<Account>();
            selectedAccount = null;
        }

        /// <summary>
        /// Selects an account only when exactly one is known. With none or several, the selection
        /// is cleared and a choice has to come from elsewhere.
        /// </summary>
        public void HandleAccountInfo(string param)
        {
            ParseAccountInfo(param);
            // Parsing appends to the list rather than replacing it, so this count includes
            // accounts from earlier calls unless ClearAccountInfo ran first.
            if (discoveredAccounts.Count == 1)
                selectedAccount = discoveredAccounts[0];
            else
                selectedAccount = null;
        }

        /*
         * Parse the incoming RPC message, accounts are separated by ';'.
         * The fields of an account are separated by "<|>" in this order:
         * account id<|>store name<|>description[<|>store URL[<|>FTU URL]]
         */
        private void ParseAccountInfo(string param)
        {
            string[] accounts = param.Split(new char[] { ';' },
                                          StringSplitOptions.RemoveEmptyEntries);
            foreach (string account in accounts)
            {
                // Each entry needs at least three fields, otherwise the indexing below throws.
                string[] accountDetails = account.Split("<|>");

                Account newAccount = new Account();
                newAccount.ctxAccountId = accountDetails[0];
                newAccount.storeName = accountDetails[1];
                newAccount.description = accountDetails[2];
                if (accountDetails.Length > 3)
                    newAccount.storeURL = accountDetails[3];
                else
                    newAccount.storeURL = "";
                if (accountDetails.Length > 4)
                    newAccount.ftuURL = accountDetails[4];
                else
                    newAccount.ftuURL = "";

                discoveredAccounts.Add(newAccount);
            }
        }

        /// <summary>
        /// The selection is handed out once: reading it clears it, so a second call returns an
        /// empty string.
        /// </summary>
        public string GetSelectedAccountId()
        {
            string accountId = string.Empty;
            if (selectedAccount != null)
            {
                accountId = selectedAccount.ctxAccountId;
                selectedAccount = null;
            }
            return accountId;
        }

        public List<Account> GetDiscoveredAccountList()
        {
            // This is the live list, not a copy, so ClearAccountInfo empties it for every holder.
            return discoveredAccounts;
        }

        public void ClearAccountInfo()
        {
            // Only the list is cleared; a pending selection survives.
            discoveredAccounts.Clear();
        }
    }
}
