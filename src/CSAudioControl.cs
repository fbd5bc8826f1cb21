/*
 * Awake puts this instance in the static singleAudio, and other scripts reach the sounds through
 * it. Every effect wrapper goes through Play, and the music calls go through PlayMusic. Both read
 * the setting at the moment of the call, so changing it affects only later calls and leaves sounds
 * already playing alone. The run track Au_BG is paused, stopped or replaced by the game-over track
 * through StopBGMusic and PlayBGOver.
 */
using UnityEngine;

/// <summary>
/// Sound manager (singleAudio). Music plays while GlobalData.isMusicOn, sound effects while
/// GlobalData.isSoundEffect (both kept by CSSetting). One AudioSource per sound.
/// </summary>
public class CSAudioControl : MonoBehaviour
{
	public static CSAudioControl singleAudio;

	public AudioSource Au_Main;			// menu music
	public AudioSource Au_BG;			// run music
	public AudioSource Au_BGOver;		// game-over music
	public AudioSource Au_ResultGetScore;	// score count on the final board
	public AudioSource Au_CoinGet, Au_CoinGetLow;	// coin on the road / at the hunter's height
	public AudioSource Au_1jump, Au_2jump, Au_Applause, Au_BlackDragonSound, Au_BloodHit,
		Au_BloodStab, Au_BombExp, Au_Bonus, Au_BoxShow, Au_ChangeWeapon, Au_ClearScreen, Au_ClockCick,
		Au_ContinueGame, Au_CuteDragonSound, Au_FireGet, Au_GreenDragonSound, Au_Horn, Au_MeetBone,
		Au_NinjaGetSkillball, Au_NinjaKillFriend, Au_NinjaUseToiletPaper, Au_PerformReward,
		Au_PhenixSound, Au_Rotate0, Au_Rotate180, Au_RotateSky, Au_ShowSword, Au_Shutter,
		Au_SkillGetDoubleDragon, Au_SkillReady, Au_SkillShowSkillName, Au_SkillTrigger, Au_ThuGet,
		Au_ThuHit, Au_UIChangeRankTab, Au_UpgradeNinja, Au_UpgradeWep, Au_UseCoinJade, Au_WindGet,
		Au_ZhenYuan, Au_ZhenYuanExp, Au_land, AU_OPFall, AU_OPJump, AU_Selected, Au_FireHit, Au_FireInit;

	void Awake()
	{
		// If more than one instance wakes, the last Awake wins. Until an Awake runs, singleAudio
		// holds null or an earlier instance.
		singleAudio = this;
	}

	private void Play(AudioSource au)
	{
		// A source left unassigned is skipped with no error. The effect setting is checked on
		// every call, so a change made in CSSetting applies from the next sound.
		if (au != null && PublicHolder.Instance.GlobalData.isSoundEffect)
			au.Play();
	}

	private void PlayMusic(AudioSource au)
	{
		// Unlike Play, this has no null check, so every music source passed here must be set.
		if (PublicHolder.Instance.GlobalData.isMusicOn)
			au.Play();
	}

	public void PlayAu_1jump() { Play(Au_1jump); }
	public void PlayAu_2jump() { Play(Au_2jump); }
	public void PlayAu_Applause() { Play(Au_Applause); }
	public void PlayAu_BlackDragonSound() { Play(Au_BlackDragonSound); }
	public void PlayAu_BloodHit() { Play(Au_BloodHit); }
	public void PlayAu_BloodStab() { Play(Au_BloodStab); }
	public void PlayAu_BombExp() { Play(Au_BombExp); }
	public void PlayAu_Bonus() { Play(Au_Bonus); }
	public void PlayAu_BoxShow() { Play(Au_BoxShow); }
	public void PlayAu_ChangeWeapon() { Play(Au_ChangeWeapon); }
	public void PlayAu_ClearScreen() { Play(Au_ClearScreen); }
	public void PlayAu_ClockCick() { Play(Au_ClockCick); }
	public void PlayAu_ContinueGame() { Play(Au_ContinueGame); }
	public void PlayAu_CuteDragonSound() { Play(Au_CuteDragonSound); }
	public void PlayAu_FireGet() { Play(Au_FireGet); }
	public void PlayAu_GreenDragonSound() { Play(Au_GreenDragonSound); }
	public void PlayAu_Horn() { Play(Au_Horn); }
	public void PlayAu_MeetBone() { Play(Au_MeetBone); }
	public void PlayAu_NinjaGetSkillball() { Play(Au_NinjaGetSkillball); }
	public void PlayAu_NinjaKillFriend() { Play(Au_NinjaKillFriend); }
	public void PlayAu_NinjaUseToiletPaper() { Play(Au_NinjaUseToiletPaper); }
	public void PlayAu_PerformReward() { Play(Au_PerformReward); }
	public void PlayAu_PhenixSound() { Play(Au_PhenixSound); }
	public void PlayAu_Rotate0() { Play(Au_Rotate0); }
	public void PlayAu_Rotate180() { Play(Au_Rotate180); }
	public void PlayAu_RotateSky() { Play(Au_RotateSky); }
	public void PlayAu_ShowSword() { Play(Au_ShowSword); }
	public void PlayAu_Shutter() { Play(Au_Shutter); }
	public void PlayAu_SkillGetDoubleDragon() { Play(Au_SkillGetDoubleDragon); }
	public void PlayAu_SkillReady() { Play(Au_SkillReady); }
	public void PlayAu_SkillShowSkillName() { Play(Au_SkillShowSkillName); }
	public void PlayAu_SkillTrigger() { Play(Au_SkillTrigger); }
	public void PlayAu_ThuGet() { Play(Au_ThuGet); }
	public void PlayAu_ThuHit() { Play(Au_ThuHit); }
	public void PlayAu_UIChangeRankTab() { Play(Au_UIChangeRankTab); }
	public void PlayAu_UpgradeNinja() { Play(Au_UpgradeNinja); }
	public void PlayAu_UpgradeWep() { Play(Au_UpgradeWep); }
	public void PlayAu_UseCoinJade() { Play(Au_UseCoinJade); }
	public void PlayAu_WindGet() { Play(Au_WindGet); }
	public void PlayAu_ZhenYuan() { Play(Au_ZhenYuan); }
	public void PlayAu_ZhenYuanExp() { Play(Au_ZhenYuanExp); }
	public void PlayAu_land() { Play(Au_land); }
	public void PlayAU_OPFall() { Play(AU_OPFall); }
	public void PlayAU_OPJump() { Play(AU_OPJump); }
	public void PlayAU_Selected() { Play(AU_Selected); }
	public void PlayFireHit() { Play(Au_FireHit); }
	public void PlayFireInit() { Play(Au_FireInit); }
	public void PlayAu_ResultGetScore() { Play(Au_ResultGetScore); }
	/// <summary>
	/// Stop ignores the effect setting, so a score count that began before effects were turned off
	/// still stops.
	/// </summary>
	public void StopAu_ResultGetScore() { Au_ResultGetScore.Stop(); }

	public void PlayCoinGet(bool isRoad)
	{
		// isRoad true plays Au_CoinGet; false plays Au_CoinGetLow.
		Play(isRoad ? Au_CoinGet : Au_CoinGetLow);
	}

	public void PlayMenuMusic()
	{
		// The isPlaying check stops repeated menu calls from restarting the track from its
		// beginning.
		if (!Au_Main.isPlaying)
			PlayMusic(Au_Main);
	}

	public void StopMenuMusic()
	{
		Au_Main.Stop();
	}

	public void PlayBGMusic()
	{
		PlayMusic(Au_BG);
	}

	/// <summary>
	/// isReset false only pauses (pause menu, death), so PlayBGWhenContinue goes on from there.
	/// </summary>
	public void StopBGMusic(bool isReset = false)
	{
		// Pause keeps the playback position. Stop rewinds the track, so a later play starts from
		// its beginning.
		if (isReset)
			Au_BG.Stop();
		else
			Au_BG.Pause();
	}

	public void PlayBGWhenContinue()
	{
		PlayMusic(Au_BG);
	}

	public void PlayBGOver()
	{
		// The run track is stopped whatever the music setting is. Only the game-over track depends
		// on isMusicOn, so run music ends even when music is off.
		Au_BG.Stop();
		PlayMusic(Au_BGOver);
	}
}
