// Stand-in for the Kakao Game SDK's KakaoResponseHandler and its two callback delegates, written from the game's calls.
// A plain stand-in: it only declares the delegate types every Kakao call takes (complete: no arguments; error: a status
// code and a message, both strings, as MenuScene.MessageBox compares them). The stand-in's calls answer through them on a
// later frame (see KakaoStandIn.cs).
public class KakaoResponseHandler
{
	public delegate void CompleteDelegate();

	public delegate void ErrorDelegate(string status, string message);
}
