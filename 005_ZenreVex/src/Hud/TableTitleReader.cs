/*
 * Polls a caller-supplied title getter until the verifier accepts the title or the wait budget
 * runs out, and returns the last title read. The async form runs the same loop on a pool task with
 * the default 2000 ms limit.
 */
using System;
using System.Threading;

namespace ZenreVex.Hud
{
    public class TableTitleReader
    {
        public async System.Threading.Tasks.Task<string> ReadTitleUntilVerifiedAsync(Func<string> getTableTitle, IVerifyTableTitle iVerifyTableTitle, int intervalMs = 50)
        {
            return await System.Threading.Tasks.Task<string>.Factory.StartNew(()=>ReadTitleUntilVerified(getTableTitle, iVerifyTableTitle, intervalMs));
        }
        
        public string ReadTitleUntilVerified(Func<string> getTableTitle, IVerifyTableTitle iVerifyTableTitle, int intervalMs = 50, int maxWaitTimeMs = 2000)
        {
            var title = getTableTitle();
            var sumTimeWaitMs = 0;
            while (title == null || !iVerifyTableTitle.Verify(title))
            {
                Thread.Sleep(intervalMs);
                sumTimeWaitMs+=intervalMs;
                title = getTableTitle();
                // The limit is checked after sleeping, so with 50 ms steps the loop stops after 41
                // sleeps (2050 ms); the returned title may then be null or unverified.
                if(sumTimeWaitMs>maxWaitTimeMs)
                    break;
            }

            return title;
        }
    }
}
