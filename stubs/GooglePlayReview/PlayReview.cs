// Stand-in for the Google Play In-App Review plugin (Google.Play.Review, Google.Play.Common): a
// review flow is requested and launched as operations a coroutine can wait on; each completes
// without error on a later frame, and each step is written to the log.
using System;
using Google.Play.Common;
using StubsInternal;

namespace Google.Play.Common
{
    // The result type of an operation that gives no value.
    public class VoidResult
    {
    }

    // An operation that finishes on a later frame; a coroutine waits for it with yield return.
    public class PlayAsyncOperation<TResult, TError> : UnityEngine.CustomYieldInstruction
    {
        private TResult result;

        public bool IsDone { get; private set; }

        public TError Error { get; private set; }

        public override bool keepWaiting
        {
            get { return !IsDone; }
        }

        public TResult GetResult()
        {
            return result;
        }

        internal void Finish(TResult value, TError error)
        {
            result = value;
            Error = error;
            IsDone = true;
        }
    }
}

namespace Google.Play.Review
{
    public enum ReviewErrorCode
    {
        NoError
    }

    // What the store hands out for one launch of the review flow.
    public class PlayReviewInfo
    {
        internal PlayReviewInfo()
        {
        }
    }

    public class ReviewManager
    {
        public PlayAsyncOperation<PlayReviewInfo, ReviewErrorCode> RequestReviewFlow()
        {
            Log("Review flow requested");
            PlayAsyncOperation<PlayReviewInfo, ReviewErrorCode> operation = new PlayAsyncOperation<PlayReviewInfo, ReviewErrorCode>();
            LaterFrame.Run(() =>
            {
                Log("Review info received");
                operation.Finish(new PlayReviewInfo(), ReviewErrorCode.NoError);
            });
            return operation;
        }

        public PlayAsyncOperation<VoidResult, ReviewErrorCode> LaunchReviewFlow(PlayReviewInfo reviewInfo)
        {
            if (reviewInfo == null)
            {
                throw new ArgumentNullException("reviewInfo");
            }
            Log("Review flow launched");
            PlayAsyncOperation<VoidResult, ReviewErrorCode> operation = new PlayAsyncOperation<VoidResult, ReviewErrorCode>();
            LaterFrame.Run(() =>
            {
                Log("Review flow finished");
                operation.Finish(new VoidResult(), ReviewErrorCode.NoError);
            });
            return operation;
        }

        private static void Log(string line)
        {
            UnityEngine.Debug.Log("[PlayReview] " + line);
        }
    }
}
