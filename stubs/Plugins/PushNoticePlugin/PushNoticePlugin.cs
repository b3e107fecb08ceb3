// Stand-in for the native push-notification bridge (APNs / Firebase registration). This machine
// registers for no push notices: the registration id is empty.
public class PushNoticePlugin
{
    /// <summary>Would register the device for push notices.</summary>
    public static void PushNotice()
    {
    }

    public static string getRegistrationId()
    {
        return string.Empty;
    }
}
