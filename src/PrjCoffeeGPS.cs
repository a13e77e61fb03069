/// <summary>
/// Holds constant string ids for five achievements, one for each beer count from one to five, one
/// score leaderboard and the application package name, all as compile-time constants.
/// </summary>
public static class PrjCoffeeGPS
{
    public const string achievement_1_beer = "YOUR_ACHIEVEMENT_ID_1_BEER";
    public const string achievement_2_beers = "YOUR_ACHIEVEMENT_ID_2_BEERS";
    public const string achievement_3_beers = "YOUR_ACHIEVEMENT_ID_3_BEERS";
    public const string achievement_4_beers = "YOUR_ACHIEVEMENT_ID_4_BEERS";
    public const string achievement_5_beers = "YOUR_ACHIEVEMENT_ID_5_BEERS";
    public const string leaderboard_score = "YOUR_LEADERBOARD_ID_SCORE";
    public const string package_name = "com.EldeRa.ProjectCoffee";
}
