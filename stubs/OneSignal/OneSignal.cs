// Stand-in for the OneSignal push SDK: IdsAvailable answers a stand-in player id and push token on a later frame.
using UnityEngine;

public static class OneSignal
{
    public const string StandInPlayerId = "00000000-0000-4000-8000-000000000001";

    public const string StandInPushToken = "stand-in-push-token";

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public static void IdsAvailable(IdsAvailableCallback callback)
    {
        Engine.Later(() =>
        {
            if (callback != null) callback(StandInPlayerId, StandInPushToken);
        });
    }
}
