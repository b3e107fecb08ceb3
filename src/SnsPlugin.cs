/// <summary>
/// Static wrappers that pass a message to the plugin for each of three sharing services and return
/// its bool result unchanged.
/// </summary>
public class SnsPlugin
{
    public static string twitterURL = "https://twitter.com/intent/tweet?&text={0}";

    public static bool FacebookStart(string message)
    {
        return FacebookPlugin.FacebookStart (message);
    }

    public static bool TwitterStart(string message)
    {
        return TwitterPlugin.TwitterStart (message);
    }

    public static bool LineStart(string message)
    {
        return LinePlugin.LineStart (message);
    }
}
