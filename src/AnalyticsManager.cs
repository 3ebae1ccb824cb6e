/*
 * A singleton layer that passes user attributes, purchases and custom events straight to the
 * Tapjoy static API. The TrackEvent overloads differ only in how many parameter strings or values
 * they pass, and the missing parameters are sent as null.
 */
using TapjoyUnity;

/// <summary>
/// Analytics_Manager acts as a middle layer between Tapjoy interface.
/// Provides singleton instance.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    protected AnalyticsManager()
    {
    }

    public void SetUserId(string userId)
    {
        Tapjoy.SetUserID(userId);
    }

    public void SetUserLevel(int userLevel)
    {
        Tapjoy.SetUserLevel(userLevel);
    }

    public void SetUserFriendCount(int friendCount)
    {
        Tapjoy.SetUserFriendCount(friendCount);
    }

    public void TrackPurchase(string sku, string currency, float price)
    {
        // The last argument is always passed as null.
        Tapjoy.TrackPurchase(sku, currency, price, null);
    }
    
    public void TrackEvent(string category, string name, string para1, string para2, int value = 0)
    {
        Tapjoy.TrackEvent(category, name, para1, para2, value);
    }

    public void TrackEvent(string category, string name, string para1, int value = 0)
    {
        // The second parameter string is sent as null, so Tapjoy receives the same five-argument
        // call as the overload above.
        Tapjoy.TrackEvent(category, name, para1, null, value);
    }

    public void TrackEvent(string category, string name, int value)
    {
        Tapjoy.TrackEvent(category, name, value);
    }

    public void TrackEvent(string category, string name, params object[] values)
    {
        // Only values[0] is used, and it is unboxed as int. An empty array throws
        // IndexOutOfRangeException, and a boxed long or float throws InvalidCastException. A call
        // like TrackEvent(c, n, 5) binds to the int overload, not this one.
        TrackEvent(category, name, (int)values[0]);
    }
}
