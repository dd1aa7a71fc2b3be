/*
 * Carries the outcome of an asynchronous step. Success is one shared instance, while GetFailed
 * builds a new failed result that holds its message.
 */
namespace drabeNia.Common
{
    public class AsyncResult
    {
        public static AsyncResult Success;
        static AsyncResult()
        {
            Success = new AsyncResult()
            {
                IsSuccess = true,
            };
        }
        public string ErrorMsg { get; private set; }
        public bool IsSuccess { get; private set; }

        public static AsyncResult GetFailed(string errMsg)
        {
            return new AsyncResult()
            {
                IsSuccess = false,
                ErrorMsg = errMsg,
            };
        }
    }
}
