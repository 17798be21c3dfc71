// Plain stand-in for the OneSignal push notification SDK: it starts and says so; no notifications arrive here.
using System;

public class OSNotificationOpenedResult { }

public static class OneSignal
{
    public static Builder StartInit(string appId) => new Builder(appId);

    public class Builder
    {
        private readonly string appId;
        public Builder(string appId) { this.appId = appId; }
        public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) => this;
        public void EndInit() => Console.WriteLine("[push] OneSignal started for app " + appId);
    }
}
