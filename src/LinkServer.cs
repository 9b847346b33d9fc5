/*
 * Static settings shared by the network code. url is the API base that callers append endpoint
 * names to, such as "gem_shop" or "fish_collection". The other url fields are bases for image
 * folders, and the remaining strings are keys and form or preference field names.
 */
using UnityEngine;

public class LinkServer
{
	public static string url = "http://dev.gameserver.example/blog/public/api/";
	public static string url_news = "http://dev.gameserver.example/blog/image/news/";
	public static string url_info = "http://dev.gameserver.example/blog/image/informasi/";
    public static string urlFish = "http://dev.gameserver.example/blog/image/fish/";
    public static string urlAvatar = "http://dev.gameserver.example/blog/image/user/";
    public static string urlAvatarBot = "http://dev.gameserver.example/blog/image/bot/";

    public static string url_mike = "http://api.pointspartner.example/";
    public static string api_secret = "YOUR_API_SECRET";
	public static string THE_KEY = "YOUR_THE_KEY";
	
	public static string ROOM_ID = "RoomID";
	public static string SESSION = "session_id";
	public static string USER_ID = "user_id";
	public static string DEVICE_ID = "device_id";
	public static int VERSION = 52;
}
