/*
 * Connects to Tapjoy when the component wakes and listens for connection results while it is
 * enabled. A successful connection creates the "Announcement" placement if none exists yet. A
 * failed connection logs and calls Connect again, and TapjoyUpdate also reconnects whenever Tapjoy
 * reports it is not connected.
 */
using TapjoyUnity;

public class AdManager : Singleton<AdManager>
{
    private const string kTapjoySdkKey = "YOUR_TAPJOY_SDK_KEY";

    public TJPlacement FiveRocksAnnounce;

    protected AdManager() { }

    void Awake()
    {
        Tapjoy.Connect(kTapjoySdkKey);
    }

    void OnEnable()
    {
        // Add Event Handlers for connection success/failure
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;
    }

    void OnDisable()
    {
        // Remove Event Handlers for connection success/failure
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleConnectFailure;
    }

    public void HandleConnectSuccess()
    {
        
        // The null check means later connect successes, such as after a retry, keep the placement
        // that already exists.
        if (this.FiveRocksAnnounce == null) {
            this.FiveRocksAnnounce = TJPlacement.CreatePlacement("Announcement");
        }
        
    }

    public void HandleConnectFailure()
    {
     		UnityEngine.Debug.Log("C#: Handle Connect Failure");
     		Tapjoy.Connect(kTapjoySdkKey);
    }

    public void TapjoyUpdate(bool splash_start)
    {

        // When not connected, this starts a connection and returns, so nothing more runs in this
        // call.
        if (!Tapjoy.IsConnected) {
            Tapjoy.Connect(kTapjoySdkKey);
            return;
        }

    }

}
