/// <summary>
/// Serializable notification holding a title and body text.
/// </summary>
[System.Serializable]
public class NotificationText
{
    public string title;
    public string body;
}
