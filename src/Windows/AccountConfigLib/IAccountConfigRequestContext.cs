using System.Threading;
using System.Threading.Tasks;

namespace AccountConfigLib
{
    /// <summary>
    /// AccountConfigRequestContext implements the synchronization behaviour of the request/response.
    /// Client will be sending the request and wait for the response to come back. Since its a blocking 
    /// call and as the request/response are of RPC mechanism, its important for the request to wait until
    /// client has sent the request and gets the response. This class helps in achieving it.
    /// </summary>
    public interface IAccountConfigRequestContext
    {
        string Response { get; set; }

        TaskCompletionSource<string> responseCompletion { get; }

        void WaitForResponse();

        void GotResponse();
    }

    public class AccountConfigRequestContext : IAccountConfigRequestContext
    {
        private ManualResetEventSlim ev;

        public string Response { get; set; }

        public TaskCompletionSource<string>  responseCompletion { get; private set; }

        /// <summary>
        /// The flag picks exactly one mechanism, an event for WaitForResponse or a task to await.
        /// The other stays null.
        /// </summary>
        public AccountConfigRequestContext(bool blocking)
        {
            if (blocking)
            {
                ev = new ManualResetEventSlim(false);
            }
            else
            {
                responseCompletion = new TaskCompletionSource<string>();
            }
        }

        /// <summary>
        /// Response must be set before this call, because the task result takes its value here. In
        /// non-blocking mode a second call throws.
        /// </summary>
        public void GotResponse()
        {
            if (ev != null) {
                ev.Set();
            }
            if (responseCompletion != null) {
                responseCompletion.SetResult(Response);
            }
        }

        /// <summary>
        /// Returns at once in non-blocking mode; await responseCompletion.Task there instead.
        /// </summary>
        public void WaitForResponse()
        {
            if (ev != null) {
                ev.Wait();
            }
        }
    }
}
