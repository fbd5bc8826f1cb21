using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The social screens: the add-friend panel's reward boards (progress bars), the friend card's
		// delete question (hidden until asked), the friend's ninja the card shows, the rank tab's
		// countdowns (to the next pool's opening, to the running pools' end).
		static partial void BuildSocial(CSNinja ninja, CSBtnManager menu, Transform ui)
		{
			CSFriendWindow card = Prefab("ObjFriendWindow", typeof(CSFriendWindow)).GetComponent<CSFriendWindow>();
			card.STDelFriendDes.transform.SetParent(card.TrDelFriend, false);
			card.TrDelFriend.gameObject.SetActive(false);
			CSRankBonusCD opening = Add<CSRankBonusCD>("TrRankBonusCD", ninja.TrGameUI.parent);
			Fill(opening, opening.transform);
			opening.gameObject.SetActive(false);	// shown while the pools are closed
			ninja.TrRankBonusCD = opening.transform;
			Sizes["AllReardBoard"] = 8;
			Sizes["theRewardBoard"] = 3;
			Parts["AllReardBoard"] = Parts["theRewardBoard"] = typeof(CSProgress);
			Parts["TrFriendNinja"] = typeof(CSNinjaCustomer);
			Parts["TrRankNextBonus"] = typeof(CSRankNextBonusCD);
		}
	}
}
