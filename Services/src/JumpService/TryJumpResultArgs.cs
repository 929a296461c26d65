/*
 * Wraps a TryJumpResult for reporting a jump attempt's outcome. Ok is a shared success instance.
 */
namespace Services.JumpService
{
    public class TryJumpResultArgs
    {
        public TryJumpResultArgs(TryJumpResult jumpResult)
        {
            JumpResult = jumpResult;
        }

        public static readonly TryJumpResultArgs Ok = new TryJumpResultArgs(TryJumpResult.Ok);

        public TryJumpResult JumpResult {get; private set; }
    }
}
