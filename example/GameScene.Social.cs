using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The social screens: the add-friend panel's reward boards (progress bars).
		static partial void BuildSocial(CSNinja ninja, CSBtnManager menu, Transform ui)
		{
			Sizes["AllReardBoard"] = 8;
			Sizes["theRewardBoard"] = 3;
			Parts["AllReardBoard"] = Parts["theRewardBoard"] = typeof(CSProgress);
		}
	}
}
