/*
 * Fills one row of a friend ranking list from a RankingData record. Awake finds the child widgets
 * by name once, and every Init call sets each of those widgets again, so a row can be refilled
 * with a different record.
 */
using UnityEngine;
using System;

public class RankingFriendSlot : InfiniteItemBehavior {

	private ProfileImageScript profileImage_;
	private UISprite bg_;
	private GameObject my_rank_;
	private UISprite rank_number_;
	private UILabel rank_label_;
	private UISprite char_icon_;
	private UILabel label_nickname_;
	private UILabel label_score_;
	
	void Awake () {
		profileImage_ = transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>();
		bg_ = transform.FindChild("Background").GetComponent<UISprite>();
		my_rank_ = transform.FindChild("MyRank").gameObject;
		rank_number_ = transform.FindChild("Rank").GetComponent<UISprite>();
		rank_label_ = transform.FindChild("RankLabel").GetComponent<UILabel>();
		char_icon_ = transform.FindChild("CharacterIcon").GetComponent<UISprite>();
		label_nickname_ = transform.FindChild("LabelNickname").GetComponent<UILabel>();
		label_score_ = transform.FindChild("LabelScore").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// The argument is cast to RankingData, so passing any other type throws InvalidCastException.
	/// </summary>
	public override void Init(System.Object rankData){
		InitRankingFriend((RankingData)rankData);
	}
	
	private void InitRankingFriend(RankingData data){
		
		// The row whose userId matches the signed-in user gets the highlighted background and the
		// MyRank marker. Every other row clears both, so a reused row never keeps the marker from
		// an earlier record.
		if(data.userId == Singleton<UserManager>.Instance.userId){
			bg_.spriteName = "ranking_slot_me_bg";
			my_rank_.SetActive(true);
		}
		else{
			bg_.spriteName = "ranking_slot_bg";
			my_rank_.SetActive(false);
		}
		
		// Ranks 1 to 3 show a rank sprite and no text, and 0 shows nothing. Any other value, for
		// example 7, hides the sprite and prints "7".
		switch(data.rank){
			case 1:
				rank_number_.gameObject.SetActive(true);
				rank_number_.spriteName = "ranking1";
				rank_label_.text = string.Empty;
				break;
			case 2:
				rank_number_.gameObject.SetActive(true);
				rank_number_.spriteName = "ranking2";
				rank_label_.text = string.Empty;
				break;
			case 3:
				rank_number_.gameObject.SetActive(true);
				rank_number_.spriteName = "ranking3";
				rank_label_.text = string.Empty;
				break;
			case 0:
				rank_number_.gameObject.SetActive(false);
				rank_label_.text = string.Empty;
				break;
			default:
				rank_number_.gameObject.SetActive(false);
				rank_label_.text = data.rank.ToString();
				break;
		}
		
		label_nickname_.text = data.nickName;
		
		label_score_.text = CTF.ToCommaString(data.score);
		
		// serve is shifted down by one and floored at zero, so serve 3 gives "char02", while 1, 0
		// or a negative value all give "char00".
		int serve = data.serve - 1;
		if(serve < 0)	serve = 0;
		char_icon_.spriteName = "char0" + serve.ToString();
		
		profileImage_.Init(Singleton<ProfileImageCache>.Instance.GetTexture(data.userId));
	}
	
	public class RankingData{
		public int rank;
		public int score;
		public string userId;
		public string nickName;
		public int serve;
		
		public RankingData(int _rank, int _score, string _userId, string _nickName,int _serve){
			rank = _rank;
			score = _score;
			userId = _userId;
			nickName = _nickName;
			serve = _serve;
		}
	}
}
