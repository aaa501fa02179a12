namespace AccountConfigLib
{
    /// <summary>
    /// Interface to give account details. When somebody send the account id to connect to, we would query the IAccountDetails interface
    /// to get the account display name and details. 
    /// </summary>
    public interface IAccountDetails
    {
        string storeName { get; set; }
        string storeID { get; set; }
        string storeURL { get; set; }
        /// <summary>
        /// An account id sent to connect is looked up against this value.
        /// </summary>
        string ctxAccountId { get; set; }
    }
}
