using UnityEngine;

/// <summary>
/// One display text, looked up by the position of a StringData.ID member.
/// </summary>
public struct stStringData {
	public string text;

	public stStringData(string text_) {
		text = text_;
	}
}

//
// stStringData.data에 추가되면 같은 방식으로 찾아서 넣을 것!
//

public class StringData {
    /// <summary>
    /// Each member's position is its index into data, since no explicit values are given. Add,
    /// remove or reorder members only together with the matching data entry.
    /// </summary>
    public enum ID
    {
        kStringApplicationQuit,
		kStringBuyCharacter,
		kStringBuyItemByPoint,
		kStringBuyItemByGold,
		kStringBuyItemByDiamond,
		kStringCharacterExpired,
		kStringCharacterLevelUp,
		kStringCouponFail,
		kStringCouponSuccess,
		kStringErrorBuyCash,
		kStringErrorNetwork,
		kStringErrorUnknown,
		kStringGiftLimit,
		kStringHeartIsAlreadyFull,
		kStringKakaoLogout,
		kStringLeave,
		kStringNewMessage,
		kStringNotEnoughDiamond,
		kStringNotEnoughGold,
		kStringNotEnoughHeart,
		kStringNotEnoughPoint,
		kStringNPC,
		kStringPurchaseDiamond,
		kStringRankingStageLocked,
		kStringReviewPlease,
		kStringRushAndGoldText,
		kStringSendHelp,
		kStringSendInvitation,
		kStringSendInvitationiOS,
		kStringSendPoint,
		kStringServiceNotAvailable,
		kStringSkillMaxLevel,
		kStringSkillUpgradeConfirm,
		kStringSkillUpgradeDescription,
		kStringSkillUpgradeNotAvailable,
		kStringStageRestricted,
		kStringUnlockStageConfirm,
		kStringUpgradeSkill,
		kStringVersionRestricted,
		kStringWelcomeBack,
		kStringWorkingProgress,
		kStringGuestLoginConfirm,
		kStringBuyPointItemConfirm,
		kStringBuySpecialItemConfirm,
		kStringVisitTomorrow,
		kStringOwnItem,
		kStringBillingNotSupported,
		kStringSendBoastMessageSuccess,

        //카카오톡 에러 코드
        kStringKakaoErrorMessage8,
        kStringKakaoErrorMessage10,
        kStringKakaoErrorMessage11,
        kStringKakaoErrorMessage13,
        kStringKakaoErrorMessage14,
        kStringKakaoErrorMessage15,
        kStringKakaoErrorMessage32,
        kStringKakaoErrorMessage31,
        kStringKakaoErrorMessage9798,
		
		/// <summary>
		/// Sits after the error-code group, so its text is the 58th entry of data, data[57].
		/// </summary>
		kStringTimeRankingStageLocked,

		kStringFaceBookError,
	}


	/// <summary>
	/// Entries follow the order of ID. The trailing numbers count from 1, so entry n is data[n -
	/// 1]. The texts for entries 3 and 43 are the same but stay separate slots, so that later
	/// entries keep their positions. \n starts a new line of the shown text.
	/// </summary>
	public static stStringData[] data = {
		new stStringData("Do you really want to quit?"),                                //1. 게임종료팝업멘트
		new stStringData("Your new costume\npurchase is complete."),          //2. 최초결제 보상지급 창
		new stStringData("Would you like to purchase\nusing Social Points?"),          //3. 소셜점수로결제시 활성화되는 멘트
		new stStringData("Would you like to\npurchase using Gold??"),                   //4. 골드로결제시 활성화되는 멘트
		new stStringData("Would you like to\npurchase using Diamonds?"),                //5. 다이아로결제시 활성화되는 멘트
		new stStringData("Costume rental time has expired, please change the work order."),             //6. 대여기간만료 팝업
		new stStringData("Character Level Up Complete!"),                 //7. 레벨업 성공
		new stStringData("This coupon number is unavailable."),                        //8. 쿠폰등록실패
		new stStringData("Coupon reward was paid.\nPlease check your inbox."),          //9. 쿠폰등록성공
		new stStringData("There was an error during a diamond payment.\nPlease restart the game and then open the store."), //10. 캐시결제에러
		new stStringData("An error occurred because the network is unstable.\nDo you want to retry?"),                     //11. 기타 네트워크 에러
		new stStringData("Sorry.\nAn unknown problem has occurred."),                   //12. 예외처리된 상태
		new stStringData("You have sent the maximum\namount of gifts today."),          //13. Success! You Gifted 10 Meats팝업 닫기
		new stStringData("You have Meat.\nYou can purchase Meat after using all your Meat."),  //14. 미트가 남은 상태에서 사려고 시도
		new stStringData("Would you like to log out?"),                                //15. 카카오톡 로그아웃 확인 팝업
		new stStringData("Your entire game data will be permanently\ndeleted after 7 days from your request.\nAre you sure you want to leave?"),        //16. 회워탈퇴
		new stStringData("A new gift has arrived.\nPlease check your inbox!"),          //17. 인박스가 커지도록 갱신
		new stStringData("There is not enough Diamonds."),                              //18. 다이아 부족
		new stStringData("There is not enough Gold."),                                  //19. 골드 부족
		new stStringData("There is not enough Meat."),                                  //20. 미트  부족
		new stStringData("There is not enough Social Points."),                        //21. 소셜점수 부족
		new stStringData("Friends"),        //22. 손님이름 prefix
		new stStringData("Your purchase is complete."),                                //23. (다이아) 결제완료 팝업: 캐시를 직접 클릭 했을 경우 표시되는 팝업(성공시)
		new stStringData("If you clear up to 20 stages,\nyou can challenge the rankings."),            //24. n스테이지 이상 통과해야 랭킹 도전(리더보드)
		new stStringData("Have you enjoyed Chef Curry?\nIf you leave a review now,\nit will be a great help to future updates!!"),    //25. 리뷰 남겨 주세요
		new stStringData("Earn Gold!"),                                                 //26. {Rush} Help your friends by checking In-Game and Earn Gold
		new stStringData("The request message has been sent."),                        //27. meat를 보낸 후에
		new stStringData("Your invitation message has been sent.\n(+1000 Gold)"),       //28. 카카오톡초대 성공팝업: ‘초대메세지 보냈습니다. +1000 G’ 얼럿에서 확인 클릭
		new stStringData("Your invitation message has been sent."),                     //29. 카카오톡초대 성공팝업: ‘초대메세지 보냈습니다.’
		new stStringData("You earned 10 Social Points."),                              //30. 소셜점수: You Earned 10 Social Points팝업 닫기
		new stStringData("The Server is undergoing maintenance."),                       //31. Sorry (점검중)
		new stStringData("You got maximum level."),                                //32. 스킬 레벨 초과시
		new stStringData("Do you want to increase the skill level?"),                     //33. 스킬업그레이드팝업피드백수정하면서필요한 경우 추가
		new stStringData("Your Guests meal time will be faster.\nPlease upgrade your cooking skills."), //34. 캐릭터업그레이드팝업피드백수정하면서필요한 경우 추가
		new stStringData("There is not enough ingredients."),            //35. 스킬업그레이드팝업피드백수정하면서필요한 경우 추가
		new stStringData("More stages will open soon."),                               //36. n스테이지 오픈
		new stStringData("Open immediately\nusing Diamonds.\nWould you like to open it?"),                        //37. n스테이지 다이아로 바로 오픈 하시겠습니까?
		new stStringData("Your cooking skill upgrade is complete!"),                  //38. 스킬 업글 완료
		new stStringData("A new version is available.\nPlease update now."),            //39. 구버전 막기
		new stStringData("Do you want to cancel your withdrawal?"),                    //40. 회원탈퇴 철회하시겠습니까?
		new stStringData("Coming soon."),                                             //41. 랜덤뽑기 베타용 코멘트
		new stStringData("Your achievements and\nrankings are not saved.\nDo you really want to proceed?"),                  //42. 게스트로 로그인 할 경우 나오는 팝업
		new stStringData("Would you like to purchase\nusing Social Points?"),           //43. 스프라이트 교체
		new stStringData("Would you like to purchase\nspecial limited items?"),        //44. 스프라이트 교체
		new stStringData("Merry Christmas\n&\nHappy New Year!"),
		new stStringData("You already purchased this item."),                         //46. 신규 추가
		new stStringData("There was an error during purchase.\nYour payment will not be charged."),            //47. 구글 결제시 결제완료중에 결제 실패한 경우
		new stStringData("The message was sent successfully."),                          // 48. 메시지 전송 성공
		new stStringData("This feature is not supported with guest login status."),       // 49. 게스트 로그인 상태로는 해당 기능을 사용할 수 없습니다
		new stStringData("The account information for this user was not found."),      // 50. 대상 유저의 유저 계정 정보를 찾을 수 없습니다
		new stStringData("User opted out."),                               // 51. 상대방이 기능 약관을 들어가서 동의를 하지 않아서 기능을 호출할 수 없음
		new stStringData("Unregistered user."),                            // 52. 메시지를 보낼 수 없는 이유
		new stStringData("This user blocked the messages."),          // 53. 거부목록에 있음
		new stStringData("Chat room information is not found."),                          // 54. 채팅방을 찾을 수 없음
		new stStringData("You have sent the maximum number\nof invitations per day."),
		new stStringData("You cant send this user invitation messages. Invitation messages can only be sent to the same recipient once every 30 days."),
		new stStringData("The authentication server or API server\nis undergoing maintenance."),
		new stStringData("If you clear up to 20 stages,\nyou can challenge Time Challenge."),  // 58. n스테이지 이상 통과해야 타임챌린지 도전(리더보드)
		new stStringData ("You are not logged in.\nPlease log in and try again."),
	};

	/// <summary>
	/// Must equal both data.Length and the number of ID members, 59 each. It is kept by hand, not
	/// read from data.Length, so update it with every new entry.
	/// </summary>
	public static int Count = 59;
	
	public StringData() {
    }
}
