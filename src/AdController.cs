/// <summary>
/// Ad slots. Each value is also the slot's index in AdOffline's grid.
/// </summary>
public class AdController
{
    public enum AdBannerID
    {
        Rewarded = 4,
        Splash = 5
    }
}
