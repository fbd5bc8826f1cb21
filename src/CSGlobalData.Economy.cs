/*
 * Holds the game's economy and progression state: coin and jade balances, treasure counts, energy
 * with timed recovery, coin bonus blocks, and the friend list with its ranking rules. The handler
 * classes unlock and upgrade ninjas, swords and dragons by first charging
 * PublicHolder.Instance.GlobalData.Bank or Treasure and only then changing the property object.
 * The bank raises its change event after each balance change, so listeners registered through
 * AddNotify see every update. CurrencyExchange tables parsed from strings drive the dollar, jade,
 * coin and energy conversions in BankSystem. Friend entries are built with fallback values, sorted
 * by weekly score, and then numbered by Rerange.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DataFormat;
using CoreData;

public partial class CSGlobalData : MonoBehaviour
{
	#region declaration for Nested Class
	public partial class NinjaHandler
	{
		/// <summary>
		/// An already unlocked ninja returns true without charging anything. A failed coin or jade
		/// payment returns false and leaves the ninja locked. Any other unlock type reaches
		/// np.Unlock without a charge.
		/// </summary>
		public bool UnlockNinja()
		{
			if (IsLocked)
			{
				switch (TypeOfUnlock)
				{
				case UnlockType.ByCoin:
					if (!PublicHolder.Instance.GlobalData.Bank.UseCoin2(UnlockCost, "1"))
					{
						return false;
					}
					// The purchase hint is set up only after the charge succeeds; true is passed
					// for coins and false for jade.
					CSBtnManager.singleBtnManager.InitPurchaseHint(true);
					break;
				case UnlockType.ByJade:
					if (!PublicHolder.Instance.GlobalData.Bank.UseJade2(UnlockCost, "2"))
					{
						return false;
					}
					CSBtnManager.singleBtnManager.InitPurchaseHint(false);
					break;
				case UnlockType.ByPiece:
					// Piece unlocks return np.IsLocked directly and skip both the charge and
					// np.Unlock.
					return np.IsLocked;
				default:
					break;
				}
				np.Unlock();
			}
			return true;
		}
		
		/// <summary>
		/// Both balances are checked before either is spent, so a player short of one currency is
		/// never charged for the other.
		/// </summary>
		public bool UpgradeNinja()
		{
			if (IsMaxLevel || IsLocked)
			{
				return false;
			}
			
			NinjaUpgradeCost nuc = GetNextLevelCost();
			if (PublicHolder.Instance.GlobalData.Bank.Coins >= nuc.Coin && PublicHolder.Instance.GlobalData.Bank.Jades >= nuc.Jade)
			{
				PublicHolder.Instance.GlobalData.Bank.UseCoin2(nuc.Coin, "2");
				PublicHolder.Instance.GlobalData.Bank.UseJade2(nuc.Jade, "2");
			}
			else
			{
				return false;
			}
			
			// Raises the level by one step only after payment has gone through.
			np.Upgrade(1);
			return true;
		}
		
		public bool UpgradeSword()
		{
		    // sh.UpgradeSword returns 0 on success; every other code becomes false, so callers
		    // lose the reason for the failure.
		    int r = sh.UpgradeSword();
			if (r == 0)
			{
			    return true;
			}
			
			return false;
		}
				
		public bool ChangeSword(SwordName name)
		{
			// The sword handler is re-pointed at np.Sword only when the change succeeds, so later
			// calls through sh read the newly chosen sword.
			if (np.ChangeSword(name, false))
			{
				sh.HandleSword(np.Sword);
				return true;
			}
			
			return false;
		}
		
		public bool ChangeDragon(DragonName name)
		{
			// As with swords, dh follows np.Dragon only after np.ChangeDragon accepts the new
			// dragon.
			if (np.ChangeDragon(name, false))
			{
				dh.HandleDragon(np.Dragon);
				return true;
			}
			return false;
		}
		
	}
	
	/// <summary>
	/// Wraps one SwordProperty and forwards its state. One of the HandleSword overloads must run
	/// before any other member, because every property reads sp.
	/// </summary>
	public class SwordHandler
	{
		protected SwordProperty sp;
		
		public SwordHandler()
		{
		}
		
		/// <summary>
		/// Casts the enum to an index into GlobalData.SwordList. An index outside the list returns
		/// false and leaves the previously held sword in place.
		/// </summary>
		public bool HandleSword(SwordName name)
		{
			int index = (int)name;

			if (index < 0 || index >= PublicHolder.Instance.GlobalData.SwordList.Length)
			{
				return false;
			}
			
			sp = PublicHolder.Instance.GlobalData.SwordList[index];
			
			return true;
		}
		
		public void HandleSword(SwordProperty _sp)
		{
			sp = _sp;
		}

        public bool IsLocked
		{
			get
			{
				return sp.IsLocked;
			}
		}
		
		public UnlockType TypeOfUnlock
		{
			get
			{
				return sp.TypeOfUnlock;
			}
		}
		
		public uint UnlockCost
		{
			get
			{
				return sp.UnlockCost;
			}
		}
		
		public uint HavePiece
		{
			get
			{
				return sp.HavePiece;
			}
		}
		
		public uint MinLevelToUse
		{
			get
			{
				return sp.MinLevelToUse;
			}
		}
		
		public byte MaxLevel
		{
			get
			{
				return sp.MaxLevel;
			}
		}
		
		public bool IsMaxLevel
		{
			get
			{
				return sp.IsMaxLevel;
			}
		}
		
		public SwordName Name
		{
			get
			{
				return sp.Name;
			}
		}
		
		public byte Level
		{
			get
			{
				return sp.Level;
			}
		}
		
		public SwordUpgradeCost GetSwordUpgradeCost()
		{
			return sp.GetSwordUpgradeCost();
		}
		
		/// <summary>
		/// With isForceUnlock set, no payment is taken and the sword is unlocked directly. ByTitle
		/// and unknown types also unlock without a charge. An already unlocked sword returns true.
		/// </summary>
		public bool UnlockSword(bool isForceUnlock = false)
		{
			if (IsLocked)
			{
				if (!isForceUnlock)
				{
					switch (sp.TypeOfUnlock)
					{
					case UnlockType.ByCoin:
						if (!PublicHolder.Instance.GlobalData.Bank.UseCoin2(UnlockCost, "3"))
						{
							return false;
						}
						CSBtnManager.singleBtnManager.InitPurchaseHint(true);
						break;
					case UnlockType.ByJade:
						if (!PublicHolder.Instance.GlobalData.Bank.UseJade2(UnlockCost, "3"))
						{
							return false;
						}
						CSBtnManager.singleBtnManager.InitPurchaseHint(false);
						break;
					case UnlockType.ByPiece:
						// Piece unlocks return the current lock state and never call sp.Unlock.
						return sp.IsLocked;
					case UnlockType.ByTitle:
						break;
					default:
						break;
					}
				}
				sp.Unlock();
			}
			
			return true;
		}
					
		/// <summary>
		/// Returns a status code: 0 means upgraded, 1 means too few coins, 2 means too few hammers,
		/// and 3 means the sword is locked or at max level. Hammers are checked before coins, and
		/// nothing is spent unless both checks pass.
		/// </summary>
		public int UpgradeSword()
		{
			if (IsMaxLevel || IsLocked)
			{
				return 3;
			}
			
			SwordUpgradeCost suc = sp.GetSwordUpgradeCost();
			// The costs are widened to match the bank's ulong balance and the treasure box's uint
			// counts.
			ulong uCost = (ulong)suc.CoinCost;
			uint uHammer = (uint)suc.HammerCost;
			
			if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer) < uHammer)
			{
				return 2;
			}
			if (PublicHolder.Instance.GlobalData.Bank.Coins < uCost)
			{
				return 1;
			}

			// Hammers are taken first, then coins; both were already checked, so neither call is
			// expected to fail here.
			PublicHolder.Instance.GlobalData.Treasure.UseTreasure(TreasureName.Hammer, uHammer);
			PublicHolder.Instance.GlobalData.Bank.UseCoin2(uCost, "4");
			sp.Upgrade(1);
			
			return 0;
		}

        /// <summary>
        /// Multiplies the hammer shortfall by 20. For example, a cost of 5 hammers with 3 held
        /// gives 2 × 20 = 40.
        /// </summary>
        public uint GetLackJadeForSwordUpgrade()
        {
            SwordUpgradeCost suc = sp.GetSwordUpgradeCost();
            uint lastHammer = (uint)suc.HammerCost - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer);
            return lastHammer * 20;
        }
		
		public float GetWeaponSkillTime()
		{
			return sp.GetWeaponSkillTime();
		}
		
		public byte GetWeaponStar()
		{
			return sp.WeaponStar;
		}
		
		public float GetWeaponNextSkillTime()
		{
			return sp.GetWeaponNextSkillTime();
		}
		
		public float GetSpeicalKillRate()
		{
			return sp.GetSpeicalKillRate();
		}
		
		public float GetSpeicalNextKillRate()
		{
			return sp.GetSpeicalNextKillRate();
		}
		
		public int GetScoreAdd()
		{
			return sp.GetScoreAdd();
		}
		
		public float GetNextScoreAdd()
		{
			return sp.GetNextScoreAdd();
		}

        public int GetBaseSkill()
        {
            // Converts MinSkillUsed to int for callers that work in int.
            return (int)sp.MinSkillUsed;
        }
	}
	
	/// <summary>
	/// Mirrors SwordHandler for dragons. One of the HandleDragon overloads must set dp before any
	/// other member is read.
	/// </summary>
	public class DragonHandler
	{
		protected DragonProperty dp;
		
		public DragonHandler()
		{
		}

        /// <summary>
        /// An index outside DragonList returns false and keeps the current dragon.
        /// </summary>
        public bool HandleDragon(DragonName name)
		{
			int index = (int)name;
			
			if (index < 0 || index >= PublicHolder.Instance.GlobalData.DragonList.Length)
			{
				return false;
			}
			
			dp = PublicHolder.Instance.GlobalData.DragonList[index];
			
			return true;
		}
		
		public void HandleDragon(DragonProperty _dp)
		{
			dp = _dp;
		}

        public bool IsLocked
		{
			get
			{
				return dp.IsLocked;
			}
		}
		
		public UnlockType TypeOfUnlock
		{
			get
			{
				return dp.TypeOfUnlock;
			}
		}
		
		public uint UnlockCost
		{
			get
			{
				return dp.UnlockCost;
			}
		}
		
		public uint HavePiece
		{
			get
			{
				return dp.HavePiece;
			}
		}

        public DragonName Name
		{
			get
			{
				return dp.Name;
			}
		}
		
		public byte Level
		{
			get
			{
				return dp.Level;
			}
		}
		
		public int FlyDistance
		{
			get
			{
				return dp.FlyDistance;
			}
		}
		
		public int DragonScoreAdd
		{
			get
			{
				return dp.DragonScoreAdd;
			}
		}

        /// <summary>
        /// Only the piece amount is passed on to dp.AddPiece; the result comes from that call.
        /// </summary>
        public bool AddPieceToDragon(uint iPieceAmount = 1, bool isAddToServer = true)
        {
            return dp.AddPiece(iPieceAmount);
        }
		
		// return -1 if not locked
		// return -2 if coin not enough
		// return -3 if jade not enough;
		// return -4 if piece not enough;
		// return 0 if pass
		public int CheckUnlockCondition()
		{
			if (IsLocked)
			{
				switch (TypeOfUnlock)
				{
				case UnlockType.ByCoin:
					if (PublicHolder.Instance.GlobalData.Bank.Coins < UnlockCost)
					{
						return -2;
					}
					break;
				case UnlockType.ByJade:
					if (PublicHolder.Instance.GlobalData.Bank.Jades < UnlockCost)
					{
						return -3;
					}
					break;
				case UnlockType.ByPiece:
					if (HavePiece < UnlockCost)
					{
						return -4;
					}
					break;
				default:
					return -5;
				}
				
				return 0; //	OK
			}
			
			return -1;
		}
		
		/// <summary>
		/// With isToServer false, payment is skipped and false is passed on to dp.Unlock. With
		/// true, coins or jade are charged first.
		/// </summary>
		public bool UnlockDragon(bool isToServer = true)
		{
			if (IsLocked)
			{
				if (isToServer)
				{
					switch (TypeOfUnlock)
					{
					case UnlockType.ByCoin:
						if (!PublicHolder.Instance.GlobalData.Bank.UseCoin2(UnlockCost, "5"))
						{
							return false;
						}
						CSBtnManager.singleBtnManager.InitPurchaseHint(true);
						break;
					case UnlockType.ByJade:
						if (!PublicHolder.Instance.GlobalData.Bank.UseJade2(UnlockCost, "5"))
						{
							return false;
						}
						CSBtnManager.singleBtnManager.InitPurchaseHint(false);
						break;
					case UnlockType.ByPiece:
						// Piece unlocks return dp.IsLocked without unlocking; CheckUnlockCondition
						// reports whether enough pieces are held.
						return dp.IsLocked;
					default:
						break;
					}
				}
				
				dp.Unlock(isToServer);
			}
			
			return true;
		}
		

		
	}
	
	
	/// <summary>
	/// Holds count pairs of currency amounts as strings, from-side and to-side, indexed 0 to count
	/// - 1.
	/// </summary>
	public class CurrencyExchange
	{
		private int count;
		private string[] fromCurrrency;
		private string[] toCurrrency;

		public CurrencyExchange(int iCount, string str)
		{
			count = iCount;
			fromCurrrency = new string[count];
			toCurrrency  = new string[count];
			
			// Each pass takes two comma-separated tokens from str, which GetNext advances by ref:
			// the first token fills the from-side and the second the to-side. For example, count 2
			// reads four tokens in the order from0, to0, from1, to1.
			for (int i = 0; i < count; ++i)
			{
				fromCurrrency[i] = PublicHolder.Instance.GlobalData.GetNext(ref str, ',');
				toCurrrency[i] = PublicHolder.Instance.GlobalData.GetNext(ref str, ',');
			}
		}
		
		public int Count
		{
			get
			{
				return count;
			}
		}
		
		/// <summary>
		/// Out-of-range indexes throw instead of returning null. BankSystem checks Count before
		/// each call, so it never hits this throw.
		/// </summary>
		public string GetFrom(int i)
		{
			if (i < 0 || i >= count)
			{
				throw new Exception("CurrencyExchange.GetFrom: input i is not in [0, count - 1]");
			}
			return fromCurrrency[i];
		}
		
		public string GetTo(int i)
		{
			if (i < 0 || i >= count)
			{
				throw new Exception("CurrencyExchange.GetTo: input i is not in [0, count - 1]");
			}
			return toCurrrency[i];
		}
	}
	
	// Money, now I call it Bank
	public class BankSystem
	{
		// Secretor
		private ulong ulongSecretor;
		
		/// <summary>
		/// Balances are held XORed with ulongSecretor. Every read XORs again to get the plain
		/// amount, and every write XORs the new plain amount back.
		/// </summary>
		private ulong ulEncrypedCoin;
		private ulong ulEncrypedJade;

		public delegate void NotifyMe();
		public event NotifyMe valueChange;
		
		/// <summary>
		/// A string that fails to parse as ulong starts that balance at 0.
		/// </summary>
		public BankSystem(ulong _ulongSecretor, string _coin, string _jade)
		{
			ulongSecretor = _ulongSecretor;
			
			ulong secCoin = 0;
			if (!ulong.TryParse(_coin, out secCoin))
			{
				secCoin = 0;
			}
			ulEncrypedCoin = secCoin ^ _ulongSecretor;
			
			ulong secJade = 0;
			if (!ulong.TryParse(_jade, out secJade))
			{
				secJade = 0;
			}
			ulEncrypedJade = secJade ^ ulongSecretor;
		}
		
		public ulong Coins
		{
			get
			{
				return ulEncrypedCoin ^ ulongSecretor;
			}
		}
		
		public ulong Jades
		{
			get
			{
				return ulEncrypedJade ^ ulongSecretor;
			}
		}

		public void AddNotify(NotifyMe me)
		{
			// The delegate is stored as given, so removal in DelNotify must pass an equal
			// delegate to match.
			valueChange += me;
		}

		public void DelNotify(NotifyMe me)
		{
			valueChange -= me;
		}

		/// <summary>
		/// Raises valueChange only when at least one listener is registered.
		/// </summary>
		public void OnChange()
		{
			if (valueChange != null)
			{
				valueChange();
			}
		}

		/// <summary>
		/// Unparseable strings set the balance to 0 rather than keeping the old value. Listeners
		/// are notified once, after both balances are replaced, unless isOnChange is false.
		/// </summary>
		public void Reset(string strCoin, string strJade, bool isOnChange = true)
		{
			ulong til;
			if (!ulong.TryParse(strCoin, out til))
			{
				til = 0;
			}
			ulEncrypedCoin = til ^ ulongSecretor;

			ulong ill;
			if (!ulong.TryParse(strJade, out ill))
			{
				ill = 0;
			}
			ulEncrypedJade = ill ^ ulongSecretor;
			if (isOnChange)
			{
				OnChange();
			}
		}

        public void ResetCoin(string strCoin, bool isOnChange)
        {
            ulong til;
            if (!ulong.TryParse(strCoin, out til))
            {
                til = 0;
            }
            ulEncrypedCoin = til ^ ulongSecretor;

            if (isOnChange)
            {
                OnChange();
            }
        }

        public void ResetJade(string strJade, bool isOnChange)
        {
            ulong ill;
            if (!ulong.TryParse(strJade, out ill))
            {
                ill = 0;
            }
            ulEncrypedJade = ill ^ ulongSecretor;
            if (isOnChange)
            {
                OnChange();
            }
        }

		/// <summary>
		/// Only the to-side of the dollar2Jade table is used. The received-reward message is shown
		/// before AddJade runs, and AddJade can still return false.
		/// </summary>
		public bool Dollar2Jade(int iExchangeType)
		{
			if (iExchangeType < 0 || iExchangeType >= PublicHolder.Instance.GlobalData.dollar2Jade.Count)
			{
				return false;
			}
			
			ulong uToJade;
			if (!ulong.TryParse(PublicHolder.Instance.GlobalData.dollar2Jade.GetTo(iExchangeType), out uToJade)) 
			{
				return false;
			}

			CSReceiveRewardDialog.Instance.ShowReceivedWord(" 恭喜你成功购买 " + uToJade.ToString() + " 勾玉", 2);
			
			return AddJade(uToJade, "6");
			
		}

		/// <summary>
		/// The energy amount must parse and be non-negative before any jade is spent. Energy is
		/// added only after UseJade2 succeeds, so a failed payment leaves both untouched.
		/// </summary>
		public bool Jade2Energy(int iExchageType)
		{
			if (iExchageType < 0 || iExchageType >= PublicHolder.Instance.GlobalData.jade2Energy.Count || PublicHolder.Instance.GlobalData.Energy == null)
			{
				return false;
			}
			
			ulong uFromJade;
			if (!ulong.TryParse(PublicHolder.Instance.GlobalData.jade2Energy.GetFrom(iExchageType), out uFromJade)) 
			{
				return false;
			}
			
			int iToEnergy;
			if (!int.TryParse(PublicHolder.Instance.GlobalData.jade2Energy.GetTo(iExchageType), out iToEnergy)) 
			{
				return false;
			}
			
			if (iToEnergy < 0)
			{
				return false;
			}
			
			
			if (UseJade2(uFromJade, "7"))
			{
				PublicHolder.Instance.GlobalData.Energy.AddEnergy(iToEnergy);
				return true;
			}
			
			return false;
		}

		public bool Jade2Coin(int iExchangeType)
		{
			if (iExchangeType < 0 || iExchangeType >= PublicHolder.Instance.GlobalData.jade2Coin.Count)
			{
				return false;
			}
			
			ulong uFromJade;
			if (!ulong.TryParse(PublicHolder.Instance.GlobalData.jade2Coin.GetFrom(iExchangeType), out uFromJade)) 
			{
				return false;
			}
			
			ulong uToCoin;
			if (!ulong.TryParse(PublicHolder.Instance.GlobalData.jade2Coin.GetTo(iExchangeType), out uToCoin)) 
			{
				return false;
			}
			
			// The balance is checked against the plain jade amount so the ulong subtraction below
			// cannot wrap.
			if (uFromJade > (ulEncrypedJade ^ ulongSecretor))
			{
				return false;
			}
			// Subtraction binds tighter than XOR in C#, so this decodes, subtracts and re-encodes.
			// Unlike UseJade2 and AddCoin, this path plays no sound, skips the network check and
			// notifies once for both balances.
			ulEncrypedJade = (ulEncrypedJade ^ ulongSecretor) - uFromJade ^ ulongSecretor;
			ulEncrypedCoin = (ulEncrypedCoin ^ ulongSecretor) + uToCoin ^ ulongSecretor;

			OnChange();
			
			return true;
		}

		/// <summary>
		/// Outside the editor, the jade is added only when the client network is valid; otherwise
		/// false is returned with no change. A zero amount returns true without notifying.
		/// </summary>
		public bool AddJade(ulong theJades, string _reason)
		{
			if (!Application.isEditor && !PublicHolder.Instance.GlobalData.client.IsNetworkValid)
			{
				return false;
			}
			
			if (theJades > 0)
			{
				ulEncrypedJade = (ulEncrypedJade ^ ulongSecretor) + theJades ^ ulongSecretor;

				OnChange();
			}
			return true;
		}

		public void UploadMoneyChangeRecord(string _reson, ulong num)
		{
			CSGlobalData gd = PublicHolder.Instance.GlobalData;
		}

		/// <summary>
		/// Zero amounts and amounts above the balance are rejected with no sound and no change. The
		/// reason string is not used here.
		/// </summary>
		public bool UseJade2(ulong theJades, string _reason)
		{
			if (theJades > (ulEncrypedJade ^ ulongSecretor) || theJades <= 0)
			{
				return false;
			}
			
			CSAudioControl.singleAudio.PlayAu_UseCoinJade();
			
			ulEncrypedJade = (ulEncrypedJade ^ ulongSecretor) - theJades ^ ulongSecretor;

			OnChange();
			
			return true;
		}

		private void OnUseJade(bool isSuccess, DataFormat.Table tab)
		{
			if (isSuccess && tab != null)
			{
				for (int i = 0; i < tab.Value.Count; ++i)
				{
					Debug.Log(tab.Value[0][i]);
				}
			}
		}

		/// <summary>
		/// No network check here, unlike AddJade; a zero amount is accepted but changes nothing and
		/// fires no event.
		/// </summary>
		public bool AddCoin(ulong theCoins, string _reason)
		{
			if (theCoins > 0)
			{
				ulEncrypedCoin = (ulEncrypedCoin ^ ulongSecretor) + theCoins ^ ulongSecretor;

				OnChange();
			}
			return true;
		}
		
		/// <summary>
		/// Same rules as UseJade2: a positive amount no larger than the coin balance is taken, the
		/// sound plays, and listeners are notified.
		/// </summary>
		public bool UseCoin2(ulong theCoins, string _reson)
		{
			if (theCoins > (ulEncrypedCoin ^ ulongSecretor) || theCoins <= 0)
			{
				return false;
			}

			CSAudioControl.singleAudio.PlayAu_UseCoinJade();
			
			ulEncrypedCoin = (ulEncrypedCoin ^ ulongSecretor) - theCoins ^ ulongSecretor;
			
			OnChange();			

			return true;
		}
		

	}

	/// <summary>
	/// Keeps one uint count per TreasureName kind below MaxKinds.
	/// </summary>
	public class TreasureBox
	{
		private uint[] iTreasureAmount;

        /// <summary>
        /// _treasures must supply at least MaxKinds strings, read in enum order. Any string that
        /// fails to parse leaves that kind at 0.
        /// </summary>
        public TreasureBox(params string[] _treasures)
        {
            iTreasureAmount = new uint[(int)TreasureName.MaxKinds];
            for (int i = 0; i < (int)TreasureName.MaxKinds; ++i)
            {
                if (!uint.TryParse(_treasures[i], out iTreasureAmount[i]))
                {
                    iTreasureAmount[i] = 0;
				}
			}
		}

		public uint TreasureAmount(TreasureName name)
		{
			int index = (int)name;
			if (index < 0 || index > (int)TreasureName.MaxKinds)
			{
				return 0;
			}
			
			return iTreasureAmount[index];
		}

		public bool AddTreasure(TreasureName name, uint iAmount)
		{
			int index = (int)name;
			if (index < 0 || index > (int)TreasureName.MaxKinds)
			{
				return false;
			}
			
			iTreasureAmount[index] += iAmount;
			
			return true;
		}

		/// <summary>
		/// All-or-nothing: if the count is too small, nothing is removed and false is returned.
		/// </summary>
		public bool UseTreasure(TreasureName name, uint iAmount)
		{
			int index = (int)name;
			if (index < 0 || index > (int)TreasureName.MaxKinds)
			{
				return false;
			}
			
			if (iTreasureAmount[index] >= iAmount)
			{
				iTreasureAmount[index] -= iAmount;
				return true;
			}
			
			return false;
		}
        /// <summary>
        /// An unparseable amount resets that treasure to 0.
        /// </summary>
        public void Reset(TreasureName name, string _amount)
        {
            uint uAmount;
            if(!uint.TryParse(_amount, out uAmount))
            {
                uAmount = 0;
            }

            int index = (int)name;
            if (index < 0 || index > (int)TreasureName.MaxKinds)
            {
                return;
            }

            iTreasureAmount[index] = uAmount;
        }
	}
	
	/// <summary>
	/// Energy regains one point every RecoveryPeriod minutes, counted from BeginRecoveryTime, up to
	/// maxEnergy. Gifts and purchases can push it above the maximum.
	/// </summary>
	public class EnergySystem
	{
		private int maxEnergy;
		private int curEnergy;
		private System.DateTime BeginRecoveryTime;
		private float RecoveryPeriod;
		
		/// <summary>
		/// An unparseable current energy starts at the maximum, and a negative one is raised to 0.
		/// _lastUsedTime is read as the seconds already elapsed since recovery began, so an
		/// unparseable or negative value starts the timer now.
		/// </summary>
		public EnergySystem(int iMaxEnergy, float flRecovery, string _curEnergy, string _lastUsedTime)
		{
			maxEnergy = iMaxEnergy;
			RecoveryPeriod = flRecovery;
			
			if (!int.TryParse(_curEnergy, out curEnergy))
			{
				curEnergy = iMaxEnergy;
			}
            curEnergy = curEnergy < 0 ? 0 : curEnergy;
			double duration = 0;
			if (!double.TryParse(_lastUsedTime, out duration))
			{
				duration = 0;
			}
			if (duration < 0)
			{
				duration = 0;
			}
			
			BeginRecoveryTime = System.DateTime.Now.AddSeconds(-duration);
		}

		public void Reset(string _curEnergy, string _lastUsedTime)
		{
			if (!int.TryParse(_curEnergy, out curEnergy))
			{
				curEnergy = maxEnergy;
			}
            curEnergy = curEnergy < 0 ? 0 : curEnergy;
			double duration = 0;
			if (!double.TryParse(_lastUsedTime, out duration))
			{
				duration = 0;
			}
			if (duration < 0)
			{
				duration = 0;
			}
			
			BeginRecoveryTime = System.DateTime.Now.AddSeconds(-duration);
		}
		
		/// <summary>
		/// Writes the current energy and the recovery start time, each followed by _INTERAL_MASK.
		/// </summary>
		public override string ToString()
		{
			return curEnergy.ToString() + PublicHolder.Instance.GlobalData._INTERAL_MASK + BeginRecoveryTime.ToString() + PublicHolder.Instance.GlobalData._INTERAL_MASK;
		}
		
		public int MaxEnergy
		{
			get
			{
				return maxEnergy;
			}
		}
		
		public int Energy
		{
			get
			{
				return curEnergy;
			}
		}
		
		/// <summary>
		/// Pending recovery is credited first so it is not lost once the new energy lifts curEnergy
		/// past the maximum. The result is not clamped, so 9 + 5 with a maximum of 10 gives 14.
		/// </summary>
		public void AddEnergy(int iAddAmount = 1, bool isAddToServer = true)
		{
			if (iAddAmount > 0)
			{
				CheckRecovery();
				curEnergy += iAddAmount;
				
				// A recovery start time in the future is pulled back to now.
				if (System.DateTime.Compare(BeginRecoveryTime, System.DateTime.Now) >= 0)
				{
					BeginRecoveryTime = System.DateTime.Now;
				}
			}
		}
		
		/// <summary>
		/// Reads BeginRecoveryTime without running CheckRecovery. Seconds are rounded up because
		/// ts.Seconds truncates: 2m 30.4s shows as "02:31", and 1m 59.5s shows as "02:00".
		/// </summary>
		public string GetTimeLeft()
		{
			if (curEnergy == maxEnergy)
			{
				return ("MAX");
			}
			
			if (curEnergy > maxEnergy)
			{
				return ("+" + (curEnergy - maxEnergy).ToString());
			}

			TimeSpan ts = (BeginRecoveryTime).AddMinutes((double)RecoveryPeriod) - System.DateTime.Now;
			if (ts.Ticks <= 0)
			{
				return ("00:00");
			}
			
			long min = (long)ts.TotalMinutes;
			int iSec = ts.Seconds;
			if (iSec == 59)
			{
				iSec = 0;
				++min;
			}
			else
			{
				++iSec;
			}
			
			string strMin = min < 10 ? "0" + min.ToString() : min.ToString();
			string strSec = iSec < 10 ? "0" + iSec.ToString() : iSec.ToString();
			
			return strMin + ":" + strSec;
		}
		
		/// <summary>
		/// For example, with a 5-minute period, 720 seconds elapsed and energy at 3 of 10, 720 /
		/// 300 truncates to 2 cycles and energy becomes 5. The start time moves forward 10 minutes,
		/// which keeps the leftover 120 seconds toward the next point.
		/// </summary>
		public void CheckRecovery()
		{
			if (curEnergy >= maxEnergy)
			{
				return;
			}
			
			TimeSpan tsDuration = System.DateTime.Now - BeginRecoveryTime;
			int iRecoveryCycle = (int)(tsDuration.TotalSeconds / (RecoveryPeriod * 60));
			
			if (iRecoveryCycle > 0)
			{
				// Limits the gain so energy never goes past maxEnergy. Mathf.Clamp also keeps the
				// gain from going negative.
				iRecoveryCycle = Mathf.Clamp(curEnergy + iRecoveryCycle, curEnergy, maxEnergy) - curEnergy;
				
				curEnergy += iRecoveryCycle;
				
				// Once the maximum is reached, the start time is left alone.
				if (curEnergy < maxEnergy)
				{
					BeginRecoveryTime = BeginRecoveryTime.AddMinutes(RecoveryPeriod * iRecoveryCycle);
				}
			}
		}
	}
	
	public class BonusSystem
	{
		/// <summary>
		/// Collects bonus units for one tag and pays their total once, after as many CountDown
		/// calls as units were added. For example, three units of 5 pay 15 on the third CountDown.
		/// </summary>
		private class CoinBonusBlock
		{
			private int iCoinTag;
			private int iBlockCount;
			private uint iFullBonus;
			private bool isRewarded;
			
			public CoinBonusBlock(int iTag)
			{
				iCoinTag = iTag;
				ResetBlock();
			}
			
			public uint Bonus
			{
				get
				{
					return iFullBonus;
				}
			}
			
			public void ResetBlock()
			{
				iBlockCount = 0;
				iFullBonus = 0;
				isRewarded = false;
			}
			
			public void AddBlockUnit(uint iBonus)
			{
				++iBlockCount;
				iFullBonus += iBonus;
			}
			
			public bool CountDown()
			{
				if (isRewarded)
				{
					return false;
				}
				
				// A count already at 0 or below pays at once. isRewarded keeps a block from paying
				// twice until ResetBlock runs.
				--iBlockCount;
				if (iBlockCount <= 0)
				{
					isRewarded = true;
					return true;
				}
				
				return false;
			}
		}

		private int MaxCoinBlock;
		private CoinBonusBlock[] CoinBonusList;
		private int iAvailableCoinTag;
		
		public delegate void BonusOccur(uint iBonus);
		
		public event BonusOccur BonusOccurEvent;

		/// <summary>
		/// Registers the bonus occur event.
		/// OnBonusOccur(uint iBonus)
		/// </summary>
		/// <param name="OnBonusOccur">On bonus occur.</param>
		public void RegisterBonusOccurEvent(BonusOccur OnBonusOccur)
		{
			BonusOccurEvent += OnBonusOccur;
		}
		
		/// <summary>
		/// Ignores the bonus occur event.
		/// </summary>
		/// <param name="OnBonusOccur">On bonus occur.</param>
		public void IgnoreBonusOccurEvent(BonusOccur OnBonusOccur)
		{
			BonusOccurEvent -= OnBonusOccur;
		}
		
		private void TriggerWhenBonusOccur(uint iBonus)
		{
			if (BonusOccurEvent != null)
			{
				BonusOccurEvent(iBonus);
			}
		}

		public BonusSystem(int iMaxCoinBlock)
		{
			//可以避免传入0,然后数组越界的
			if (iMaxCoinBlock <= 0)
			{
				iMaxCoinBlock = 10;
			}
			MaxCoinBlock = iMaxCoinBlock;
			CoinBonusList = new CoinBonusBlock[iMaxCoinBlock];
			iAvailableCoinTag = 0;
		}

		// Return Next Available Tag
		public int BeginBonusBlock()
		{
			// Tags cycle through 0 to MaxCoinBlock - 1. A reused tag's block is reset, which drops
			// any unpaid bonus it still held.
			iAvailableCoinTag = iAvailableCoinTag >= MaxCoinBlock ? 0 : iAvailableCoinTag;
			if (CoinBonusList[iAvailableCoinTag] == null)
			{
				CoinBonusList[iAvailableCoinTag] = new CoinBonusBlock(iAvailableCoinTag);
			}
			CoinBonusList[iAvailableCoinTag].ResetBlock();
			// Returns the tag just prepared, then advances the counter.
			return iAvailableCoinTag++;
		}

		private bool IsTagValid(int iCoinTag)
		{
			if (iCoinTag < 0 || iCoinTag >= MaxCoinBlock)
			{
				return false;
			}
			return true;
		}

		public bool AddBlockUnit(int iCoinTag, uint iUnitBonus)
		{
			if (!IsTagValid(iCoinTag))
			{
				return false;
			}
			
			CoinBonusList[iCoinTag].AddBlockUnit(iUnitBonus);
			return true;
		}
		
		public bool CountDown(int iCoinTag)
		{
			if (!IsTagValid(iCoinTag))
			{
				return false;
			}
			// The event fires only on the call that completes the block; later CountDown calls for
			// the same tag still return true but pay nothing.
			if (CoinBonusList[iCoinTag].CountDown())
			{
				TriggerWhenBonusOccur(CoinBonusList[iCoinTag].Bonus);				
			}
			
			return true;			
		}
	}
	#endregion 
	
	
	#region FriendProperty
	/// <summary>
	/// Sorts by fame, highest first. A null on either side counts as equal.
	/// </summary>
	public class FriendPropertyComparedByFame : IComparer<FriendProperty>
	{
		public int Compare(FriendProperty _left, FriendProperty _right)
		{
			if (_left == null || _right == null)
			{
				return 0;
			}
			
			return -_left.fame.CompareTo(_right.fame);
		}
	}

	/// <summary>
	/// Sorts by this week's high score, highest first. On a tie, the local player's entry goes
	/// after the other entry, and any other tie falls back to higher fame first.
	/// </summary>
	public class FriendPropertyComparedByScore : IComparer<FriendProperty>
	{
		public int Compare(FriendProperty _left, FriendProperty _right)
		{
			if (_left == null || _right == null)
			{
				return 0;
			}
			
			if (_left.thisWeekHighScore.CompareTo(_right.thisWeekHighScore) == 0)
			{
				if (_left.id == PublicHolder.Instance.GlobalData.myId)
				{
					return 1;
				}
				else if (_right.id == PublicHolder.Instance.GlobalData.myId)
				{
					return -1;
				}
				else
				{
                    return -_left.fame.CompareTo(_right.fame);
				}
			}
			
			return -(_left.thisWeekHighScore.CompareTo(_right.thisWeekHighScore));
		}
	}
	
	// for New Friend List
	public class FriendProperty : CharacterProperty
	{
		public DateTime nextGiveEnergy;
		private DateTime mRecoveryTime;
        private bool mIsRejectReceiveEnergy;
        public byte AddMethod;

		/// <summary>
		/// Ninja and sword values outside the known kinds fall back to XiaoHei and Default, and the
		/// title passes through AdjustTitle. Idx stays -1 until Friend.Rerange numbers the list.
		/// </summary>
		public FriendProperty
		(	uint _id, string _nickname, uint _lastWeekHighScore, uint _thisWeekHighScore
		, NinjaName _ninja, byte _NinjaLevel, SwordName _sword, byte _SwordLevel
		, uint _fame, TitleName _title, string _nextGiveEnergy, DragonName _dragon
		, byte _dragonlv, string _recoveryTime, byte _snType, string _snID, bool _isReject, byte _addMethod
		)
		{
			id = _id;
			nickname = _nickname;
			lastWeekHighScore = _lastWeekHighScore;
			thisWeekHighScore = _thisWeekHighScore;

			if ((int)_ninja < 0 || (int)_ninja >= PublicHolder.Instance.GlobalData.NinjaKind)
			{
				ninja = NinjaName.XiaoHei;
			}
			else
			{
				ninja = _ninja;
			}
			
			NinjaLevel = _NinjaLevel;
			
			if ((int)_sword < 0 || (int)_sword >= PublicHolder.Instance.GlobalData.SwordKind)
			{
				sword = SwordName.Default;
			}
			else
			{
				sword = _sword;
			}
			
			SwordLevel = _SwordLevel;
			fame = _fame;
			title = (TitleName)PublicHolder.Instance.GlobalData.AdjustTitle((int)_title);
			dragon = _dragon;
			dragonLevel = _dragonlv;
			nextGiveEnergy = PublicHolder.Instance.GlobalData.GetTimeByString(_nextGiveEnergy, 90 * 60 - 1);
						
			Idx = -1;
			
			mRecoveryTime = PublicHolder.Instance.GlobalData.GetTimeByString(_recoveryTime, -1 * (360 * 60 + 1));

            SnType = _snType;
            SnID = _snID;

            mIsRejectReceiveEnergy = _isReject;
            AddMethod = _addMethod;
		}

        public DateTime RecoveryTime
		{
			get
			{
				return mRecoveryTime;
			}
			set
			{
				mRecoveryTime = value;
			}
		}

        public bool IsRejectReceiveEnergy
        {
            get
            {
                return mIsRejectReceiveEnergy;
            }
        }

		/// <summary>
		/// Becomes true once server time reaches RecoveryTime plus six hours.
		/// </summary>
		public bool isCanBeUseForContinue
		{
			get
			{
				return PublicHolder.Instance.GlobalData.ServerTime >= mRecoveryTime.AddHours(6);
			}
		}
		
		/// <summary>
		/// Formats the time left before RecoveryTime plus six hours. For example, 1h 5m shows as
		/// "1h:5m", 3m 0s as "3m", and 42s as "42". Once the wait is over, or under one second
		/// remains, it shows "CoolDown".
		/// </summary>
		public string GetCoolDownTime()
		{
			TimeSpan ts = mRecoveryTime.AddHours(6) - PublicHolder.Instance.GlobalData.ServerTime;
			if (ts.Ticks > 0)
			{
                string stCD = string.Empty;

				if (ts.Hours > 0)
				{
					stCD = stCD + ts.Hours.ToString() + "h";
					
					if (ts.Minutes > 0)
					{
						stCD = stCD + ":" + ts.Minutes.ToString() + "m";
					}
				}
				else
				{
					if (ts.Minutes > 0)
					{
						stCD = stCD + ts.Minutes.ToString() + "m";
						
						if (ts.Seconds > 0)
						{
							stCD = stCD + ":" + ts.Seconds.ToString();
						}
					}
					else if (ts.Seconds > 0)
					{
						stCD = ts.Seconds.ToString();
					}
					else
					{
						return "CoolDown";
					}
				}
				
				return stCD;
			}

			return "CoolDown";
		}
	}
		
	// this class contains All membner's properties;
	public partial class Friend
	{
        private List<FriendProperty> listFriend = new List<FriendProperty> { };
		
		public Friend()
		{
			
		}
		
		public int Count
		{
			get
			{
				return listFriend.Count;
			}
		}
		
		/// <summary>
		/// Returns the live list itself, so changes made by callers affect this Friend object.
		/// </summary>
		public List<FriendProperty> ListAllFriend
		{
			get
			{
				return listFriend;
			}
		}

        public void AddFriend(uint _id, string _nickname, uint _lastWeekHighScore, uint _thisWeekHighScore, NinjaName _ninja, byte _NinjaLevel, SwordName  _sword, byte _SwordLevel, uint _fame, TitleName _title, string _nextGiveEnergy, DragonName _dragon, byte _dragonLv, string _recoveryTime, byte _snType, string _snID, bool _isReject, byte _addMethod)
		{
            // For social types 1 and 2, an empty nickname is filled from InGameFriends when the
            // _snID is present there; otherwise it stays empty.
            if (_snType == 1 || _snType == 2)
            {
                if (string.IsNullOrEmpty(_nickname))
                {
                    if (PublishChannelHandler.Singleton.InGameFriends.ContainsKey(_snID))
                    {
                        _nickname = PublishChannelHandler.Singleton.InGameFriends[_snID].Name;
                    }
                }
            }
            listFriend.Add(new FriendProperty(_id, _nickname, _lastWeekHighScore, _thisWeekHighScore, _ninja, _NinjaLevel, _sword, _SwordLevel, _fame, _title, _nextGiveEnergy, _dragon, _dragonLv, _recoveryTime, _snType, _snID, _isReject, _addMethod));
		}
		
		public void Clear()
		{
			if (listFriend != null)
			{
				listFriend.Clear();
			}
			else
			{
				listFriend = new List<FriendProperty>{};
			}
		}
		
		//描述://FriendSort
		public void Sort()
		{
			// The local player's entry is looked up before sorting so myBestScore is updated from
			// this week's score. If no entry is found, myBestScore keeps its old value.
			FriendProperty my = listFriend.Find(delegate(FriendProperty obj){
				if (obj == null)
				{
					return false;
				}
				return obj.id == PublicHolder.Instance.GlobalData.myId;
			});
			
			if (my != null)
			{
				PublicHolder.Instance.GlobalData.myBestScore = my.thisWeekHighScore;
			}
			
			listFriend.Sort(new FriendPropertyComparedByScore());
		}
		
		/// <summary>
		/// Writes each entry's list position into Idx; run it after Sort so Idx follows the
		/// ranking.
		/// </summary>
		public void Rerange()
		{
			for (int i = 0; i < listFriend.Count; ++i)
			{
				listFriend[i].Idx = i;
			}
		}

	}
	#endregion
}
