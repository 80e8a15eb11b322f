// Stand-in for the Supersonic (IronSource) rewarded-video SDK (global Supersonic* types): no ad network here; after
// initRewardedVideo a video is available (unless the host's `ads off` sets StandInAds.NoFill), each change of that
// raises onVideoAvailabilityChangedEvent, and showing a video runs the open/start/end/rewarded/closed events at once.
using System;

public class SupersonicError
{
}

public class SupersonicPlacement
{
}

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    public static event Action onVideoStartEvent;
    public static event Action onVideoEndEvent;

    /// <summary>A shown video plays to its end and grants its reward.</summary>
    internal static void RunRewardedVideo()
    {
        if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
        if (onVideoStartEvent != null) onVideoStartEvent();
        if (onVideoEndEvent != null) onVideoEndEvent();
        if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(new SupersonicPlacement());
        if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
    }

    /// <summary>Makes a change to what the network can show; when the answer changes, raises the availability event.</summary>
    internal static void ChangeAvailability(Action change)
    {
        bool before = Supersonic.Agent.isRewardedVideoAvailable();
        change();
        bool now = Supersonic.Agent.isRewardedVideoAvailable();
        if (now != before && onVideoAvailabilityChangedEvent != null) onVideoAvailabilityChangedEvent(now);
    }
}

/// <summary>
/// Set by the host's `ads off` (a test's call): the network then has no video to show.
/// </summary>
public static class StandInAds
{
    static bool noFill;

    public static bool NoFill
    {
        get { return noFill; }
        set { SupersonicEvents.ChangeAvailability(() => noFill = value); }
    }
}

public interface SupersonicIAgent
{
    void start();
    void onResume();
    void onPause();
    void shouldTrackNetworkState(bool track);
    void validateIntegration();
    void initRewardedVideo(string appKey, string userId);
    bool isRewardedVideoAvailable();
    void showRewardedVideo();
}

public class Supersonic
{
    static readonly SupersonicIAgent agent = new StandInAgent();

    public static SupersonicIAgent Agent
    {
        get { return agent; }
    }

    class StandInAgent : SupersonicIAgent
    {
        bool rewardedVideoReady;

        public void start()
        {
        }

        public void onResume()
        {
        }

        public void onPause()
        {
        }

        public void shouldTrackNetworkState(bool track)
        {
        }

        public void validateIntegration()
        {
        }

        public void initRewardedVideo(string appKey, string userId)
        {
            SupersonicEvents.ChangeAvailability(() => rewardedVideoReady = true);
        }

        public bool isRewardedVideoAvailable()
        {
            return rewardedVideoReady && !StandInAds.NoFill;
        }

        public void showRewardedVideo()
        {
            if (rewardedVideoReady)
            {
                SupersonicEvents.RunRewardedVideo();
            }
        }
    }
}
