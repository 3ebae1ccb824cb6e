/// <summary>
/// Kakao request kinds numbered from zero, where Unknown is 0 and is therefore the default value,
/// and DeleteUser is the last at 30.
/// </summary>
public enum KakaoAction
{
	Unknown,
	Init,
	Authorized,
	Login,
	LocalUser,
	Friends,
	ShowMessageBlockDialog,
	SendLinkMessage,
	PostToKakaoStory,
	Logout,
	Unregister,
	Token,
	ShowAlertMessage,
	InvitationEvent,
	InvitationStates,
	InvitationHost,
	LoadGameInfo,
	LoadGameUserInfo,
	UpdateUser,
	UseHeart,
	UpdateResult,
	UpdateMultipleResults,
	LoadLeaderboard,
	BlockMessage,
	SendLinkGameMessage,
	SendInviteLinkGameMessage,
	LoadGameFriends,
	LoadGameMessages,
	AcceptGameMessage,
	AcceptAllGameMessages,
	DeleteUser
}
