/*
 * Checks how AccountInfo splits account records and how GetSelectedAccountId picks an account only
 * when exactly one was found, and only once. It also checks how ErrorStatus turns into user text,
 * and how AccountConfigRequestContext hands back a response in blocking and non-blocking modes.
 */
using AccountConfigLib;
using System;
using System.Threading.Tasks;
using Xunit;

namespace AccountConfigLib.Tests
{
    public class AccountModelTests
    {
        [Fact]
        public void OneAccountIsSelectedOnce()
        {
            var accountInfo = new AccountInfo();
            // Five "<|>"-separated fields map in order to id, name, description, store URL and ftu
            // URL.
            accountInfo.HandleAccountInfo("id<|>name<|>desc<|>storeUrl<|>ftuUrl");

            var account = Assert.Single(accountInfo.GetDiscoveredAccountList());
            Assert.Equal(new[] { "id", "name", "desc", "storeUrl", "ftuUrl" },
                new[] { account.ctxAccountId, account.storeName, account.description, account.storeURL, account.ftuURL });
            Assert.Equal("id", accountInfo.GetSelectedAccountId());
            // The first call uses up the selection, so asking again gives an empty string.
            Assert.Equal("", accountInfo.GetSelectedAccountId());
        }

        [Fact]
        public void TwoAccountsSelectNoneAndMissingUrlsAreEmpty()
        {
            var accountInfo = new AccountInfo();
            // A ";" starts a second record: "a<|>b<|>c" lacks both URLs, while "d<|>e<|>f<|>g<|>h"
            // has five fields with "g" as its store URL.
            accountInfo.HandleAccountInfo("a<|>b<|>c;d<|>e<|>f<|>g<|>h");

            var accounts = accountInfo.GetDiscoveredAccountList();
            Assert.Equal(2, accounts.Count);
            Assert.Equal("", accounts[0].storeURL);
            Assert.Equal("", accounts[0].ftuURL);
            Assert.Equal("g", accounts[1].storeURL);
            Assert.Equal("", accountInfo.GetSelectedAccountId());
        }

        [Fact]
        public void ToUserStringGivesTextOrEnumName()
        {
            Assert.Equal("Network Error", ErrorStatus.NETWORKERROR.ToUserString());
            // An enum value with no text of its own falls back to its name.
            Assert.Equal("MULTIPLECONFIGSTORESFOUND", ErrorStatus.MULTIPLECONFIGSTORESFOUND.ToUserString());
        }

        [Fact]
        public async Task BlockingContextWaitsForResponse()
        {
            var context = new AccountConfigRequestContext(true);
            // WaitForResponse blocks until GotResponse is called, so the task must still be
            // running after 50 ms.
            var waiter = Task.Run(context.WaitForResponse);
            await Task.Delay(50);
            Assert.False(waiter.IsCompleted);

            context.Response = "done";
            context.GotResponse();
            await waiter.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("done", context.Response);
        }

        [Fact]
        public async Task NonBlockingContextCompletesWithResponse()
        {
            var context = new AccountConfigRequestContext(false);
            context.Response = "done";
            context.GotResponse();

            Assert.Equal("done", await context.responseCompletion.Task);
        }
    }
}
