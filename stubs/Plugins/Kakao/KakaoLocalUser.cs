// Stand-in for the Kakao SDK's local-user data, which the start scene (src/StartScene.cs) reads after KakaoManager.LocalUser
// to fill UserManager.userId, userName and access_token.
// A plain stand-in: KakaoNativeExtension.LocalUser fills it from the settings KAKAO_USER_ID, KAKAO_NICKNAME and
// KAKAO_ACCESS_TOKEN, with fixed defaults; no account or token is checked anywhere.
public class KakaoLocalUser
{
	internal static KakaoLocalUser instance;

	public static KakaoLocalUser Instance
	{
		get
		{
			if (instance == null)
				instance = new KakaoLocalUser();
			return instance;
		}
	}

	// Empty until LocalUser completes.
	public string userid = string.Empty;
	public string nickname = string.Empty;
	public string accessToken = string.Empty;
}
