// Stand-in for the video ads service: plain, the ad "plays" (a printed line) and reports Success.
using System;
using UnityEngine;

namespace OHM.UnityToolkit.Ads
{
    public enum VideoAdResult
    {
        Success,
    }

    public class VideoAdsController : MonoBehaviour
    {
        public void ShowVideoAd(Action<VideoAdResult> onEnd)
        {
            Play("video", onEnd);
        }

        public void ShowRewardedAd(Action<VideoAdResult> onEnd)
        {
            Play("rewarded video", onEnd);
        }

        private void Play(string kind, Action<VideoAdResult> onEnd)
        {
            Debug.Log("Ad: a " + kind + " ad plays");
            onEnd?.Invoke(VideoAdResult.Success);
        }
    }
}
