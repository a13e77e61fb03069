/*
 * Holds shared string values: the two halves of a profile-picture address that go on either side
 * of a user ID, and the key names used for values kept in PlayerPrefs.
 */
using UnityEngine;

public static class Constants
{
	public static string PICTURE_BASE_URL_START = "https://graph.facebook.com/";
	public static string PICTURE_BASE_URL_END = "/picture?type=normal";
    public static string PURCHASED_PRODUCTS = "purchased_products";
    public static string SAVED_LANGUAGE_KEY = "saved_language";
    public static string SCORE_TO_RATE_KEY = "score_to_rate";
    public static string HAS_RATED_GAME_KEY = "has_rated";
    public static string PLAYER_NAME = "player_name";
}
